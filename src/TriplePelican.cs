using UnityEngine;
using MovementEffects;

/// <summary>
/// Three synchronised hazards. The first fires as soon as the player is in range; the second and
/// third wait for their own countdowns.
/// </summary>
public class TriplePelican : ObstacleBase
{
	public PelicanRoot RootObj1;
	public PelicanRoot RootObj2;
	public PelicanRoot RootObj3;
	float size;
	float waitTimer;
	float waitTimer2;
	float antecipation;
	float hitDuration;
	float blockDuration;
	float recoverDuration;
	float cooldown;

	void Update()
	{
		if (Vector3.Distance(transform.position, Singleton<Player>.Instance.transform.position) < distanceToActivate) {

			hit01();

			// hit() is called every frame once a countdown reaches zero. Each PelicanRoot must
			// ignore calls while already running.
			if (waitTimer <= 0) hit02();
			else waitTimer -= Time.deltaTime;                      

			// waitTimer2 is never set here, so it stays at its first value across re-enables.
			if (waitTimer2 <= 0) hit03();
			else waitTimer2 -= Time.deltaTime;                        
		}
	}

	void OnEnable()
	{
		killCoroutines();
		distanceToActivate = Singleton<Player>.Instance.character.doubleGuillotine.distanceToActivate;
		antecipation = Singleton<Player>.Instance.character.doubleGuillotine.antecipation;
		hitDuration = Singleton<Player>.Instance.character.doubleGuillotine.hitDuration;
		blockDuration = Singleton<Player>.Instance.character.doubleGuillotine.blockDuration;
		recoverDuration = Singleton<Player>.Instance.character.doubleGuillotine.recoverDuration;
		cooldown = Singleton<Player>.Instance.character.doubleGuillotine.cooldown;
		size = Singleton<Player>.Instance.character.doubleGuillotine.height;
		// Only waitTimer is reloaded on enable, from doubleGuillotine.offset. It is not re-armed
		// after it reaches zero.
		waitTimer = Singleton<Player>.Instance.character.doubleGuillotine.offset;
	}

	void OnDisable()
	{
		killCoroutines();
	}

	void OnDestroy()
	{
		RootObj1.kill();
		RootObj2.kill();
		killCoroutines();
	}

	void hit01()
	{
		RootObj1.hit();                
	}

	void hit02()
	{
		RootObj2.hit();                
	}

	void hit03()
	{ 
		RootObj3.hit();    
	}

}
