/*
 * Gives each sub-emitter its own copy on this object and its direct children. The first OnEnable
 * is skipped, and the work runs on the second. Each referenced sub-emitter system is cloned under
 * the emitting object and swapped in, and the originals are destroyed afterwards. Collision is
 * turned off on systems that had sub-emitters. Finally the component removes itself, so the work
 * runs once.
 */
using System.Collections.Generic;
using UnityEngine;


public class ParticleSubEmitterPatch : MonoBehaviour
{
	List<ParticleSystem> particlesToDestroy = new List<ParticleSystem>();
	bool firstInit = true;

	private void OnEnable()
	{
		if (firstInit)
		{
			firstInit = false;
			return;
		}

		CheckAndHandleSubEmitter(transform);

		// Only direct children are visited; deeper descendants are not checked.
		foreach (Transform transform in transform)
		{
			CheckAndHandleSubEmitter(transform);
		}

		foreach (ParticleSystem particleToDestroy in particlesToDestroy)
		{
			Destroy(particleToDestroy.gameObject);
		}

		Destroy(this);
	}

	private void CheckAndHandleSubEmitter(Transform ts)
	{
		ParticleSystem ps = ts.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			if (ps.subEmitters.enabled)
			{
				for (int i = 0; i < ps.subEmitters.subEmittersCount; i++)
				{
					ParticleSystem oldSubpsRef = ps.subEmitters.GetSubEmitterSystem(i);
					ps.subEmitters.SetSubEmitterSystem(i, Instantiate(oldSubpsRef, ts));
					// The list skips duplicates, so a system shared by several emitters is
					// destroyed once.
					if (!particlesToDestroy.Contains(oldSubpsRef))
					{
						particlesToDestroy.Add(oldSubpsRef);
					}
				}

				ParticleSystem.CollisionModule c_module = ps.collision;
				c_module.enabled = false;
			}
		}
	}
}
