/*
 * Groups the player's sound settings into one serializable inspector block. It holds FMOD event
 * paths for steps, coin pickup, a new highscore, each modifier pickup, bun destruction and the
 * three sausage deaths, plus lists of AudioSources for each sausage kind's death.
 */
using UnityEngine;
using FMODUnity;

[System.Serializable]
public class PlayerAudio
{
	public AudioSource[] smokedDeathList;
	public AudioSource[] weisswurstDeathList;
	public AudioSource[] blutwurstDeathList;

	[EventRef]
	public string highscoreEvent = "event:/interface/ui_highscrore_new";

	[EventRef]
	public string stepEvent = "event:/player/gp_sausage_run";

	[EventRef]
	public string coinEvent = "event:/interface/ui_coin_pickup";

	[EventRef]
	public string modBunEvent = "event:/interface/ui_mod_bun";

	[EventRef]
	public string modFreezeEvent = "event:/interface/ui_mod_freeze";

	[EventRef]
	public string modEnlargeEvent = "event:/interface/ui_mod_enlarge";

	[EventRef]
	public string modShrinkEvent = "event:/interface/ui_mod_shrink";

	[EventRef]
	public string modBunDestroyedEvent = "event:/player/gp_bun_destroyed";

    [EventRef]
    public string smokedDeathEvent = "event:/player/gp_smoked_death";

    [EventRef]
    public string blutwurstDeathEvent = "event:/player/gp_blutwurst_death";

    [EventRef]
    public string weisswurstDeathEvent = "event:/player/gp_weisswurst_death";

}
