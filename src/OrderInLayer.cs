/*
 * Applies the inspector sorting layer and order to this object's Renderer on Awake.
 */
using UnityEngine;

public class OrderInLayer : MonoBehaviour
{
	public string layerName;
	public int sortingOrder;

	void Awake ()
	{
		Renderer renderer = GetComponent<Renderer>();
		renderer.sortingOrder = sortingOrder;
		renderer.sortingLayerName = layerName;
	}
}
