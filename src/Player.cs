/*
 * Drives the runner's sausage character for a run: it reads input, moves the body and bends it,
 * collects items, takes obstacle hits, and plays out death and revive. Update handles timers,
 * speed, score and achievements, and FixedUpdate moves the rigidbody and drives the animators.
 * Both do nothing unless the player is alive and active and neither GameplayUI nor lockMovement is
 * holding gameplay. proccessTrigger routes each collider either to useItem or to the armor,
 * immunity and kill logic. reset and revive restore per-run state, and reload picks the sausage
 * and skin before the _reload coroutine reactivates the player one frame later.
 */
using System.Linq;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DarkTonic.CoreGameKit;

using MovementEffects;

using SausuageRun.Utilities;
using SausageRun.Utilities;

using SausageRun.Data;
using SausuageRun.Data;
using SausageRun.Obstacles;
using SausageRun.Configuration;
using Assets.Project.Scripts.Utils;

/// <summary>
/// Single scene-wide instance reached through Singleton&lt;Player&gt;, and much of its state is
/// public for other gameplay code to read or set.
/// </summary>
public class Player : Singleton<Player> {
	public SausageType CurrentPlayerType;
	public SkinType skinType = SkinType.None;
	public LayerMask blockLayer;

	/// <summary>
	/// Forward speed in units per second, held between WalkSpeedCurrent and RunSpeedCurrent by
	/// Update and set to zero on death, reset and revive.
	/// </summary>
	public float velocity;

	public bool IsRunning;

	public bool OnWater;

	public bool hasArmor;

	public float SpeedMod;

	/// <summary>
	/// Last whole-unit x position that has been turned into score; Update compares it with the
	/// rounded current x.
	/// </summary>
	public int _position;

	public float OriginalY;

	public bool firstDeath { get; private set; }
	public bool usedRewardCoins { get; set; }
	public bool isGodMode;

	public event EventHandler Died;
	
	public GameObject model;
	public Transform splatterPrefab;
	public GameObject walkDustPrefab;
	private ParticleSystem walkDust;
	private ParticleSystem freezeParticles;
	
	/// <summary>
	/// Seconds left in which obstacle hits are ignored; set to 0.8 when the bun absorbs a hit.
	/// </summary>
	public float invulTimer;
	/// <summary>
	/// Seconds of unbroken running; any frame without touch input sets it back to zero.
	/// </summary>
	public float berserkTimer;

	public bool isActive { get; private set; }
	public bool isAlive { get; private set; }

	public bool lockMovement { get; set; }
	
	public BodyType CurrentBody { get; private set; }

	public int localCoins { get; private set; }
	public float score { get; private set; }

	public int obstacleCount { get; private set; }

	public float WalkSpeedCurrent,
		RunSpeedCurrent;

	public float scaleTimer;
	public float fridgeTimer;

	/// <summary>
	/// Fraction of the remaining gap to the maximum walk speed that each increaseVelocity call
	/// closes.
	/// </summary>
	public float SpeedIncreaseMod = 0.03f;

	/// <summary>
	/// The fridge duration and speed factor keep these defaults unless _loadModifiers finds a
	/// Fridge modifier in the config.
	/// </summary>
	private float
		fridgeTargetTimer,
		fridgeVelocityModifier = 1.0f;
	/// <summary>
	/// The Enlarge and Shrink durations, scale targets and speed factors keep these defaults unless
	/// _loadModifiers overrides them.
	/// </summary>
	private float
		scaleUpTargetTimer = 7.0f,
		scaleDownTargetTimer = 7.0f;
	private float
		scaleUpTarget = 1.15f,
		scaleUpVelocityModifier = 1.0f;
	private float
		scaleDownTarget = 0.7f,
		scaleDownVelocityModifier = 1.0f;

	/// <summary>
	/// Holds the duration of the active scale power-up, not a scale, so the UI timer can show time
	/// left against the full length.
	/// </summary>
	private float scaleCurrentTarget;

	public float scale = 1;

	public bool isScaleActive { get { return this.scaleTimer > 0.0f; } }

	public string SausageName { get { return StringHelper.GetSausageName(this.playerType); } }
	public string SkinName { get { return SkinData.Instance.GetInfo(this.skinType).Name.GetCurrent(); } }

	/// <summary>
	/// True after more than 2.5 seconds of unbroken running at over half the maximum run speed.
	/// </summary>
	public bool UseCheatMod { get { return (this.berserkTimer > 2.5f && this.velocity > this.RunSpeedMax * 0.5f); } }

	public bool isFridgeActive { get { return this.fridgeTimer > 0.0f; } }

	public float WalkSpeedMax { get { return this.InfoRef.WalkSpeedMax; } }

	public float RunSpeedMax { get { return this.InfoRef.RunSpeedMax; } }

	public SausageInformation
		InfoRef;

	/// <summary>
	/// Drag and acceleration start at these values and are replaced from the character config in
	/// _reload; angle is the body bend in degrees.
	/// </summary>
	private float dragK = 0.2f,
		acceleration,
		angle,
		angularVelocity,
		angularAcceleration;

	/// <summary>
	/// Total coins are stored in PlayerPrefs under the totalCoins key and shared across runs; the
	/// getter reads 0 when the key is absent, and writes go through Prefs.
	/// </summary>
	public static int
		coins {
			get {
				return UnityEngine.PlayerPrefs.GetInt(StringHelper.totalCoins, 0);
			}
			set {
				Prefs.SetInt(StringHelper.totalCoins, value);
			}
		}

	public int
		bestScore {
			get {
				return UnityEngine.PlayerPrefs.GetInt(StringHelper.bestScore, 0);
			}
			set {
				Prefs.SetInt(StringHelper.bestScore, value);
			}
		}
	
	public float
		bestScorePosition {
			get {
				return UnityEngine.PlayerPrefs.GetFloat(StringHelper.bestScorePosition, 0f);
			}
			set {
				Prefs.SetFloat(StringHelper.bestScorePosition, value);
			}
		}

