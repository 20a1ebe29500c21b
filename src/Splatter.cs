/*
 * On activate, picks a random sprite from spriteList and tints it with the splatter color of the
 * current player's skin for the player's type.
 */
using UnityEngine;
using SausageRun.Data;

public class Splatter : BaseBehavior
{
	public SpriteRenderer spriteRenderer;
	public Sprite[] spriteList;
	public Color[] colorList;
	public Color[] smallColorList;
	public Color[] largeColorList;

	public void activate()
	{
		spriteRenderer.sprite = spriteList[BetterRandom.between(0, spriteList.Length - 1)];

		SkinInformation info = SkinData.Instance.GetInfo(Singleton<Player>.Instance.skinType);
		spriteRenderer.color = info.SplatterColor.Get(Singleton<Player>.Instance.playerType);
	}
}
