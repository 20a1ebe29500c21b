/*
 * Plays game audio along two paths: FMOD Studio events carry the music, most one-shots and the
 * obstacle loops, while a pool of sixteen Unity AudioSources plays plain clips such as water steps
 * and drowning. Start must run before PlaySound or UpdateSoundVolume. It creates the music
 * instance, looks up the two VCAs and the obstacle bus, and fills the pool. Volumes come from the
 * saved music and sound preferences, the interstitial flag and the current gameplay state. Start
 * hooks both to the PlayStarting and GameOverStarting events so the volumes are worked out again
 * on each of them.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using SausageRun.Utilities;
using SausageRun.Data;
using Log=SausageRun.Utilities.Log;

public class AudioManager : Singleton<AudioManager>  {

	/// <summary>
	/// Only playStep uses this index. It switches between 0 and 1, so WaterStepAudio needs at least
	/// two clips.
	/// </summary>
	public int WaterStepIndex = 0;
	public List<AudioClip> WaterStepAudio;//0-step1, 1-step2
	public AudioClip DrownAudio;
    public  PlayerAudio playerAudio;
    public ObstacleAudio obstacleAudio;
    public AudioSource uiError;
    
    [FMODUnity.EventRef]
    public string bgmEvent = "event:/BGM";
    
    /// <summary>
    /// Created in Start from bgmEvent. ToggleMusic and StartMusic start and stop it, and
    /// changeLoop, changeMod and changePaused set its parameters.
    /// </summary>
    private FMOD.Studio.EventInstance _music_player;
    private FMOD.Studio.VCA _music_volume_control;
    private FMOD.Studio.VCA _sfx_volume_control;
    private FMOD.Studio.Bus _obstacles_bus;

	/// <summary>
	/// Backed by a saved preference, so the value persists between sessions and can be read without
	/// an instance.
	/// </summary>
	static public bool isMusicEnabled
	{
		get { return Prefs.GetBoolean(StringHelper.musicEnabled); }
		set { Prefs.SetBoolean(StringHelper.musicEnabled, value); }
	}

	static public bool isSoundEnabled
	{
		get { return Prefs.GetBoolean(StringHelper.soundEffectsEnabled); }
		set { Prefs.SetBoolean(StringHelper.soundEffectsEnabled, value); }
	}
	
    bool _updateVolumeRequired = false;
	/// <summary>
	/// Stays null until GenerateSources runs in Start. FindFreeSource and UpdateSoundVolume both
	/// read it.
	/// </summary>
	List<AudioSource> _sfx_sources = null;

    public void PlayDrown()
    {
        PlaySound(DrownAudio);
    }
    /// <summary>
    /// Plays the clip once on the first idle pooled source. Its loudness is whatever
    /// UpdateSoundVolume last gave the pool.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        AudioSource source = FindFreeSource();
        source.loop = false;
        source.clip = clip;
        source.Play();
    }

    /// <summary>
    /// Passing false silences everything. Passing true still defers to the saved preferences and,
    /// for sound, to the interstitial flag.
    /// </summary>
    public void UpdateAudioPlayback(bool enable)
    {
        ToggleMusic(enable);
        UpdateSoundVolume(enable);
    }

    /// <summary>
    /// Sets the music VCA to full or silent from the argument alone. The music preference is only
    /// logged here.
    /// </summary>
    public void UpdateMusicVolume(bool enable)
    {
        float volume = enable ? 1 : 0;
        Log.VolumeRequest("Music", enable, isMusicEnabled, volume);
        _music_volume_control.setVolume(volume);
    }
    
    /// <summary>
    /// Music runs only when the caller allows it and the preference is on. Otherwise it stops at
    /// once, with no fade-out.
    /// </summary>
    public void ToggleMusic(bool enable)
    {
        bool hear = enable && isMusicEnabled;
        if(hear)
        {
            _music_player.start();
        }
        else
        {
            _music_player.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    public void UpdateSoundVolume(bool enable)
    {
		// For example, with enable true, sound on and no interstitial the result is 1. If any of
		// the three fails, it is 0.
		float soundEffectsEnabled = enable ? (isSoundEnabled ? 1f : 0f) : 0f ;
		soundEffectsEnabled = PSDKManager.Instance.interstitialShowing ? 0f : soundEffectsEnabled;
		Log.VolumeRequest("Sound", enable, isSoundEnabled, soundEffectsEnabled);
        _sfx_volume_control.setVolume(soundEffectsEnabled);

        // Obstacle volume follows the same gates and then scales by game state. For example, with
        // sound on and no interstitial it is 1 in game and 0.2 on other screens.
        float obstacles_volume = enable ? (isSoundEnabled ? CalculateObstacleAudio() : 0f) : 0f;
        obstacles_volume = PSDKManager.Instance.interstitialShowing ? 0f : obstacles_volume;
        Log.VolumeRequest("Obstacles", enable, isSoundEnabled, obstacles_volume);
        _obstacles_bus.setVolume(obstacles_volume);

   		// The pooled sources get the obstacle volume, not the SFX VCA value. Water-step and drown
   		// clips therefore also play at 0.2 outside InGame.
   		foreach(var source in _sfx_sources)
   		{
   			source.volume = obstacles_volume;
   		}
    }

    /// <summary>
    /// Returns 0 when no GameplayUI exists yet, 1 during InGame, and 0.2 in any other state.
    /// </summary>
    private static float CalculateObstacleAudio()
    {
        if(GameplayUI.Instance == null)
        {
            return 0;
        }
        return GameplayUI.Instance.CurrentState == GameState.InGame ?  1 : 0.2f;
    }

	/// <summary>
	/// GenerateSources must run before UpdateSoundVolume, because that method loops over the pool.
	/// </summary>
	public void Start()
    {
    	_music_player = FMODUnity.RuntimeManager.CreateInstance(bgmEvent);
        _music_volume_control = FMODUnity.RuntimeManager.GetVCA("vca:/BGM_VCA");
        _sfx_volume_control = FMODUnity.RuntimeManager.GetVCA("vca:/SFX_VCA");
        _obstacles_bus = FMODUnity.RuntimeManager.GetBus("bus:/GP/OBSTACLES");

		GenerateSources();
        
        // changeLoop first resets "mod" to 0, then sets "loop" to 1.
        changeLoop(1);
        changePaused(0);
        
        UpdateSoundVolume(true);
        // The music VCA starts muted. Even after the event is started, nothing is heard until
        // UpdateMusicVolume(true) is called.
        UpdateMusicVolume(false);

        // Obstacle volume depends on game state, so sound volume is applied again at the start of
        // play and at game over.
        GameplayUI.Instance.PlayStarting += (object sender, System.EventArgs args) => UpdateSoundVolume(true);
        GameplayUI.Instance.GameOverStarting += (object sender, System.EventArgs args) => UpdateSoundVolume(true);
	}

	void GenerateSources()
	{
        Debug.Log("Audio Manager::Generating Sources");
		_sfx_sources = new List<AudioSource>();
		// Sixteen sources on this GameObject set the limit on overlapping pooled clips.
		for (int i = 0; i < 16; i++)
		{
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.loop = false;
			source.playOnAwake = false;
			_sfx_sources.Add(source);
		}
	}

	AudioSource FindFreeSource()
	{
		// Returns the first source that is not playing, or null when all sixteen are busy.
		return _sfx_sources.FirstOrDefault(element =>  !element.isPlaying);
	}

    /// <summary>
    /// This AudioSource does not go through the FMOD SFX VCA, so the method checks the sound
    /// preference itself.
    /// </summary>
    public void playUIError()
    {
        if(uiError != null && isSoundEnabled)
            uiError.PlayOneShot(uiError.clip);
    }

    /// <summary>
    /// Unlike ToggleMusic, this also holds the music back while an interstitial is showing.
    /// </summary>
    public void StartMusic()
    {
        if(!PSDKManager.Instance.interstitialShowing && isMusicEnabled)
        {
            _music_player.start();
        }
    }
    
        
    /// <summary>
    /// Every loop change also resets "mod" to 0.
    /// </summary>
    public void changeLoop(int loop) {
        changeMod(0);
        if(_music_player != null)
        {
            _music_player.setParameterValue("loop", loop);
        }
    }
    
    public void changeMod(int mod)
    {
        if(_music_player != null)
        {
            _music_player.setParameterValue("mod", mod);
        }
    }
    
    public void changePaused(int paused) {
        if(_music_player != null)
        {
            _music_player.setParameterValue("paused", paused);
        }
    }

    public void playHighscore()
    {
        FMODUnity.RuntimeManager.PlayOneShot(playerAudio.highscoreEvent, default(Vector3));
    }
    
    /// <summary>
    /// On water it alternates pooled clips. For example, index 0 plays clip 0 and moves to 1, and
    /// the next step plays clip 1 and moves back to 0. On land it fires the FMOD step event.
    /// </summary>
    public void playStep()
    {
        if(Player.Instance.OnWater)
        {
            AudioClip clip = this.WaterStepAudio[this.WaterStepIndex];
            this.PlaySound(clip);
            this.WaterStepIndex = (this.WaterStepIndex + 1) % 2;
        }
        else
            FMODUnity.RuntimeManager.PlayOneShot(playerAudio.stepEvent, default(Vector3));
    }
    
    /// <summary>
    /// The type argument is not read, so every item type plays the coin event.
    /// </summary>
    public void playGetItem(ItemType type)
    {
        FMODUnity.RuntimeManager.PlayOneShot(playerAudio.coinEvent, default(Vector3));
    }
    
    public void playBunDestroyed()
    {
        FMODUnity.RuntimeManager.PlayOneShot(playerAudio.modBunDestroyedEvent, default(Vector3));
    }
    
    /// <summary>
    /// Smoked and HoneyBun share one list, Weisswurst and FireBoots share another, and Blutwurst
    /// has its own. Any other type plays nothing.
    /// </summary>
    public void playDeath(SausageType type)
    {
        switch(type)
        {
            case(SausageType.Smoked):
            case(SausageType.HoneyBun):
                this.playSmokedDeath();
                break;
            case(SausageType.Blutwurst):
                this.playBlutwurstDeath();
                break;
            case(SausageType.Weisswurst):
            case (SausageType.FireBoots):
                this.playWeisswurstDeath();
                break;
        }
    }
    
    /// <summary>
    /// Picks one AudioSource from the list with BetterRandom.between over 0 to Length-1. These
    /// sources bypass FMOD, so the sound preference is checked here.
    /// </summary>
    private void playSmokedDeath()
    {
        if(playerAudio.smokedDeathList != null && playerAudio.smokedDeathList.Length > 0 && isSoundEnabled)    {
            AudioSource clip = playerAudio.smokedDeathList[BetterRandom.between(0, playerAudio.smokedDeathList.Length-1)];
            if(clip != null)
                clip.PlayOneShot(clip.clip);
        }
    }

    private void playWeisswurstDeath()
    {
        if(playerAudio.weisswurstDeathList != null && playerAudio.weisswurstDeathList.Length > 0 && isSoundEnabled)  {
            AudioSource clip = playerAudio.weisswurstDeathList[BetterRandom.between(0, playerAudio.weisswurstDeathList.Length-1)];
            if(clip != null)
                clip.PlayOneShot(clip.clip);
        }
    }

    private void playBlutwurstDeath()
    {
        if(playerAudio.blutwurstDeathList != null && playerAudio.blutwurstDeathList.Length > 0 && isSoundEnabled)   {
            AudioSource clip = playerAudio.blutwurstDeathList[BetterRandom.between(0, playerAudio.blutwurstDeathList.Length-1)];
            if(clip != null)
                clip.PlayOneShot(clip.clip);
        }
    }

    /// <summary>
    /// The transform is not read. The instance comes back unstarted, and the caller starts, stops
    /// and releases it.
    /// </summary>
    public FMOD.Studio.EventInstance createSawLoop(Transform trans)
	{
		return FMODUnity.RuntimeManager.CreateInstance(obstacleAudio.sawLoopEvent);
	}

	public FMOD.Studio.EventInstance createKnifeLoop(Transform trans)
	{
		return FMODUnity.RuntimeManager.CreateInstance(obstacleAudio.knifeLoopEvent);
	}

    public FMOD.Studio.EventInstance createBurnerLoop(Transform trans)
    {
    	return FMODUnity.RuntimeManager.CreateInstance(obstacleAudio.burnerLoopEvent);
    }

    /// <summary>
    /// Hit sounds are one-shots placed at the given world position so FMOD can position them in
    /// space.
    /// </summary>
    public void playDicerHit(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(obstacleAudio.dicerHitEvent, position);
    } 
    
    public void playHammerHit(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(obstacleAudio.hammerHitEvent, position);
    } 

    public void playGuillotineHit(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(obstacleAudio.guillotineHitEvent, position);
    } 
}
