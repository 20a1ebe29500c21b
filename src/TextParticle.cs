/*
 * Pooled floating text: activate sets the string and runs a coroutine that pops the text in and
 * out while it rises, then despawns the object to PoolBoss.
 */
using System.Collections.Generic;
using DarkTonic.CoreGameKit;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class TextParticle : BaseBehavior {

	public Text text;

	protected override void Awake(){
		base.Awake ();
	}

	public void activate(string s){
		killCoroutines();

		LeanTween.cancel (text.gameObject);

		text.text = s;

		Timing.RunCoroutine (_play(), guid);
	}

	IEnumerator<float> _play(){
		text.transform.localScale = Vector3.zero;
		text.transform.localPosition = Vector3.zero;

		// Grows to full size in 0.5 s and ping-pongs once back to zero, finishing at about 1 s,
		// while the rise lasts 1.2 s.
		LeanTween.scale (text.gameObject, Vector3.one, 0.5f).setEaseOutQuint ().setLoopPingPong (1);

		LeanTween.moveLocalY (text.gameObject, 100, 1.2f).setEaseOutQuint ();

		yield return Timing.WaitForSeconds (1.2f);

		PoolBoss.Despawn (transform);
	}
}
