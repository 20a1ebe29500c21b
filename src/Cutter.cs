/*
 * Drives a single falling-blade obstacle of type Guillotine or Dicer. Each frame Update measures
 * the distance to the player and, inside distanceToActivate, asks hit to start an attack cycle;
 * the isAnimating flag keeps it to one cycle at a time. OnEnable copies the timings and rest
 * height from the player's character data for the obstacle type, then returns the lights, block,
 * collider, shake and blade to their rest state. The _hit coroutine then runs anticipation lights,
 * a tweened drop, impact effects, a hold, a tweened rise and a cooldown in that fixed order before
 * clearing the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cutter : ObstacleBase
{
    // vars
    public Sprite[] lightSprites;

    /// <summary>
    /// Each lamp shows lightSprites[0] at rest and lightSprites[1] during the wind-up, so that
    /// array needs at least two entries; any lamp left null is skipped.
    /// </summary>
    public SpriteRenderer light01;

    public SpriteRenderer light02;

    public SpriteRenderer light03;

    public Collider2D attackCollider;

    public GameObject cutter;

    public GameObject block;

    public Transform hiPosition;

    public ShakeTransform shakeTransform;

    private bool isAnimating;

    /// <summary>
    /// Local Y the blade rests at; OnEnable places the blade there and each cycle tweens it back to
    /// this height.
    /// </summary>
    private float size;

    /// <summary>
    /// Seconds the current drop took to pass the impact line, used to pad the hold so it lasts at
    /// least hitDuration from the start of the drop.
    /// </summary>
    private float timer;

    private float antecipation;

    private float hitDuration;

    private float blockDuration;

    private float recoverDuration;

    private float cooldown;


    // code

    private void Update()
    {
        // check if is near
        if ( Vector3.Distance( this.transform.position, Singleton<Player>.Instance.transform.position ) < this.distanceToActivate )
        {
            // This runs every frame while the player is in range; hit itself refuses to start a
            // second cycle while one is running.
            this.hit();
        }
    }
    
    private void OnEnable()
    {
        this.isAnimating = false;
        
        this.killCoroutines();
        
        // Only Guillotine and Dicer load settings here; any other type keeps whatever values these
        // fields already hold.
        switch( this.type )
        {
            case ObstacleType.Guillotine:
                this.distanceToActivate = Singleton<Player>.Instance.character.guillotine.distanceToActivate;
            
                this.antecipation = Singleton<Player>.Instance.character.guillotine.antecipation;
            
                this.hitDuration = Singleton<Player>.Instance.character.guillotine.hitDuration;
            
                this.blockDuration = Singleton<Player>.Instance.character.guillotine.blockDuration;
            
                this.recoverDuration = Singleton<Player>.Instance.character.guillotine.recoverDuration;
            
                this.cooldown = Singleton<Player>.Instance.character.guillotine.cooldown;
            
                this.size = Singleton<Player>.Instance.character.guillotine.height;
                break;
            case ObstacleType.Dicer:
                this.distanceToActivate = Singleton<Player>.Instance.character.dicer.distanceToActivate;
            
                this.antecipation = Singleton<Player>.Instance.character.dicer.antecipation;
            
                this.hitDuration = Singleton<Player>.Instance.character.dicer.hitDuration;
            
                this.blockDuration = Singleton<Player>.Instance.character.dicer.blockDuration;
            
                this.recoverDuration = Singleton<Player>.Instance.character.dicer.recoverDuration;
            
                this.cooldown = Singleton<Player>.Instance.character.dicer.cooldown;
            
                this.size = Singleton<Player>.Instance.character.dicer.height;
                break;
        }
        
        if ( this.light01 != null ) {
            this.light01.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light02 != null ) {
            this.light02.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light03 != null ) {
            this.light03.sprite = this.lightSprites[ 0 ];
        }
        
        // Stops any drop or rise tween still running on the blade, which would otherwise move it
        // away from the rest position set below.
        LeanTween.cancel( this.cutter.gameObject );
        
        this.block.SetActiveCustom( false );
        
        this.attackCollider.gameObject.SetActiveCustom( false );
        
        // Puts the blade at its rest height, with its local X and Z set to zero.
        this.cutter.transform.localPosition = new Vector3( 0, this.size, 0 );
        
        this.shakeTransform.stop();
    }

    private void OnDisable()
    {
        this.killCoroutines();
        LeanTween.cancel( this.gameObject );
    }

    private void OnDestroy()
    {
        this.isAnimating = false;
        
        this.killCoroutines();
        LeanTween.cancel( this.cutter.gameObject );
    }
    
    private void hit()
    {
        // No new cycle starts while the fridge is active; a cycle that is already running keeps
        // going.
        if ( !this.isAnimating && !Singleton<Player>.Instance.isFridgeActive )
        {
            MovementEffects.Timing.RunCoroutine( this._hit(), this.guid );
        }
    }

    private IEnumerator<float> _hit()
    {
        // start animation (not recomend to use again)
        this.isAnimating = true;
        
        // reset
        this.block.SetActiveCustom( false );
        this.attackCollider.gameObject.SetActiveCustom( false );
        
        // antecipation
        this.shakeTransform.shake( 0.2f, 0.04f, this.antecipation );
        
        if ( this.light01 != null )
        {
            this.light01.sprite = this.lightSprites[ 1 ];
        }
        
        // The three waits split the anticipation evenly: with antecipation 0.9 the lamps light at
        // 0, 0.3 and 0.6 seconds and the drop starts at 0.9.
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );
        
        if ( this.light02 != null )
        {
            this.light02.sprite = this.lightSprites[ 1 ];
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );
        
        if ( this.light03 != null )
        {
            this.light03.sprite = this.lightSprites[ 1 ];
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );

        // cut
        LeanTween.moveLocalY( this.cutter.gameObject, -1.8f, this.hitDuration ).setEaseOutBounce();
        
        // The tween started above drops the blade to local Y -1.8 over hitDuration; a Guillotine
        // can hurt from the first frame of the drop.
        if ( this.type == ObstacleType.Guillotine )
        {
            this.attackCollider.gameObject.SetActiveCustom( true );
        }
        
        switch( this.type )
        {
            case ObstacleType.Dicer:
                if ( Singleton<AudioManager>.Instance != null )
                {
                    Singleton<AudioManager>.Instance.playDicerHit( this.cutter.transform.position );
                }
                break;
            case ObstacleType.Guillotine:
                if ( Singleton<AudioManager>.Instance != null )
                {
                    Singleton<AudioManager>.Instance.playGuillotineHit( this.cutter.transform.position );
                }
                break;
        }
        
        this.timer = 0;
        // Waits frame by frame until the blade passes -1.2, short of the tween's -1.8 target, so
        // the impact effects fire when the blade first reaches that height rather than when the
        // tween finishes.
        while( this.cutter.transform.localPosition.y > -1.2f )
        {
            yield return 0;
            this.timer += Time.deltaTime;
            
            // A Dicer's collider switches on only once the blade has come down to local Y 3 or
            // lower; if the rest height is already 3 or less, this happens on the first frame.
            if ( this.cutter.transform.localPosition.y <= 3 && this.type == ObstacleType.Dicer )
            {
                this.attackCollider.gameObject.SetActiveCustom( true );
            }
        }
        
        switch( this.type )
        {
            case ObstacleType.Dicer:
                Singleton<ParticleManager>.Instance.playDicerImpact( this.hiPosition.position );
                Singleton<CameraManager>.Instance.shake();
                break;
            case ObstacleType.Guillotine:
                Singleton<ParticleManager>.Instance.playGuillotineImpact( this.hiPosition.position );
                Singleton<CameraManager>.Instance.shake();
                break;
        }
        
        if ( this.light01 != null )
        {
            this.light01.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light02 != null )
        {
            this.light02.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light03 != null )
        {
            this.light03.sprite = this.lightSprites[ 0 ];
        }

        // From impact onward, the block is up and the collider is on for both types.
        this.block.SetActiveCustom( true );
        this.attackCollider.gameObject.SetActiveCustom( true );
        
        // Pads the hold so it ends at least hitDuration after the drop began. With hitDuration 0.5
        // and impact after 0.3 seconds, it waits 0.2, and the next wait adds another 0.5.
        if ( this.timer < this.hitDuration )
        {
            yield return MovementEffects.Timing.WaitForSeconds( this.hitDuration - this.timer );
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.hitDuration );
        
        // The collider goes off before the blade starts to rise, while the block stays for the
        // block wait below.
        this.attackCollider.gameObject.SetActiveCustom( false );
        
        LeanTween.moveLocalY( this.cutter.gameObject, this.size, this.recoverDuration ).setEaseOutQuint();
        
        // This wait overlaps the rise tween, so the block drops out blockDuration after the rise
        // began, whether or not the blade is back up.
        yield return MovementEffects.Timing.WaitForSeconds( this.blockDuration );
        
        this.block.SetActiveCustom( false );
        
        // A further recoverDuration and then cooldown must pass before isAnimating clears and
        // Update can start the next cycle.
        yield return MovementEffects.Timing.WaitForSeconds( this.recoverDuration );
        
        yield return MovementEffects.Timing.WaitForSeconds( this.cooldown );
        
        this.isAnimating = false;
    }

}
