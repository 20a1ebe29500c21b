/*
 * Triple guillotine made of three PelicanRoot hazards whose hit calls are staggered while the
 * player is within distanceToActivate. The first is hit every frame in range, the second once
 * waitTimer has counted down and the third once waitTimer2 has. Settings come from the player's
 * character.tripleGuillotine on enable, and destroying the obstacle kills all three roots.
 */
using UnityEngine;
using MovementEffects;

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

			// The timers count down only while the player is in range; for example, an offset of
			// 0.5 starts the second hit after 0.5 s in range and the third after 1 s, and from
			// then on both are called every frame.
			if (waitTimer <= 0) hit02();
			else waitTimer -= Time.deltaTime;                      

			if (waitTimer2 <= 0) hit03();
			else waitTimer2 -= Time.deltaTime;                        
		}
	}

	void OnEnable()
	{
		killCoroutines();
		distanceToActivate = Singleton<Player>.Instance.character.tripleGuillotine.distanceToActivate;
		antecipation = Singleton<Player>.Instance.character.tripleGuillotine.antecipation;
		hitDuration = Singleton<Player>.Instance.character.tripleGuillotine.hitDuration;
		blockDuration = Singleton<Player>.Instance.character.tripleGuillotine.blockDuration;
		recoverDuration = Singleton<Player>.Instance.character.tripleGuillotine.recoverDuration;
		cooldown = Singleton<Player>.Instance.character.tripleGuillotine.cooldown;
		size = Singleton<Player>.Instance.character.tripleGuillotine.height;
		// Both timers are reloaded on enable: the third hazard waits twice the offset.
		waitTimer = Singleton<Player>.Instance.character.tripleGuillotine.offset;
		waitTimer2 = waitTimer * 2f;
	}

	void OnDisable()
	{
		killCoroutines();
	}

	void OnDestroy()
	{
		RootObj1.kill();
		RootObj2.kill();
		RootObj3.kill();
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
