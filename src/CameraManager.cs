/*
 * Moves the camera rig after the player with smoothing, gives the pivot a short vertical shake,
 * spawns freeze particles and tweens the orthographic size to match run speed. FixedUpdate only
 * moves the rig while the shake is not frozen, the player is alive and gameplay is not locked.
 * FreezeShake also cancels a shake already running.
 */
using UnityEngine;
using Assets.Project.Scripts.Utils;
using SausageRun.Data;
    
public class CameraManager : Singleton<CameraManager>
{
	public float offset = 0f; //position offset from player
	public float dampTime;
	public float maxSpeed;
	public GameObject cameraPivot;
	public AspectRatio mainCamera;
	public GameObject freezeParticles;

	private bool _freeze = false;
	private Vector3 velocity = Vector3.zero;
    private Vector3 deathPosition = Vector3.zero;
    /// <summary>
    /// The orthographic size used at the fast base speed. CalculateCameraOrthoSizeFromSpeed scales
    /// up from this value.
    /// </summary>
    private const float INITIAL_ZOOM = 12f;	

    public void FreezeShake()
    {
    	_freeze = true;
    	LeanTween.cancel(cameraPivot);
    }
    
    public void ThawShake()
    {
    	_freeze = false;
    }

	public void Start()
	{
		reset();
	}
	
	public void FixedUpdate()
	{
		if (_freeze)
		{
			return;
		}

		if(!Player.Instance.isAlive)
		{
			return;
		}
		
		if(GameplayUI.lockGameplay)
		{        
			return;
		}
		if (deathPosition != Vector3.zero)
		{
			deathPosition = Vector3.zero;
		}
		
		Vector3 target = Player.Instance.transform.position;
		// Clamps the target at y = -9 so the camera stops following the player below that height.
		target.y = Mathf.Max(target.y, -9f);

		float offset = this.offset;
		
		// An offset of 0 means it is derived from the view. For example, size 12 and aspect 0.5625
		// give 12 × 0.5625 × 0.75 = 5.0625 units ahead, which is three quarters of the half-width.
		if (offset == 0)
		{
			offset = Camera.main.orthographicSize * Camera.main.aspect * 3f / 4f;
		}

		transform.position = Vector3.SmoothDamp(transform.position, target + Vector3.right * offset, ref velocity, dampTime, float.MaxValue, Time.deltaTime);		
	}
	
	public void shake()
	{
		if (_freeze)
		{
			return;
		}
		
		LeanTween.cancel(cameraPivot); //stop shaking if shaking
		// Drops the pivot from 5 to 4.3 over 0.15 s with a bouncing ease.
		LeanTween.moveLocalY (cameraPivot, 4.3f, 0.15f).setFrom(5f).setEaseOutBounce();
	}
	
	public void reset()
	{
        deathPosition = Vector3.zero;
        // Uses the raw offset field, so with offset 0 the rig snaps straight onto the player.
        transform.position = Player.Instance.transform.position + Vector3.right * offset;
		
	}

	public ParticleSystem createFreezeParticles()
	{
		var particles = GameObject.Instantiate(freezeParticles);
		particles.transform.parent = this.transform;
		particles.transform.localPosition = freezeParticles.transform.localPosition;
		particles.transform.localRotation = freezeParticles.transform.localRotation;
		return particles.GetComponent<ParticleSystem>();
	}

    public void TweenCameraOrthoSizeWithRespectToPlayerSpeed()
    {
		// For example, at 1.5× the fast base speed the speed fraction is 0.5. A zoom factor of 0.4
		// gives 0.2 if that is under the cap. The results are Speed 150, Zoom 120 and a target
		// size of 14.4.
		GameStatistics.CurrentZoomPercentage = (int) ((CalculateZoomPercentageFromSpeed(Player.Instance.RunSpeedCurrent) + 1) *100);
		GameStatistics.CurrentSpeedPercentage = (int) ((CalculateSpeedPercentage(Player.Instance.RunSpeedCurrent) + 1) *100);
        var value = CalculateCameraOrthoSizeFromSpeed(Player.Instance.RunSpeedCurrent);
        LeanTween.value (mainCamera.gameObject, (float val) => mainCamera.size = val, mainCamera.size, value, 0.6f).setEaseOutQuad();
    }

    private float CalculateSpeedPercentage(float speed)
    {
        var fastSpeed = Player.Instance.character.fastSpeed.baseSpeed;
        // Returns the current speed over the fast base speed, minus one. It is 0 at base speed and
        // negative below it.
        return (Player.Instance.RunSpeedCurrent / fastSpeed) - 1; 
    }

    private float CalculateZoomPercentageFromSpeed(float speed)
    {
        var speedPercentage = CalculateSpeedPercentage(speed);
        var zoom = speedPercentage * SausageData.Instance.CameraZoomOutFactor;
        // Caps the zoom fraction at MaxZoomOutPercentage but sets no lower limit.
        return Mathf.Min(zoom, SausageData.Instance.MaxZoomOutPercentage);
    }

    private float CalculateCameraOrthoSizeFromSpeed(float speed)
    {
        var percentage = CalculateZoomPercentageFromSpeed(speed);
        return INITIAL_ZOOM * (percentage + 1);
    }
}
