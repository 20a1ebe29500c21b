/*
 * Deactivates the platform once its x falls more than 25 units plus its length behind the camera.
 */
using UnityEngine;

public class Platform : BaseBehavior
{
	public float length;

	protected override void Awake()
	{
		base.Awake();
	}

	void FixedUpdate()
	{
		if (transform.position.x < Singleton<CameraManager>.Instance.transform.position.x - 25 - length)
			gameObject.SetActiveCustom(false);
	}
}