	public int
		dayBestScore {
			get {
				return UnityEngine.PlayerPrefs.GetInt(StringHelper.dayBestScore, 0);
			}
			set {
				Prefs.SetInt(StringHelper.dayBestScore, value);
			}
		}

	/// <summary>
	/// Stored as the UTC file-time tick count written as a string; DateTime.MinValue stands for
	/// "never set".
	/// </summary>
	public System.DateTime
		lastBestScore {
			get {
				if(UnityEngine.PlayerPrefs.HasKey(StringHelper.lastBestScore))
					return System.DateTime.FromFileTimeUtc(long.Parse(UnityEngine.PlayerPrefs.GetString(StringHelper.lastBestScore)));
				return System.DateTime.MinValue;
			}
			set {
				Prefs.SetString(StringHelper.lastBestScore, value.ToFileTimeUtc().ToString());
			}
		}

	public static bool CanAfford(int price) {
		return price <= coins;
	}

	public bool CanAfford(SausageType sausage) {
		return StringHelper.GetSausagePrice(sausage) <= coins;
	}

	/// <summary>
	/// Fetched on first use for ItemManager.currentType and cached; _reload replaces the cached
	/// value with the config for playerType.
	/// </summary>
	public Character character {
		get {
			return _character ?? (_character = ConfigManager.getCharacter(ItemManager.currentType));
		}
	}
	private Character _character;
	
	public BodyType[] bodyList;
	
	public SausageType playerType {
		get { return this.CurrentPlayerType; }
		set {
			// The outgoing type is kept as the previous one.
			this._previous_player_type = this.CurrentPlayerType;
			this.CurrentPlayerType = value; }
	}

	private SausageType _previous_player_type;

	private Vector3 killPosition;
	/// <summary>
	/// Obstacle that last killed the player; revive kills it so the player does not respawn inside
	/// it.
	/// </summary>
	private ObstacleAttack lastObstacle;

	/// <summary>
	/// With triggerTimer, this stops the same collider being handled twice within 0.1 seconds of
	/// unscaled time.
	/// </summary>
	private Collider2D lastCollider;
	private float triggerTimer;
	
	private float angleDecay;

	private int joints;

	/// <summary>
	/// Records the starting height that ResetToOriginalY goes back to, and sets up every body
	/// before any reset or reload touches them.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		OriginalY = transform.position.y;
	
