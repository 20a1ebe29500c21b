/*
 * Base component that caches its Transform, Rigidbody2D and Collider2D lookups and defers Animator
 * parameter changes until the animator has initialized. Awake gives each instance a new GUID
 * string, and each deferred change runs as a MEC coroutine tagged with it, so killCoroutines
 * cancels only this object's pending changes.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using SausageRun;
using UnityEngine;

public class BaseBehavior : MonoBehaviour 
{
	/// <summary>
	/// Fetched with GetComponent on the first read and again whenever the cache compares equal to
	/// null.
	/// </summary>
	private Transform _transform;
	[HideInInspector]
	public new Transform transform 
	{
		get 
		{
			if (this._transform == null)
				this._transform = GetComponent<Transform>();
			return _transform;
		}
	}

	private Rigidbody2D _rigidbody;
	[HideInInspector]
	public new Rigidbody2D rigidbody
    {
		get
        {
			if (_rigidbody == null)
				_rigidbody = GetComponent<Rigidbody2D>();
			return _rigidbody;
		}
	}

	private Collider2D _collider;
	[HideInInspector]
	public new Collider2D collider
    {
		get
        {
			if (_collider == null)
				_collider = GetComponent<Collider2D>();
			return _collider;
		}
	}

	public string guid;

	/// <summary>
	/// Overrides must call base.Awake so guid is set before any coroutine is tagged with it.
	/// </summary>
	protected virtual void Awake()
	{
		this.guid = Guid.NewGuid().ToString();
	}

	/// <summary>
	/// Nothing is scheduled while the GameObject is inactive in the hierarchy, so the call is
	/// dropped rather than queued.
	/// </summary>
	public void setTrigger(Animator animator, string trigger)
	{
		if (gameObject.activeInHierarchy)
			Timing.RunCoroutine(_setTrigger(animator, trigger), guid);
	}

	/// <summary>
	/// Re-checks after each yield until the animator initializes; if the animator is destroyed
	/// meanwhile, the loop ends and no parameter is set.
	/// </summary>
	IEnumerator<float> _setTrigger(Animator animator, string trigger)
	{
		while (animator != null && !animator.isInitialized)
		{
			yield return 0f;
		}

		if (animator != null)
			animator.SetTrigger(trigger);
	}

	public void setFloat(Animator animator, string trigger, float value)
	{
		if (gameObject.activeInHierarchy)
			Timing.RunCoroutine(_setFloat(animator, trigger, value), guid);
	}

	IEnumerator<float> _setFloat(Animator animator, string trigger, float value)
	{
		while (animator != null && !animator.isInitialized)
		{
			yield return 0f;
		}

		if (animator != null)
			animator.SetFloat(trigger, value);
	}

	protected void setBool(Animator animator, string trigger, bool flag)
	{
		if (gameObject.activeInHierarchy)
			Timing.RunCoroutine(_setBool(animator, trigger, flag), guid);
	}

	IEnumerator<float> _setBool(Animator animator, string trigger, bool flag)
	{
		while (animator != null && !animator.isInitialized)
		{
			yield return 0f;
		}

		if (animator != null)
			animator.SetBool(trigger, flag);
	}

	protected void killCoroutines()
	{
		Timing.KillCoroutines(guid);
	}
}
