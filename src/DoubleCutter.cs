/*
 * Runs two guillotine blades side by side as one obstacle. Each blade has its own lights,
 * collider, block, impact point, shake and isAnimating flag. All timings, the rest height and a
 * start offset come from the character's doubleGuillotine settings when the object is enabled.
 * While the player is in range, Update keeps asking the first blade to strike, and also asks the
 * second once waitTimer has counted the offset down, so the two cycles run staggered and
 * independently. Each blade's coroutine follows the same order: anticipation lights, tweened drop,
 * impact effects, hold, rise and cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoubleCutter : ObstacleBase
{
    // vars
    public Sprite[] lightSprites;

    /// <summary>
    /// Lamps ending in _1 belong to blade 1 and those ending in _2 to blade 2; all of them use
    /// lightSprites[0] at rest and lightSprites[1] during the wind-up, and null lamps are skipped.
    /// </summary>
    public SpriteRenderer light01_1;

    public SpriteRenderer light02_1;

    public SpriteRenderer light03_1;

    public SpriteRenderer light01_2;

    public SpriteRenderer light02_2;

    public SpriteRenderer light03_2;

    public Collider2D attackCollider1;

    public Collider2D attackCollider2;

    public GameObject cutter1;

    public GameObject cutter2;

    public GameObject block1;

    public GameObject block2;

    public Transform hiPosition1;

    public Transform hiPosition2;

    public ShakeTransform shakeTransform1;

    public ShakeTransform shakeTransform2;

    /// <summary>
    /// Each flag blocks new cycles on its own blade only; the other blade is unaffected.
    /// </summary>
    private bool isAnimating1;

    private bool isAnimating2;

    /// <summary>
    /// In-range seconds still to pass before blade 2 may start. It is set to the offset on enable
    /// and counted down only in frames where the player is in range.
    /// </summary>
    private float waitTimer;

    private float size;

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
            // Blade 1 is asked every in-range frame; the request is ignored while its own cycle
            // runs.
            hit01();
            
            // With an offset of 0.5, blade 2's first cycle starts about half a second of in-range
            // time after blade 1's. Once the timer reaches zero it stays there, so from then on
            // blade 2 is asked every in-range frame as well.
            if ( this.waitTimer <= 0 )
            {
                hit02();
            }
            else
            {
                this.waitTimer -= Time.deltaTime;
            }
        }
    }
    
    private void OnEnable()
    {
        this.isAnimating1 = false;
        
        this.isAnimating2 = false;
        
        this.killCoroutines();
        
        // Both blades share the values from this one doubleGuillotine entry.
        this.distanceToActivate = Singleton<Player>.Instance.character.doubleGuillotine.distanceToActivate;
            
        this.antecipation = Singleton<Player>.Instance.character.doubleGuillotine.antecipation;
            
        this.hitDuration = Singleton<Player>.Instance.character.doubleGuillotine.hitDuration;
        
        this.blockDuration = Singleton<Player>.Instance.character.doubleGuillotine.blockDuration;
        
        this.recoverDuration = Singleton<Player>.Instance.character.doubleGuillotine.recoverDuration;
        
        this.cooldown = Singleton<Player>.Instance.character.doubleGuillotine.cooldown;
        
        this.size = Singleton<Player>.Instance.character.doubleGuillotine.height;
        
        // Reloading the offset here means each re-enable staggers the blades again from the start.
        this.waitTimer = Singleton<Player>.Instance.character.doubleGuillotine.offset;
        
        if ( this.light01_1 != null ) {
            this.light01_1.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light02_1 != null ) {
            this.light02_1.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light03_1 != null ) {
            this.light03_1.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light01_2 != null ) {
            this.light01_2.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light02_2 != null ) {
            this.light02_2.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light03_2 != null ) {
            this.light03_2.sprite = this.lightSprites[ 0 ];
        }
        
        // Cancelling first keeps a drop or rise that is still in progress from moving the blades
        // after the reset below.
        LeanTween.cancel( this.cutter1.gameObject );
        LeanTween.cancel( this.cutter2.gameObject );
        
        this.block1.SetActiveCustom( false );
        this.block2.SetActiveCustom( false );
        
        this.attackCollider1.gameObject.SetActiveCustom( false );
        this.attackCollider2.gameObject.SetActiveCustom( false );
        
        // Only Y is changed, so each blade keeps its own X and Z; pos1 is reloaded from the second
        // blade before being reused.
        var pos1 = this.cutter1.transform.localPosition;
        
        pos1.y = this.size;
        
        this.cutter1.transform.localPosition = pos1;
        
        pos1 = this.cutter2.transform.localPosition;
        
        pos1.y = this.size;
        
        this.cutter2.transform.localPosition = pos1;
        this.shakeTransform1.stop();
        this.shakeTransform2.stop();
    }

    private void OnDisable()
    {
        this.killCoroutines();
        LeanTween.cancel( this.gameObject );
    }

    private void OnDestroy()
    {
        this.isAnimating1 = false;
        
        this.isAnimating2 = false;
        
        this.killCoroutines();
        LeanTween.cancel( this.cutter1.gameObject );
        LeanTween.cancel( this.cutter2.gameObject );
    }

    private void hit01()
    {
        if ( !this.isAnimating1 && !Singleton<Player>.Instance.isFridgeActive )
        {
            // The coroutines for both blades run under the same guid.
            MovementEffects.Timing.RunCoroutine( this._hit01(), this.guid );
        }
    }

    private IEnumerator<float> _hit01()
    {
        // start animation (not recomend to use again)
        this.isAnimating1 = true;
        
        // reset
        this.block1.SetActiveCustom( false );
        this.attackCollider1.gameObject.SetActiveCustom( false );
        
        // antecipation
        this.shakeTransform1.shake( 0.2f, 0.04f, this.antecipation );
        
        if ( this.light01_1 != null )
        {
            this.light01_1.sprite = this.lightSprites[ 1 ];
        }
        
        // Three equal waits light the lamps in turn, and the drop begins once the full
        // antecipation has passed.
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );
        
        if ( this.light02_1 != null )
        {
            this.light02_1.sprite = this.lightSprites[ 1 ];
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );
        
        if ( this.light03_1 != null )
        {
            this.light03_1.sprite = this.lightSprites[ 1 ];
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );

        // cut
        LeanTween.moveLocalY( this.cutter1.gameObject, -1.8f, this.hitDuration ).setEaseOutBounce();
        
        // This collider is live from the first frame of the drop and stays on through the hold and
        // the block wait.
        this.attackCollider1.gameObject.SetActiveCustom( true );
        
        if ( Singleton<AudioManager>.Instance != null )
        {
            Singleton<AudioManager>.Instance.playGuillotineHit( this.cutter1.transform.position );
        }
        
        var timer = 0f;
        // Impact is taken when the blade passes -1.4 on its way to the -1.8 target; timer counts
        // how long that took.
        while( this.cutter1.transform.localPosition.y > -1.4f )
        {
            yield return 0;
            timer += Time.deltaTime;
        }
        
        Singleton<ParticleManager>.Instance.playGuillotineImpact( this.hiPosition1.position );
        Singleton<CameraManager>.Instance.shake();
        
        if ( this.light01_1 != null )
        {
            this.light01_1.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light02_1 != null )
        {
            this.light02_1.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light03_1 != null )
        {
            this.light03_1.sprite = this.lightSprites[ 0 ];
        }
        
        this.block1.SetActiveCustom( true );
        
        // Pads the hold to at least hitDuration after the drop began, then holds for another
        // hitDuration. For example, hitDuration 0.4 and impact after 0.25 seconds give 0.15 plus
        // 0.4.
        if ( timer < this.hitDuration )
        {
            yield return MovementEffects.Timing.WaitForSeconds( this.hitDuration - timer );
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.hitDuration );
        
        // The rise tween and the block wait overlap; the block and the collider go off together
        // blockDuration after the rise begins.
        LeanTween.moveLocalY( this.cutter1.gameObject, this.size, this.recoverDuration ).setEaseOutQuint();
        
        yield return MovementEffects.Timing.WaitForSeconds( this.blockDuration );
        
        this.block1.SetActiveCustom( false );
        this.attackCollider1.gameObject.SetActiveCustom( false );
        
        // Both recoverDuration and cooldown must pass before isAnimating1 clears.
        yield return MovementEffects.Timing.WaitForSeconds( this.recoverDuration );
        
        yield return MovementEffects.Timing.WaitForSeconds( this.cooldown );
        
        this.isAnimating1 = false;
    }
    
    private void hit02()
    {
        // Same gate as hit01, but Update only reaches this after waitTimer is used up.
        if ( !this.isAnimating2 && !Singleton<Player>.Instance.isFridgeActive )
        {
            MovementEffects.Timing.RunCoroutine( this._hit02(), this.guid );
        }
    }

    private IEnumerator<float> _hit02()
    {
        // start animation (not recomend to use again)
        this.isAnimating2 = true;
        
        // reset
        this.block2.SetActiveCustom( false );
        this.attackCollider2.gameObject.SetActiveCustom( false );
        
        // antecipation
        this.shakeTransform2.shake( 0.2f, 0.04f, this.antecipation );
        
        if ( this.light01_2 != null )
        {
            this.light01_2.sprite = this.lightSprites[ 1 ];
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );
        
        if ( this.light02_2 != null )
        {
            this.light02_2.sprite = this.lightSprites[ 1 ];
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );
        
        if ( this.light03_2 != null )
        {
            this.light03_2.sprite = this.lightSprites[ 1 ];
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation / 3 );

        // cut
        LeanTween.moveLocalY( this.cutter2.gameObject, -1.8f, this.hitDuration ).setEaseOutBounce();
        
        this.attackCollider2.gameObject.SetActiveCustom( true );
        
        if ( Singleton<AudioManager>.Instance != null )
        {
            Singleton<AudioManager>.Instance.playGuillotineHit( this.cutter2.transform.position );
        }
        
        var timer = 0f;
        // The loop ends in the first frame that blade 2 is at or below -1.4, the same threshold
        // blade 1 uses.
        while( this.cutter2.transform.localPosition.y > -1.4f )
        {
            yield return 0;
            timer += Time.deltaTime;
        }
        
        Singleton<ParticleManager>.Instance.playGuillotineImpact( this.hiPosition2.position );
        Singleton<CameraManager>.Instance.shake();
        
        if ( this.light01_2 != null )
        {
            this.light01_2.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light02_2 != null )
        {
            this.light02_2.sprite = this.lightSprites[ 0 ];
        }
        
        if ( this.light03_2 != null )
        {
            this.light03_2.sprite = this.lightSprites[ 0 ];
        }
        
        // The block comes up at impact; the collider has been on since the drop began.
        this.block2.SetActiveCustom( true );
        
        if ( timer < this.hitDuration )
        {
            yield return MovementEffects.Timing.WaitForSeconds( this.hitDuration - timer );
        }
        
        yield return MovementEffects.Timing.WaitForSeconds( this.hitDuration );
        
        LeanTween.moveLocalY( this.cutter2.gameObject, this.size, this.recoverDuration ).setEaseOutQuint();
        
        yield return MovementEffects.Timing.WaitForSeconds( this.blockDuration );
        
        this.block2.SetActiveCustom( false );
        this.attackCollider2.gameObject.SetActiveCustom( false );
        
        yield return MovementEffects.Timing.WaitForSeconds( this.recoverDuration );
        
        yield return MovementEffects.Timing.WaitForSeconds( this.cooldown );
        
        // Clearing this lets Update start blade 2's next cycle, regardless of where blade 1 is in
        // its own cycle.
        this.isAnimating2 = false;
    }

}
