/*
 * Groups the FMOD event paths for obstacle sounds into one serializable block that can be edited
 * in the inspector: looping saw, knife and burner events, and one-shot dicer, hammer and
 * guillotine hits.
 */
using UnityEngine;
using FMODUnity;

[System.Serializable]
public class ObstacleAudio
{
	[EventRef]
	public string sawLoopEvent = "event:/obstacle/gp_saw_loop";

	[EventRef]
	public string knifeLoopEvent = "event:/obstacle/gp_knife_loop";

	[EventRef]
	public string burnerLoopEvent = "event:/obstacle/gp_burner_loop";

	[EventRef]
	public string dicerHitEvent = "event:/obstacle/gp_dicer_hit";

	[EventRef]
	public string hammerHitEvent = "event:/obstacle/gp_hammer_hit";

	[EventRef]
	public string guillotineHitEvent = "event:/obstacle/gp_guillotine_hit";

}
