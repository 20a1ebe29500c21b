/*
 * Null-tolerant setters for an Image's sprite and color. They return the image so calls can be
 * chained on optional images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.UI
{
	public static class OfferButtonExtensions
	{
	    public static Image SetSprite(this Image image, Sprite value)
	    {
	        if (image != null) image.sprite = value;
	        return image;
	    }

	    public static Image SetColor(this Image image, Color value)
	    {
	        if (image != null) image.color = value;
	        return image;
	    }
	}
}
