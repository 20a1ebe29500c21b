/*
 * Shows the daily bonus coin amount. Deactivating plays the coin animation, hides the object and
 * clears the shared interface lock.
 */
using Assets.Project.Scripts.Utils;
using SausageRun.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class FreeCoins : BaseBehavior
{
	public GameObject managerPrefab;

	public Text label;

	[HideInInspector]
	public Animator animator;

	protected override void Awake()
	{
		base.Awake();
		animator = GetComponent<Animator>();
	}

	public void activate(int coins)
	{
		LogFlurry.Daily_bonus_reached();
		gameObject.SetActiveCustom(true);
		label.text = string.Format(StringHelper.score, coins);
	}

	public void deactivate()
	{
        GameplayUI.Instance.showCoinAnimation();
		gameObject.SetActiveCustom(false);
		GameplayUI.lockInterface = false;
	}
}
