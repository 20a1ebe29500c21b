/*
 * Holds one placed obstacle, tracks its position against the player after activate is called, and
 * spawns coins and power-ups into its slots. Update fires one-shot events: a speed-up once the
 * obstacle falls behind the player, a pass event a type-dependent distance later, and an
 * impression when it first enters the camera's horizontal view. It also deactivates itself once it
 * is 45 units behind. activate must run before any spawning, because it refills the slot lists
 * that spawnCoin and spawnPowerUp draw from without repeats.
 */
using System.Collections.Generic;
using Assets.Project.Scripts.Utils;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class ObstacleParent : BaseBehavior
{
    public ObstacleType type;
    public Transform[] coinsSlots;
    public Transform[] powerUpSlots;
    public float length;
    EventInstance _audioLoop;
    /// <summary>
    /// True from activate until the obstacle's x first drops below the player's; it gates the
    /// single speed increase and camera zoom.
    /// </summary>
    bool _active = false;
    bool _player_passed = false;
	/// <summary>
	/// Extra distance the player must get past the obstacle before it counts as passed, set per
	/// type by SelectPassedDistance.
	/// </summary>
	float _passed_distance = 0;
	bool _impression_logged = false;

    List<Transform> items = new List<Transform>();
    /// <summary>
    /// Working copies of the slot positions for the current activation; an entry is removed once an
    /// item uses it.
    /// </summary>
    List<Vector3> coinList = new List<Vector3>();
    List<Vector3> powerUpList = new List<Vector3>();

	void Update()
	{
        if (_active)
        {
            if (transform.position.x < Singleton<Player>.Instance.transform.position.x)
            {
                _active = false;
                Singleton<Player>.Instance.increaseVelocity();
                Singleton<CameraManager>.Instance.TweenCameraOrthoSizeWithRespectToPlayerSpeed();
            }
        }

        if (_audioLoop != null)
        {
            _audioLoop.set3DAttributes(transform.position.To3DAttributes());
		}

        if (!_player_passed)
        {
            if (transform.position.x < Singleton<Player>.Instance.transform.position.x - _passed_distance)
            {
                _player_passed = true;
                LogFlurry.obstacles_users(ObstacleEventType.Pass, type.ToString());
				GameStatistics.IncrementObstaclePassed(type);
				GameStatistics.UpdateRanThroughInRow();
            }
		}

		if (!_impression_logged)
		{
            var pos = Camera.main.WorldToViewportPoint(transform.position);
			// Only viewport x is checked, so the obstacle counts as visible whenever its pivot
			// lies strictly between the left and right screen edges, whatever its height.
			var is_visible = pos.x > 0 && pos.x < 1;
            _impression_logged = _impression_logged || is_visible;
			if(is_visible)
			{
				LogFlurry.obstacles_users(ObstacleEventType.Impression, type.ToString());
				SausuageRun.Utilities.LogDNA.missionObstacleImpression(type.ToString());
			}
		}

        if (transform.position.x < Singleton<Player>.Instance.transform.position.x - 45)
        {
            gameObject.SetActiveCustom(false);
        }
    }

    void OnDisable()
    {
        if (_audioLoop != null)
        {
            _audioLoop.stop(STOP_MODE.IMMEDIATE);
        }
        // Only spawned items still active in the hierarchy are despawned; inactive or destroyed
        // ones are skipped.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null && items[i].gameObject.activeInHierarchy)
            {
                DarkTonic.CoreGameKit.PoolBoss.Despawn(items[i]);
            }
        }
    }

    public void activate()
    {
        _active = true;
        _player_passed = false;
        _impression_logged = false;
        _passed_distance = SelectPassedDistance();
        items.Clear();
        coinList.Clear();
        powerUpList.Clear();
        for (int i = 0; i < coinsSlots.Length; i++)
        {
            coinList.Add(coinsSlots[i].position);
        }
        for (int i = 0; i < powerUpSlots.Length; i++)
        {
            powerUpList.Add(powerUpSlots[i].position);
        }

        // The loop instance is created once and kept across activations. Only RotatingKnives and
        // Slicer get one, and only when an AudioManager exists; other types return before start.
        if (_audioLoop == null)
        {
            switch (type)
            {
                case ObstacleType.RotatingKnives: case ObstacleType.Slicer:
                    {
                        if (Singleton<AudioManager>.Instance != null)
                        {
                            _audioLoop = Singleton<AudioManager>.Instance.createKnifeLoop(transform);
                        }
                        break;
                    }
            }
        }
		if (_audioLoop == null)
		{
			return;
		}
		_audioLoop.set3DAttributes(transform.position.To3DAttributes());
		_audioLoop.start();
	}

    private float SelectPassedDistance()
    {
        switch(type)
        {
            // For example, a Hammer counts as passed when it is 20 units behind the player, a
            // TripleBurner at 30, and any other type at 15.
            case ObstacleType.DoubleVerticalSaw: case ObstacleType.Hammer: case ObstacleType.InvertedDoubleVerticalSaw: case ObstacleType.DoubleBurner: case ObstacleType.DoubleGuillotine:
                return 20;
            case ObstacleType.TripleBurner: case ObstacleType.TripleGuillotine:
                return 30;
            default:
                return 15;
        }
    }

    public float spawnCoin(Transform prefab, float height)
    {
        var x = 0f;
        if (GameplayUI.isTutorialEnabled)
        {
            // Tutorial mode ignores the slots, places the coin 5.5 units ahead of the obstacle's
            // x, and returns 0.
            items.Add(DarkTonic.CoreGameKit.PoolBoss.SpawnInPool(prefab, new Vector3(transform.position.x + 5.5f, height, 0), Quaternion.identity));
        }
        else if (coinList.Count > 0)
        {
            var position = Vector3.zero;
            position = coinList[BetterRandom.between(0, coinList.Count - 1)];
            // Removing the chosen position gives each slot at most one coin per activation. Once
            // all slots are used, nothing spawns and 0 is returned.
            coinList.Remove(position);
            position.y = height;
            x = position.x;
            items.Add(DarkTonic.CoreGameKit.PoolBoss.SpawnInPool(prefab, position, Quaternion.identity));
        }

        return x;
    }

    public float spawnPowerUp(Transform prefab, float height)
    {
        var x = 0f;
        if (powerUpList.Count > 0)
        {
            var position = Vector3.zero;
            position = powerUpList[BetterRandom.between(0, powerUpList.Count - 1)];
            powerUpList.Remove(position);
            position.y = height;
            x = position.x;
            items.Add(DarkTonic.CoreGameKit.PoolBoss.SpawnInPool(prefab, position, Quaternion.identity));
        }

        return x;
    }
}
