/*
 * Spawns pooled particle effects (floating text, pickups, power-ups, impacts and player deaths) at
 * world positions through PoolBoss and starts each one's ParticleSystem. Each effect is a prefab
 * Transform assigned to a field. Player deaths are chosen from per-skin prefab arrays indexed by
 * the DeathType value. Many effects copy the prefab's localRotation. clear despawns everything in
 * the two pool categories these effects use.
 */
using DarkTonic.CoreGameKit;
using System;
using UnityEngine;
public class ParticleManager : Singleton<ParticleManager>
{
	public Transform textParticles;

	public Transform coinCollectParticles;

	public Transform newBestParticles;

	/// <summary>
	/// Per-skin death arrays are indexed by (int)DeathType after remapping, so each needs an entry
	/// at every index that can be reached. smokedDeathParticles also supplies the shared drowning
	/// effect at index 5.
	/// </summary>
	public Transform[] smokedDeathParticles;

	public Transform[] weisswurstDeathParticles;

	public Transform[] blutwurstDeathParticles;

	public Transform[] ninjaSmallDeathParticles;

	public Transform[] ninjaMediumDeathParticles;

	public Transform[] ninjaLargeDeathParticles;

	public Transform[] potatoHeadDeathParticles;

	public Transform[] carrotDeathParticles;

	public Transform[] robotDeathParticles;

	public Transform[] robotSmallDeathParticles;

	public Transform[] zombieDeathParticles;

	public Transform[] chocolateDeathParticles;

	public Transform[] ghostDeathParticles;

	public Transform[] baconDeathParticles;

	public Transform[] skeletonDeathParticles;

	public Transform pickItem;

	public Transform powerupGrow;

	public Transform powerupShrink;

	public Transform dustBodyImpact;

	public Transform shieldDestroy;

	public Transform dicerImpact;

	public Transform guillotineImpact;

	public Transform hammerImpact;

