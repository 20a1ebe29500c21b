/*
 * Wraps a required Animator, with deactivate, kill and action as hooks that hide the object,
 * destroy it, or raise onAction with null arguments.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationController : BaseBehavior
{
	Animator animator;
	public event System.EventHandler onAction;

	protected override void Awake()
	{
		base.Awake();
		animator = GetComponent<Animator>();
	}

	public void deactivate(){
		gameObject.SetActive (false);
	}

	public void kill(){
		Destroy (gameObject);
	}

	public void action(){
		if(onAction != null){
			onAction(this, null);
		}
	}
}