		for(int i = 0; i < bodyList.Length; i++) {
			bodyList[i].initialize();
		}
	}

	/// <summary>
	/// Clears any particles, then resets without a camera tween and reloads, and starts loading the
	/// power-up modifiers on the MEC timing loop.
	/// </summary>
	void Start () {
		isAlive = false;
		
		if(this.walkDust != null){
			this.walkDust.setEmissionState(false);
			this.walkDust.Clear(true);
		}
		if(this.freezeParticles != null){
			this.freezeParticles.Stop();
			this.freezeParticles.Clear(true);
		}

		reset(false);
		reload();

		Timing.RunCoroutine(_loadModifiers(), guid);
	}
	
	/// <summary>
	/// Counts down to the next achievement check; once it reaches zero the check runs and the timer
	/// is set back to one second.
	/// </summary>
	private float achievementTimer;

	/// <summary>
	/// Each frame this advances the power-up timers, applies input to speed, turns distance into
	/// score and checks achievements. The body and trigger upkeep at the end runs in every state.
	/// </summary>
	void Update () {
	
		if(this.isAlive && this.isActive && !GameplayUI.lockGameplay && !this.lockMovement) {
			
			// When the scale power-up runs out, the model is tweened back to scale 1 over one
			// second.
			if(this.scaleTimer > 0.0f) {
				this.scaleTimer -= UnityEngine.Time.deltaTime;
				Singleton<GameplayUI>.Instance.updatePowerUpTimer(this.scaleCurrentTarget, this.scaleTimer);
				if(this.scaleTimer <= 0.0f) {
					LeanTween.value(gameObject, setPlayerScale, scale, 1f, 1f);
					Singleton<GameplayUI>.Instance.hidePowerUpText();
				}
			}
			// When the fridge runs out, every LeanTween tween and MEC coroutine paused by useItem
			// is resumed.
			if(fridgeTimer > 0.0f) {
				fridgeTimer -= UnityEngine.Time.deltaTime;
				Singleton<GameplayUI>.Instance.updatePowerUpTimer(fridgeTargetTimer, fridgeTimer);
				if(fridgeTimer <= 0.0f) {
					LeanTween.resumeAll();
					MovementEffects.Timing.ResumeCoroutines();
					Singleton<GameplayUI>.Instance.hidePowerUpText();
				}
			}
			
			if(invulTimer > 0.0f) invulTimer -= UnityEngine.Time.deltaTime;
			if(achievementTimer > 0.0f) achievementTimer -= UnityEngine.Time.deltaTime;

			// Touch input is the space key or the primary mouse button, held down.
			IsRunning = getTouch();

			if(IsRunning) {
				berserkTimer += UnityEngine.Time.deltaTime;
				if(this.berserkTimer >= 10.0f && achievementTimer <= 0.0f) AchievementManager.unlock(AchievementType.BERSERKER);
				// Holding input accelerates linearly up to RunSpeedCurrent.
				velocity += acceleration * UnityEngine.Time.deltaTime;
				velocity = velocity < RunSpeedCurrent ? velocity : RunSpeedCurrent;
			} else {
				berserkTimer = 0.0f;
				// Releasing input applies quadratic drag, e.g. velocity 10, dragK 0.2 and a 0.02 s
				// frame lose 0.4, giving 9.6; the next line stops it going below walk speed.
				velocity += -dragK * velocity * velocity * UnityEngine.Time.deltaTime;
			}

			// This floor applies in both branches, so velocity is never below WalkSpeedCurrent
			// while the player is moving.
			velocity = velocity > WalkSpeedCurrent ? velocity : WalkSpeedCurrent;
			updateVisual();

			if(this.walkDust != null){
				this.walkDust.setEmissionState(this.skinType != SkinType.Ghost);
			}

			if(this.freezeParticles != null) {
				if(this.fridgeTimer > 0) {
					this.freezeParticles.Play();
				}
				else {
					if(this.freezeParticles.isPlaying)
						this.freezeParticles.Stop();
				}
			}

			// The audio manager is told only when the chosen effect changes, not on every frame.
			this.mod = SausageRun.PlayerUtilities.FindPlayerAudioEffect.Perform(this);
			if(this.mod != this._mod) {
				this._mod = this.mod;
				if(Singleton<AudioManager>.Instance != null)
					Singleton<AudioManager>.Instance.changeMod(this.mod);
			}
			
			// Score grows by whole units of x travelled divided by distancePerScore, e.g. moving
			// from x 10 to 13 with distancePerScore 2 adds 1.5.
			int _newPosition = UnityEngine.Mathf.RoundToInt(transform.position.x);
			if(_position != _newPosition) {
				
				float
					_delta = _newPosition;

				// During the tutorial _position is left as it is, so that travel earns no score.
				if(!GameplayUI.isTutorialEnabled) {
					this.score += (_delta - this._position) / ConfigManager.config.distancePerScore;
					this._position = (int)_delta;
				}
			}

			// Checked at most once a second: the score-tier achievement and the SURVIVOR progress,
			// plus WALKING_DEAD progress when the Zombie skin is worn.
			if(this.achievementTimer <= 0.0f) {
				this.achievementTimer = 1.0f;
				AchievementType type = SausageRun.PlayerUtilities.SelectScoreAchievementType.Perform(this.score);

				AchievementManager.unlock(type);

				int score = UnityEngine.Mathf.RoundToInt(this.score);
				AchievementManager.setScoreProgress(AchievementType.SURVIVOR, score);

				if (this.skinType == SkinType.Zombie) {
					AchievementManager.setScoreProgress(AchievementType.WALKING_DEAD, score);
				}
			}
		}

		// Runs even when inactive or dead, so the current body keeps following its bones and its
		// bun visibility matches hasArmor.
		if(this.playerType != SausageType.None) {
			// bodyList is indexed by the integer value of SausageType, so its order has to match
			// the enum.
			BodyType _body = bodyList[((int)playerType)];
			_body.updateBody();
			_body.bunFront.SetActiveCustom(this.hasArmor);
			_body.bunBack.SetActiveCustom(this.hasArmor);
		}
		// Uses unscaled time so the trigger lock still clears when the game's time scale is
		// changed.
		if(this.triggerTimer > 0.0f) {
			this.triggerTimer -= UnityEngine.Time.unscaledDeltaTime;
			if(this.triggerTimer <= 0.0f) {
				this.lastCollider = null;
			}
		}
	}

	/// <summary>
	/// Moves the rigidbody forward, integrates the bend angle, and feeds speed into the head, arms
	/// and legs animators.
	/// </summary>
	void FixedUpdate() {
		if(!isAlive || !isActive || GameplayUI.lockGameplay || this.lockMovement)
			return;

		// Looks from 2 units above the body for 1.5 units to the right on blockLayer; when it hits
		// a blocker the player stays in place.
		RaycastHit2D _nextPosition = UnityEngine.Physics2D.Raycast(rigidbody.position + (UnityEngine.Vector2.up * 2.0f), UnityEngine.Vector2.right, 1.5f, (int)this.blockLayer);

		if(!_nextPosition) {
			// On water the speed is cut by the sink run or walk factor from SausageData.
			float _velocity = velocity * (OnWater ? (IsRunning ? SausageData.Instance.SinkRunSpeedFactor : SausageData.Instance.SinkWalkSpeedFactor) : 1.0f);
			this.rigidbody.MovePosition(this.rigidbody.position + (_velocity * UnityEngine.Vector2.right * UnityEngine.Time.fixedDeltaTime));
		}

		
		// While running, the bend grows straight toward maxBending with no angular velocity, and
		// faster at higher run speeds.
		if(IsRunning) {
			this.angularVelocity = 0.0f;
			float _bendingAngle = this.character.bending.maxBending;
			if(this.angle < _bendingAngle) {
				// The speed multiplier is 1 below 15% of the maximum run speed, otherwise 1 + 4 ×
				// ratio, e.g. a ratio of 0.5 gives 3.
				this.SpeedMod = (RunSpeedCurrent < RunSpeedMax * 0.15f) ? 1.0f : 1.0f + RunSpeedCurrent / RunSpeedMax * 4.0f;
				this.angle += this.character.bending.bendingVelocity * UnityEngine.Time.deltaTime * this.SpeedMod;
				this.angle = (this.angle > _bendingAngle) ? _bendingAngle : this.angle;
			}
		} else {
			// When input is released the bend behaves like a damped spring: a restoring term in
			// sin(angle) plus a constant inertia term.
			this.angularAcceleration = this.character.bending.restitutionK * UnityEngine.Mathf.Sin(UnityEngine.Mathf.Deg2Rad * this.angle);
			this.angularAcceleration += this.character.bending.innertiaAcceleration;
			this.angularVelocity += this.angularAcceleration * UnityEngine.Time.deltaTime;
			// Sign(ω)·k·ω² always opposes the direction of rotation, so this is quadratic angular
			// drag.
			this.angularVelocity -= UnityEngine.Mathf.Sign(this.angularVelocity) * this.character.bending.angularDragK * this.angularVelocity * this.angularVelocity * UnityEngine.Time.deltaTime;
			this.angle += this.angularVelocity * UnityEngine.Time.deltaTime;
		}

		// With no sausage chosen there is no body to animate.
		if(this.playerType == SausageType.None) return;

		int _sausageIndex = (int)this.playerType;
		BodyType _body = this.bodyList[_sausageIndex];
		if(_body.model.activeInHierarchy) {
			// Maps velocity onto 0–1 between walk and run speed, e.g. walk 4, run 8 and velocity 6
			// give 0.5.
			float _normalizedSpeed = (velocity - WalkSpeedCurrent) / (RunSpeedCurrent - WalkSpeedCurrent);
			this.setFloat(_body.currentHead, StringHelper.blend, _normalizedSpeed);
			this.setFloat(_body.currentArms, StringHelper.blend, _normalizedSpeed);
			// Leg playback speed is 1 at velocity 4.4 and 2 at velocity 8.8.
			this.setFloat(_body.currentLegs, StringHelper.speed, 1.0f + ((velocity - 4.4f) / 4.4f));
			// After a reset or revive the reset triggers are cleared and play is fired once, on
			// the first active physics step.
			if(this.runOnce) {
				this.runOnce = false;
				_body.currentHead.ResetTrigger(StringHelper.reset);
				_body.currentArms.ResetTrigger(StringHelper.reset);
				_body.currentLegs.ResetTrigger(StringHelper.reset);
				this.setTrigger(_body.currentHead, StringHelper.play);
				this.setTrigger(_body.currentArms, StringHelper.play);
				this.setTrigger(_body.currentLegs, StringHelper.play);
				this.setFloat(_body.currentArms, StringHelper.speed, 1.0f);
			}
		}
	}

	public void toggleGodMode() {
		this.isGodMode = !this.isGodMode;
	}

	public void debugAddScore(float score) {
		this.score += score;
	}

	/// <summary>
	/// Adds coins to both the saved total and this run's count, and updates the same coin
	/// achievements as picking up a coin.
	/// </summary>
	public void debugAddCoins(int coins) {
		Player.coins += coins;
		this.localCoins += coins;
		if(this.localCoins >= 20) AchievementManager.unlock(AchievementType.GOLD_RUSH);
		
		switch(this.skinType) {
			case SkinType.Business:
				AchievementManager.setCoinProgress(AchievementType.ROI, coins);
			break;
			case SkinType.Fitness:
				AchievementManager.setCoinProgress(AchievementType.CARDIO, coins);
			break;
		}
	}

	/// <summary>
	/// Collision entry point for items and obstacles; the collider is remembered before the alive
	/// check, so repeats are ignored even when the player is not alive.
	/// </summary>
	public void proccessTrigger(Collider2D other) {
		
		if(other == this.lastCollider) return;

		this.lastCollider = other;
		this.triggerTimer = 0.1f;

		// Pickups and hits are ignored while the player is dead or reloading.
		if(!this.isAlive || !this.isActive) return;

		if(other.CompareTag(StringHelper.item)) {
			Item collectedItem = other.GetComponent<Item>();

			if(collectedItem == null)
				return;

			this.useItem(collectedItem);

			GameStatistics.IncrementPickupTotalCount(collectedItem.type);
			LogFlurry.pickup(PickupEventType.Collected, collectedItem.type);
			// Only these three item types count toward the per-run pickup statistics.
			if(collectedItem.type == ItemType.CoinSpecial || collectedItem.type == ItemType.Enlarge || collectedItem.type == ItemType.Fridge) {
				GameStatistics.IncrementItemPickedUpInRun(collectedItem.type);
			}

			collectedItem.kill();
		}
		else if(other.CompareTag(StringHelper.obstacle) && this.invulTimer <= 0.0f) {
			// Hits count only while invulTimer has run out and the obstacle reports itself active.
			ObstacleAttack _attack = other.GetComponent<ObstacleAttack>();

			if(_attack == null || !_attack.isActive)
				return;

			if(this.isGodMode)
				return;

			// An immunity matching the obstacle type plays its sound and ends the hit with no
			// damage.
			SausageImmunity _immunity = this.InfoRef.ImmunityList.FirstOrDefault<SausageImmunity>(element => element.Obstacle == _attack.type);

			if(_immunity != null){
				Singleton<AudioManager>.Instance.PlaySound(_immunity.SoundEffect);
				return;
			}

			// The bun takes the hit instead of the player and grants 0.8 seconds of
			// invulnerability.
			if(hasArmor) {
				hasArmor = false;
				this.invulTimer = 0.8f;
				if(Singleton<AudioManager>.Instance != null)
					Singleton<AudioManager>.Instance.playBunDestroyed();
				Singleton<ParticleManager>.Instance.playShieldDestroy(this.transform.position);
				Singleton<GameplayUI>.Instance.hidePowerUpText();
			} else {
				// The killer and the kill position are stored so revive can remove the obstacle
				// and respawn the player at that spot.
				this.lastObstacle = _attack;
				this.killPosition = this.transform.position;
				if(this.isAlive
					&& !GameplayUI.isTutorialEnabled){
					AchievementManager.setDeathProgress(_attack.type);
					LogFlurryOld.played(this.score, this.firstDeath, _attack.type);
				}
				kill(_attack);
			}
		}
	}

	/// <summary>
	/// Loads the sausage and skin chosen in ItemManager, and the bun state, while _reload swaps in
	/// the body and character config.
	/// </summary>
	public void reload() {

		OnWater = false;

		playerType = ItemManager.currentType;
		skinType = ItemManager.currentSkin;

		InfoRef = SausageData.Instance.GetInfo(playerType);
		
		hasArmor = InfoRef.StartWithBun;

		ResetModelTransform();
		Timing.RunCoroutine(_reload(), guid);
	}

	/// <summary>
	/// Sets up a new run: the player goes back to the start position with all per-run counters,
	/// power-ups and speeds cleared.
	/// </summary>
	public void reset(bool shouldTweenCamera = true) {

		ResetModelTransform();

		OnWater = false;

		this._position = 0;
		score = 0.0f;

		this.achievementTimer = 0.0f;

		this.lockMovement = false;

		if(this.walkDust != null){
			this.walkDust.setEmissionState(false);
		}
		if(this.freezeParticles != null) {
			this.freezeParticles.Stop();
			this.freezeParticles.Clear();
		}
		LeanTween.cancel(gameObject);
		setPlayerScale(1);

		// Uses the current playerType, so it reflects the previous reload until reload runs again.
		hasArmor = SausageData.Instance.GetInfo(playerType).StartWithBun;

		// A kinematic body at (0, -2, 0) stands still until FixedUpdate moves it with
		// MovePosition.
		transform.position = new UnityEngine.Vector3 (0, -2, 0);

		rigidbody.velocity = UnityEngine.Vector3.zero;
		rigidbody.isKinematic = true;
		transform.localRotation = UnityEngine.Quaternion.identity;
		localCoins = 0;
		invulTimer = 0.0f;
		obstacleCount = 0;

		// Runs start with a small bend of 3 degrees.
		angle = 3.0f;
		angularVelocity = 0.0f;
		angularAcceleration = 0.0f;

		runOnce = true;

		this.usedRewardCoins = false;

		firstDeath = true;

		isAlive = true;
		scale = 1;
		scaleTimer = 0.0f;
		berserkTimer = 0.0f;

		// If a fridge was running, the tweens and coroutines it paused are resumed before its
		// timer is cleared.
		if(this.fridgeTimer > 0.0f){
			LeanTween.resumeAll();
			MovementEffects.Timing.ResumeCoroutines();
		}
		this.fridgeTimer = 0.0f;

		// Walk and run speeds start from the character's base values, and increaseVelocity raises
		// them afterwards.
		WalkSpeedCurrent = this.character.slowSpeed.baseSpeed;
		RunSpeedCurrent = this.character.fastSpeed.baseSpeed;
		velocity = 0.0f;

		// Every body is reset, but animator triggers are set only on those whose model is active.
		for(int i = 0; i < bodyList.Length; i++) {
			BodyType _body = bodyList[i];
		
			_body.reset();
			if(_body.model.activeInHierarchy) {
				this.setFloat(_body.currentLegs, StringHelper.speed, 1.0f);
				this.setTrigger(_body.currentHead, StringHelper.reset);
				this.setTrigger(_body.currentArms, StringHelper.reset);
				this.setTrigger(_body.currentLegs, StringHelper.reset);
			}
		}

		gameObject.SetActiveCustom(true);

		if (shouldTweenCamera)
			Singleton<CameraManager>.Instance.TweenCameraOrthoSizeWithRespectToPlayerSpeed();
	}


	/// <summary>
	/// Reattaches the model and each body's cut piece to their original parents with identity local
	/// transforms, which undoes a slice or hook from a death.
	/// </summary>
	public void ResetModelTransform()
	{
		ResetToOriginalY();
		model.transform.parent = this.transform;
		model.transform.localPosition = new Vector3(0f, 0f, 0f);
		model.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
		model.transform.localScale = new Vector3(1f, 1f, 1f);

		var bodies = this.bodyList;
		for (int i = 0; i < bodies.Length; i++)
		{
			var body = bodies[i];
			body.cutTransform.parent = body.originalCutParent;
			body.cutTransform.localPosition = new Vector3(0f, 0f, 0f);
			body.cutTransform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
			body.cutTransform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	public void ResetToOriginalY() 
	{
		var position = this.transform.position;
		position.y = OriginalY;
		this.transform.position = position;
	}

	/// <summary>
	/// Creates the dust and freeze particles only once; later calls leave the existing systems
	/// alone.
	/// </summary>
	public void loadParticles() {

		if(this.walkDust == null){

			GameObject _walkDust = Instantiate(walkDustPrefab);
			_walkDust.transform.parent = this.transform;
			_walkDust.transform.localPosition = walkDustPrefab.transform.localPosition;
			_walkDust.transform.localRotation = walkDustPrefab.transform.localRotation;
			this.walkDust = _walkDust.GetComponent<ParticleSystem>();
			this.walkDust.setEmissionState(false);
			this.walkDust.Clear(true);
		}

		if(this.freezeParticles == null){
			this.freezeParticles = Singleton<CameraManager>.Instance.createFreezeParticles();
			this.freezeParticles.Stop();
			this.freezeParticles.Clear(true);
		}
	}

	public void resetColor() {
		for(int i = 0; i < bodyList.Length; i++) {
			this.bodyList[i].resetColor();
		}
	}

	/// <summary>
	/// Continues the same run from the kill position, keeping the score, at a reduced speed and
	/// with the killing obstacle removed.
	/// </summary>
	public void revive() {
		OnWater = false;
		ResetModelTransform();
		
		this.lockMovement = false;
		this.achievementTimer = 0.0f;

		if(this.walkDust != null){
			this.walkDust.setEmissionState(false);
		}
		if(this.freezeParticles != null) {
			this.freezeParticles.Stop();
			this.freezeParticles.Clear();
		}

		firstDeath = false;
		
		// Removes the obstacle that killed the player so that it cannot hit the player again
		// straight away.
		if(this.lastObstacle != null)
			this.lastObstacle.kill();

		LeanTween.cancel(gameObject);
		setPlayerScale(1);

		// x is taken from the kill position and y from OriginalY; _position is synced so the
		// respawn jump earns no score.
		transform.position = this.killPosition;
		ResetToOriginalY();
		this._position = UnityEngine.Mathf.RoundToInt(this.transform.position.x);
		rigidbody.velocity = UnityEngine.Vector3.zero;
		rigidbody.isKinematic = true;
		transform.localRotation = UnityEngine.Quaternion.identity;
		localCoins = 0;
		invulTimer = 0.0f;
		obstacleCount = 0;
		this.angle = 0.0f;
		this.angularVelocity = 0.0f;
		this.angularAcceleration = 0.0f;

		this.runOnce = true;
		isAlive = true;
		scale = 1;
		scaleTimer = 0.0f;
		berserkTimer = 0.0f;

		if(this.fridgeTimer > 0.0f){
			LeanTween.resumeAll();
			MovementEffects.Timing.ResumeCoroutines();
		}
		this.fridgeTimer = 0.0f;

		// Speeds are halved but not below base, e.g. walk 8 with base 5 gives 5, and walk 12 with
		// base 5 gives 6.
		float _walkSpeed = this.WalkSpeedCurrent * 0.5f;
		WalkSpeedCurrent = _walkSpeed > this.character.slowSpeed.baseSpeed ? _walkSpeed : this.character.slowSpeed.baseSpeed;
		float _runSpeed = this.RunSpeedCurrent * 0.5f;
		RunSpeedCurrent = _runSpeed > this.character.fastSpeed.baseSpeed ? _runSpeed : this.character.fastSpeed.baseSpeed;
		velocity = 0.0f;

		for(int i = 0; i < bodyList.Length; i++) {
			bodyList[i].reset();
			if(bodyList[i].model.activeInHierarchy) {
				this.setTrigger(bodyList[i].currentHead, StringHelper.reset);
				this.setTrigger(bodyList[i].currentArms, StringHelper.reset);
				this.setTrigger(bodyList[i].currentLegs, StringHelper.reset);
				this.setFloat(bodyList[i].currentLegs, StringHelper.speed, 1.0f);
			}
		}

		gameObject.SetActiveCustom(true);
	}

	private float armorVelocityModifier = 1.0f;


	/// <summary>
	/// Counts a passed obstacle and raises both speeds by a fraction of the gap to the maximum walk
	/// speed, so the gains shrink as that gap closes.
	/// </summary>
	public void increaseVelocity() {
		this.obstacleCount++;

		// E.g. maximum walk 10, current 6 and mod 0.03 give diff 0.12, so walk becomes 6.12 and
		// run rises by 0.126, each capped at its maximum.
		float diff = (this.WalkSpeedMax - this.WalkSpeedCurrent) * this.SpeedIncreaseMod;

		this.WalkSpeedCurrent += diff;
		this.RunSpeedCurrent += diff * 1.05f;
		
		this.WalkSpeedCurrent = this.WalkSpeedCurrent > this.WalkSpeedMax ? this.WalkSpeedMax : this.WalkSpeedCurrent;
		this.RunSpeedCurrent = this.RunSpeedCurrent > this.RunSpeedMax ? this.RunSpeedMax : this.RunSpeedCurrent;
	}

	/// <summary>
	/// Bends the chain of joints: each joint turns the direction a little more, with the bend per
	/// joint falling by angleDecay.
	/// </summary>
	private void updateVisual() {
		this.jointDirection = Vector3.up;
		float _bend = 1.0f;
		// Joint 0 stays upright; e.g. angle 10 and decay 0.2 turn joints 1, 2 and 3 by 10, 8 and 6
		// degrees.
		for(int i = 1; i < this.joints; i++) {
			this.jointDirection = Quaternion.AngleAxis(this.angle * _bend, Vector3.forward) * this.jointDirection;
			this.bodyList[((int)this.playerType)].updateBone(i, this.angle * _bend, this.jointDirection);
			_bend -= this.angleDecay;
		}
	}

	private Vector3 jointDirection;
	private Vector3 lastPosition;

	/// <summary>
	/// Plays feedback for the picked item and then applies its effect by type.
	/// </summary>
	private void useItem(Item item) {
		if(Singleton<AudioManager>.Instance != null) {
			Singleton<AudioManager>.Instance.playGetItem(item.type);
		}
		Singleton<ParticleManager>.Instance.playPickItem(item.transform.position);
		Singleton<GameplayUI>.Instance.showPowerUpText(item.type);

		LogDNA.powerUpUsed(item.type);

		switch(item.type) {
			case ItemType.Coin:
			case ItemType.CoinSpecial:
				this.coin = ConfigManager.getCoin(item.type);
				Singleton<ParticleManager>.Instance.playText(string.Format(StringHelper.score, coin.FinalValue), item.transform.position);
				this.localCoins += coin.FinalValue;
				// Pickups worth more than one coin go through the UI's multiple-coin path, and
				// single coins are added to the total straight away.
				if(coin.FinalValue > 1) {
					Singleton<GameplayUI>.Instance.getMultipleCoins(coin.FinalValue);
				} else {
					coins += coin.FinalValue;
				}
				Singleton<GameplayUI>.Instance.showCoinAnimation();
				if(this.localCoins >= 20) AchievementManager.unlock(AchievementType.GOLD_RUSH);
				
				switch(this.skinType) {
					case SkinType.Business:
						AchievementManager.setCoinProgress(AchievementType.ROI, coin.FinalValue);
					break;
					case SkinType.Fitness:
						AchievementManager.setCoinProgress(AchievementType.CARDIO, coin.FinalValue);
					break;
				}
				break;
			case ItemType.Bun:
				hasArmor = true;

				// The bun multiplies the current velocity once, using the modifier loaded from
				// config.
				velocity *= armorVelocityModifier;

				break;
			case ItemType.Fridge:
				// The fridge pauses every LeanTween tween and MEC coroutine until Update, reset,
				// revive or kill resumes them.
				this.fridgeTimer = fridgeTargetTimer;
				velocity *= fridgeVelocityModifier;
				LeanTween.pauseAll();
				MovementEffects.Timing.PauseCoroutines();
				break;
			case ItemType.Enlarge:
			case ItemType.Shrink:
				Singleton<ParticleManager>.Instance.playPowerupScale(item.type, transform);
				bool isShrink = item.type == ItemType.Shrink;
				this.scale = isShrink ? this.scaleDownTarget : this.scaleUpTarget;
				this.scaleTimer = isShrink ? this.scaleDownTargetTimer : this.scaleUpTargetTimer;
				// Stores the power-up duration so the UI can show the time left against it.
				this.scaleCurrentTarget = isShrink ? this.scaleDownTargetTimer : this.scaleUpTargetTimer;
				this.velocity *= isShrink ? this.scaleDownVelocityModifier : this.scaleUpVelocityModifier;
				// Grows or shrinks the model from 1 to the target scale over one second.
				LeanTween.value(gameObject, setPlayerScale, 1, scale, 1f);
				break;
		}
	}

	private int mod,
		_mod;

	/// <summary>
	/// Ends the run: it plays the death effects, chooses ragdoll, slice, hook or sink handling by
	/// death type, and opens the game-over screen or the tutorial.
	/// </summary>
	public void kill(ObstacleAttack attack) {
		if(!isAlive)
			return;

		// Uses the same forward probe as FixedUpdate; while a blocker is in front, the kill is
		// ignored.
		RaycastHit2D _nextPosition = UnityEngine.Physics2D.Raycast(rigidbody.position + (UnityEngine.Vector2.up * 2.0f), UnityEngine.Vector2.right, 1.5f, (int)this.blockLayer);

		if(_nextPosition) {
			return;
		}

		if(attack.deathType != DeathType.WaterStream) {
			Singleton<AudioManager>.Instance.playDeath(this.playerType);
		}
				
		ObstacleType obstacleType = attack.type;
		DeathType deathType = attack.deathType;

		if (obstacleType == ObstacleType.Cat) {
			Cat cat = (Cat)attack.obstacle;
			Singleton<AudioManager>.Instance.PlaySound(cat.HitAudio);
		}

		if(!GameplayUI.isTutorialEnabled
			&& deathType == DeathType.Burned) {
			AchievementManager.setDeathProgress(this.skinType);
		}

		if(this.walkDust != null){
			this.walkDust.setEmissionState(false);
		}

		if(this.freezeParticles != null) {
			this.freezeParticles.Stop();
		}

		// A running fridge is ended so that paused tweens and coroutines run again for the death
		// animations.
		if(this.fridgeTimer > 0.0f){
			this.fridgeTimer = 0.0f;
			LeanTween.resumeAll();
			MovementEffects.Timing.ResumeCoroutines();
			Singleton<GameplayUI>.Instance.hidePowerUpText();
		}

		velocity = 0.0f;
		isAlive = false;
		// The killer type is recorded before the statistics, which are updated only when there is
		// a real obstacle type.
		RunData.Killer = obstacleType;
		if (obstacleType != ObstacleType.None)
		{
			LogFlurry.obstacles_users(ObstacleEventType.Fail, obstacleType.ToString());
			LogDNA.missionObstacleKill(obstacleType.ToString());

			GameStatistics.IncrementDeathCount();
			GameStatistics.IncrementObstacleDeathTotal(obstacleType);
			GameStatistics.UpdateLastDeathCause(obstacleType);
			GameStatistics.ReportScoreInCurrentRun(this.score);
		}

		ParticleManager.PlayPlayerDeath(this.skinType, this.playerType, deathType, transform.position + UnityEngine.Vector3.up * 0.8f);

		// The splatter check uses the death type as reported, before the Hooked case below can
		// turn into Sliced.
		if(deathType != DeathType.Burned && deathType != DeathType.Drown) {
			// Every death except Burned and Drown leaves a splatter, apart from a Sliced death
			// caused by the sink.
			if(deathType != DeathType.Sliced || attack.type != ObstacleType.Sink) {
				Transform _splatter = PoolBoss.SpawnInPool(this.splatterPrefab, this.transform.position, UnityEngine.Quaternion.identity);
				Splatter _splat = _splatter.GetComponent<Splatter>();
				if(_splat != null) {
					_splat.activate();
				}
			}
		}

		// Animators get the kill trigger and the limb speeds go to zero only when the current
		// body's model is active.
		if(CurrentBody.model.activeInHierarchy) {
			this.setTrigger(this.CurrentBody.currentHead, StringHelper.kill);
			this.setTrigger(this.CurrentBody.currentArms, StringHelper.kill);
			this.setTrigger(this.CurrentBody.currentLegs, StringHelper.kill);
			this.setFloat(this.CurrentBody.currentArms, StringHelper.speed, 0.0f);
			this.setFloat(this.CurrentBody.currentLegs, StringHelper.speed, 0.0f);
			if(deathType == DeathType.Burned) {
				this.CurrentBody.burn();
			}
		}
		if(deathType == DeathType.WaterStream) {
			Singleton<AudioManager>.Instance.PlayDrown();
			Timing.RunCoroutine(SausageRun.PlayerUtilities.SinkAndBob.Perform(attack), guid);
		}

		if (deathType == DeathType.Drown) {
			SausageRun.PlayerUtilities.BobInSink.Perform(attack);
		}

		// Range(0, 1000) returns 0 to 999, so 95 values out of 1000 give a 9.5% chance that a hook
		// slices instead.
		if(deathType == DeathType.Hooked && UnityEngine.Random.Range(0, 1000) < 95) {
			deathType = DeathType.Sliced;
		}
		// Ragdoll deaths switch to dynamic physics with a spin; all but Sawed also get an upward
		// impulse tilted by the current bend.
		if(deathType == DeathType.Burned || deathType == DeathType.Sliced || deathType == DeathType.Sawed || deathType == DeathType.Sliced3) {
			for(int i = 0; i < bodyList.Length; i++) {
				bodyList[i].setRagdoll(true);
			}
			rigidbody.isKinematic = false;
			if(deathType != DeathType.Sawed) {
				this.rigidbody.AddForce (UnityEngine.Quaternion.AngleAxis(angle, Vector3.forward) * UnityEngine.Vector2.up * 5.0f, UnityEngine.ForceMode2D.Impulse);
			}
			rigidbody.AddTorque(12.0f, UnityEngine.ForceMode2D.Impulse);
		} else if(deathType == DeathType.Squashed) {
			for(int i = 0; i < bodyList.Length; i++) {
				bodyList[i].removePhysics();
			}
			rigidbody.isKinematic = true;
		}

		if(deathType == DeathType.Hooked) {
			SausageRun.DeathUtilities.HookSausage.Perform(this, attack);
		}

		// Only death types not listed in CheckShouldKillPerform, such as Squashed, hide the player
		// through _kill.
		if(CheckShouldKillPerform(deathType))
			Timing.RunCoroutine(_kill(deathType), guid);

		if(deathType == DeathType.Sliced || deathType == DeathType.Sliced3) {
			// A scale that is not 1 after the power-up has ended means the shrink-back tween is
			// still running; it is stopped and the scale set to 1 before slicing.
			if(this.scaleTimer <= 0.0f && scale != 1){
				LeanTween.cancel(gameObject);
				setPlayerScale(1);
			}

			this.angle = 0.0f;
			updateVisual();

			CurrentBody.updateBody();

			if(deathType == DeathType.Sliced) {
				SausageRun.DeathUtilities.SliceSausageInTwo.Perform(CurrentBody, scale);
			} else {
				SausageRun.DeathUtilities.SliceSausageInThree.Perform(CurrentBody, scale);
			}
		}
		

		// Died subscribers are called with null event arguments.
		if(Died != null) {
			Died(this, null);
		}

		// Outside the tutorial a death counts one trial run when the trial skin is worn and one
		// cooldown step otherwise.
		if(!GameplayUI.isTutorialEnabled) {
			if(this.skinType == ItemManager.trialSkin){
				ItemManager.trialCount++;
			} else {
				ItemManager.trialCooldown++;
			}
			Singleton<GameplayUI>.Instance.showGameOver();
		} else {
			LogDNA.missionStarted(MissionType.Tutorial, MissionStart.Restart);
			Singleton<GameplayUI>.Instance.openTutorial(3.0f);
		}

		if(GameplayUI.isVibrateEnabled) {
			UnityEngine.Handheld.Vibrate();
		}
		
	}

	/// <summary>
	/// LeanTween calls this as the value callback for the scale power-up tweens.
	/// </summary>
	public void setPlayerScale(float scale) {
		this.model.transform.localScale = UnityEngine.Vector3.one * scale;
		this.scale = scale;
	}

	/// <summary>
	/// Activates the body that matches playerType, loads its skin and the character's movement
	/// values, and waits one frame before setting isActive.
	/// </summary>
	IEnumerator<float> _reload() {
		isActive = false;
		_character = ConfigManager.getCharacter(this.playerType);

		for(int i = 0; i < bodyList.Length; i++) {
			BodyType _body = bodyList[i];
			GameObject _object = _body.model;
			_object.SetActiveCustom(_body.type == playerType);
			if(!_object.activeInHierarchy)
				continue;

			CurrentBody = _body;
			CurrentBody.loadSkin(skinType);
			setFloat(CurrentBody.currentLegs, StringHelper.speed, 0.0f);
			setTrigger(CurrentBody.currentHead, StringHelper.reset);
			setTrigger(CurrentBody.currentArms, StringHelper.reset);
			setTrigger(CurrentBody.currentLegs, StringHelper.reset);

			CurrentBody.currentLegs.GetComponent<Legs>().BootParts.SetActiveCustom(InfoRef.StartWithBoots);
		}

		this.dragK = this._character.dragK;
		this.acceleration = this._character.acceleration;
		joints = SausageRun.PlayerUtilities.SelectJointCount.Perform(this.playerType);

		this.angleDecay = this._character.bending.angleDecay;

		// The one-frame wait keeps Update and FixedUpdate idle until the swapped body is in place.
		yield return 0f;
		isActive = true;

		// The bun is shown again only after the new body is active.
		this.hasArmor = SausageData.Instance.GetInfo(this.playerType).StartWithBun;
		this.CurrentBody.bunFront.SetActiveCustom(this.hasArmor);
		this.CurrentBody.bunBack.SetActiveCustom(this.hasArmor);

		updateVisual();
	}

	/// <summary>
	/// Replaces the default power-up values with config modifiers where they exist; a missing
	/// modifier leaves its defaults as they are.
	/// </summary>
	IEnumerator<float> _loadModifiers() {
		Modifier modifier = ConfigManager.getModifier(ItemType.Fridge);
		if(modifier != null) {
			fridgeTargetTimer = modifier.duration;
			fridgeVelocityModifier = modifier.velocity;
		}
		modifier = ConfigManager.getModifier(ItemType.Enlarge);
		if(modifier != null) {
			scaleUpTarget = modifier.scale;
			scaleUpTargetTimer = modifier.duration;
			scaleUpVelocityModifier = modifier.velocity;
		}
		modifier = ConfigManager.getModifier(ItemType.Shrink);
		if(modifier != null) {
			scaleDownTarget = modifier.scale;
			scaleDownTargetTimer = modifier.duration;
			scaleDownVelocityModifier = modifier.velocity;
		}
		modifier = ConfigManager.getModifier(ItemType.Bun);
		if(modifier != null)
			armorVelocityModifier = modifier.velocity;
		yield return 0f;
	}

	/// <summary>
	/// A squash flattens the model over 0.2 seconds before the player is hidden, and other types
	/// hide it after one frame.
	/// </summary>
	IEnumerator<float> _kill(DeathType deathType) {
		if(deathType == DeathType.Squashed) {
			LeanTween.scaleY(model, 0.0f, 0.2f);
			yield return Timing.WaitForSeconds(0.2f);
		}
		yield return 0f;
		gameObject.SetActiveCustom(false);
	}
	private Coin coin;

	/// <summary>
	/// Gives the same result for keyboard and mouse or touch input, held down.
	/// </summary>
	public bool getTouch() {
		return UnityEngine.Input.GetKey(UnityEngine.KeyCode.Space) || UnityEngine.Input.GetMouseButton(0);
	}

	private bool runOnce = true;

	/// <summary>
	/// Returns false for deaths whose own effects keep the player visible, and true for all other
	/// types.
	/// </summary>
	private bool CheckShouldKillPerform(DeathType type)
	{
		switch (type)
		{
		case DeathType.Burned:
		case DeathType.Sawed:
		case DeathType.Sliced:
		case DeathType.Hooked:
		case DeathType.Drown:
		case DeathType.WaterStream:
			return false;
		default:
			return true;
		}
	}
}