	/// <summary>
	/// Static entry point that does nothing when no ParticleManager instance exists, so callers
	/// need no null check of their own.
	/// </summary>
	public static void PlayPlayerDeath(SkinType skinType, SausageType playerType, DeathType deathType, Vector3 position)
	{
		if (Singleton<ParticleManager>.Instance != null)
		{
			Singleton<ParticleManager>.Instance.playPlayerDeath(skinType, playerType, deathType, position);
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public void clear()
	{
		// Despawns every instance spawned into these two pool categories, including death effects
		// still playing.
		PoolBoss.DespawnAllPrefabsInCategory(StringHelper.particles);
		PoolBoss.DespawnAllPrefabsInCategory(StringHelper.playerDeaths);
	}

	public void playText(string text, Vector3 position)
	{
		if (textParticles != null)
		{
			// The spawned text effect plays only through TextParticle.activate, not through a
			// ParticleSystem Play call.
			Transform effect = PoolBoss.SpawnInPool(textParticles, position, Quaternion.identity);
			TextParticle component = effect.GetComponent<TextParticle>();
			if (component != null)
			{
				component.activate(text);
			}
		}
	}

	public void playPlayerDeath(SkinType skinType, SausageType playerType, DeathType deathType, Vector3 position)
	{
		Transform effect = null;
		// Drown and WaterStream ignore skin and sausage type and always use
		// smokedDeathParticles[5]. For example, a Drown at y=2 spawns at y=6, while a WaterStream
		// at y=2 stays at y=2.
		if (deathType == DeathType.Drown || deathType == DeathType.WaterStream)
		{
			position.y += ((deathType == DeathType.WaterStream) ? 0f : 4f);
			Transform drownParticles = smokedDeathParticles[5];
			PoolBoss.SpawnInPool(drownParticles, position, drownParticles.localRotation).GetComponent<ParticleSystem>().Play();
		}
		else
		{
			// Hooked and Sliced3 reuse the Squashed effect. From here on, the death type's integer
			// value indexes each per-skin array, so array order must follow the DeathType enum
			// order.
			deathType = ((deathType == DeathType.Hooked || deathType == DeathType.Sliced3) ? DeathType.Squashed : deathType);
			// Only the default-skin branch below checks array length. For these skins, an array
			// shorter than the death type's value throws instead of skipping the effect.
			if (skinType == SkinType.Carrot)
			{
				effect = PoolBoss.SpawnInPool(carrotDeathParticles[(int)deathType], position, carrotDeathParticles[(int)deathType].localRotation);
			}
			else if (skinType == SkinType.Ninja)
			{
				// Ninja effects come in three sizes picked by sausage type. Any other type leaves
				// effect null and nothing plays.
				switch (playerType)
				{
				case SausageType.Smoked:
				case SausageType.HoneyBun:
					effect = PoolBoss.SpawnInPool(ninjaMediumDeathParticles[(int)deathType], position, ninjaMediumDeathParticles[(int)deathType].localRotation);
					break;
				case SausageType.Weisswurst:
					effect = PoolBoss.SpawnInPool(ninjaSmallDeathParticles[(int)deathType], position, ninjaSmallDeathParticles[(int)deathType].localRotation);
					break;
				case SausageType.Blutwurst:
				case SausageType.FireBoots:
					effect = PoolBoss.SpawnInPool(ninjaLargeDeathParticles[(int)deathType], position, ninjaLargeDeathParticles[(int)deathType].localRotation);
					break;
				}
			}
			else if (skinType == SkinType.PotatoHead)
			{
				effect = PoolBoss.SpawnInPool(potatoHeadDeathParticles[(int)deathType], position, potatoHeadDeathParticles[(int)deathType].localRotation);
			}
			else if (skinType == SkinType.Robot)
			{
				// Robot uses the small array only for Weisswurst. Every other sausage type gets
				// the regular robot array.
				if (playerType == SausageType.Weisswurst)
				{
					effect = PoolBoss.SpawnInPool(robotSmallDeathParticles[(int)deathType], position, robotSmallDeathParticles[(int)deathType].localRotation);
				}
				else
				{
					effect = PoolBoss.SpawnInPool(robotDeathParticles[(int)deathType], position, robotDeathParticles[(int)deathType].localRotation);
				}
			}
			else if (skinType == SkinType.Zombie)
			{
				effect = PoolBoss.SpawnInPool(zombieDeathParticles[(int)deathType], position, zombieDeathParticles[(int)deathType].localRotation);
			}
			else if (skinType == SkinType.Chocolate)
			{
				effect = PoolBoss.SpawnInPool(chocolateDeathParticles[(int)deathType], position, chocolateDeathParticles[(int)deathType].localRotation);
			}
			else if (skinType == SkinType.Ghost)
			{
				effect = PoolBoss.SpawnInPool(ghostDeathParticles[(int)deathType], position, ghostDeathParticles[(int)deathType].localRotation);
			}
			else if (skinType == SkinType.Bacon)
			{
				effect = PoolBoss.SpawnInPool(baconDeathParticles[(int)deathType], position, baconDeathParticles[(int)deathType].localRotation);
			}
			else if (skinType == SkinType.Skeleton)
			{
				effect = PoolBoss.SpawnInPool(skeletonDeathParticles[(int)deathType], position, skeletonDeathParticles[(int)deathType].localRotation);
			}
			else
			{
				// Any skin not matched above falls back to arrays chosen by sausage type. Smoked
				// and HoneyBun share one array, as do Blutwurst and FireBoots. A missing array or
				// an out-of-range index leaves effect null.
				switch (playerType)
				{
				case SausageType.Smoked:
				case SausageType.HoneyBun:
					if (smokedDeathParticles != null && smokedDeathParticles.Length > (int)deathType)
					{
						effect = PoolBoss.SpawnInPool(smokedDeathParticles[(int)deathType], position, smokedDeathParticles[(int)deathType].localRotation);
					}
					break;
				case SausageType.Weisswurst:
					if (weisswurstDeathParticles != null && weisswurstDeathParticles.Length > (int)deathType)
					{
						effect = PoolBoss.SpawnInPool(weisswurstDeathParticles[(int)deathType], position, weisswurstDeathParticles[(int)deathType].localRotation);
					}
					break;
				case SausageType.Blutwurst:
				case SausageType.FireBoots:
					if (blutwurstDeathParticles != null && blutwurstDeathParticles.Length > (int)deathType)
					{
						effect = PoolBoss.SpawnInPool(blutwurstDeathParticles[(int)deathType], position, blutwurstDeathParticles[(int)deathType].localRotation);
					}
					break;
				}
			}
			// effect stays null when no branch matched or a length check failed. Only a spawned
			// effect is played.
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playPickItem(Vector3 position)
	{
		if (pickItem != null)
		{
			Transform effect = PoolBoss.SpawnInPool(pickItem, position, pickItem.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playPowerupGrow(Transform parent, Vector3 position)
	{
		if (powerupGrow != null)
		{
			// SpawnWithFollow keeps the effect tracking parent, so the grow burst moves with the
			// sausage.
			Transform effect = PoolBoss.SpawnWithFollow(powerupGrow, position, powerupGrow.localRotation, parent);
			if (effect != null)
			{
				// Scale is set to one on every spawn, so a reused pooled instance starts at unit
				// scale before it plays.
				effect.localScale = Vector3.one;
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	/// <summary>
	/// Places the effect 3.75 units above the sender. A sender at y=1 gets the effect at y=4.75,
	/// attached to the sender.
	/// </summary>
	public void playPowerupScale(ItemType type, Transform sender)
	{
		Vector3 position = sender.position + Vector3.up * 3.75f;
		switch (type)
		{
		case ItemType.Enlarge:
			playPowerupGrow(sender, position);
			break;
		case ItemType.Shrink:
			playPowerupShrink(sender, position);
			break;
		default:
			// Only Enlarge and Shrink are handled here. Any other item type throws.
			throw new NotImplementedException("unknown item requeted for scale powerup::" + type);
		}
	}

	public void playPowerupShrink(Transform parent, Vector3 position)
	{
		if (powerupShrink != null)
		{
			Transform effect = PoolBoss.SpawnWithFollow(powerupShrink, position, powerupShrink.localRotation, parent);
			if (effect != null)
			{
				// Set to unit scale for the same reason as the grow effect.
				effect.localScale = Vector3.one;
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playShieldDestroy(Vector3 position)
	{
		if (shieldDestroy != null)
		{
			Transform effect = PoolBoss.SpawnInPool(shieldDestroy, position, shieldDestroy.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playBodyImpact(Vector3 position)
	{
		if (dustBodyImpact != null)
		{
			Transform effect = PoolBoss.SpawnInPool(dustBodyImpact, position, dustBodyImpact.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playDicerImpact(Vector3 position)
	{
		if (dicerImpact != null)
		{
			Transform effect = PoolBoss.SpawnInPool(dicerImpact, position, dicerImpact.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playGuillotineImpact(Vector3 position)
	{
		if (guillotineImpact != null)
		{
			Transform effect = PoolBoss.SpawnInPool(guillotineImpact, position, guillotineImpact.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playHammerImpact(Vector3 position)
	{
		if (hammerImpact != null)
		{
			Transform effect = PoolBoss.SpawnInPool(hammerImpact, position, hammerImpact.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playCoinCollect(Vector3 position)
	{
		if (coinCollectParticles != null)
		{
			Transform effect = PoolBoss.SpawnInPool(coinCollectParticles, position, coinCollectParticles.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	public void playNewBest(Vector3 position)
	{
		if (newBestParticles != null)
		{
			Transform effect = PoolBoss.SpawnInPool(newBestParticles, position, newBestParticles.localRotation);
			if (effect != null)
			{
				effect.GetComponent<ParticleSystem>().Play();
			}
		}
	}
}
