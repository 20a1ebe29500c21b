/*
 * Tracks one accessory object and caches its Animator and child sprites so the accessory can be
 * tinted, hidden, or given a death animation. It also toggles an optional bandaid sprite from the
 * player's state.
 */
using UnityEngine;

public class BodyPivot : BaseBehavior
{
	public GameObject target;
	public Animator animator;
	public SpriteRenderer[] spriteList;
    public SpriteRenderer bandaid;

	protected override void Awake()
	{
		base.Awake();
	}

	void OnEnable()
    {
		if (this.target != null)
			this.target.SetActiveCustom(true);
        // The bandaid shows only while Player.Instance.isAlive is true and firstDeath is false.
        if (bandaid != null && Player.Instance.isAlive)
            bandaid.gameObject.SetActiveCustom(!Player.Instance.firstDeath);
	}

	public void deactivate()
	{
		if (this.target != null && this.target.activeInHierarchy)
			this.target.SetActiveCustom(false);
        if (bandaid != null)
            bandaid.gameObject.SetActiveCustom(false);
    }

	public void set(GameObject target)
    {
        if (bandaid != null)
            bandaid.gameObject.SetActiveCustom(!Player.Instance.firstDeath);
        
        this.target = target;
		this.animator = target.GetComponent<Animator>();
		this.spriteList = target.GetComponentsInChildren<SpriteRenderer>();
	}

	public void setColor(Color color)
	{
		if (this.spriteList != null)
		{
			for (int i = 0; i < spriteList.Length; ++i)
			{
				this.spriteList[i].color = color;
			}
		}
        if (bandaid != null)
            bandaid.color = color;
	}
	public void kill()
	{
		if (this.animator != null)
		{
			// Speed is zeroed, then kill is triggered; both wait for the animator through
			// BaseBehavior's deferred coroutines.
			this.setFloat(this.animator, StringHelper.speed, 0f);
			this.setTrigger(this.animator, StringHelper.kill);
		}
	}
}
