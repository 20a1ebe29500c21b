/*
 * Runs three flame burners as one obstacle, fired in a staggered order while the player is within
 * distanceToActivate. Update starts burner 1 whenever it is idle, and starts burners 2 and 3 once
 * their own countdowns have run down in in-range frames; those countdowns are set on enable to the
 * character's tripleBurner offset and twice that offset. Each burner's coroutine lights its sprite
 * and waits out the anticipation. It then turns on its fire object, particles and FMOD loop for
 * activeDuration, switches them off, and waits out the cooldown before it can fire again. The
 * three audio loops are created on enable if absent, stopped on disable and released on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class TripleBurner : ObstacleBase
{
    // vars
    public GameObject fire1;

    public GameObject fire2;

    public GameObject fire3;

    public Sprite[] lightSprites;

    public SpriteRenderer sprite1;

    public SpriteRenderer sprite2;

    public SpriteRenderer sprite3;

    public ParticleSystem fireParticles1;

    public ParticleSystem fireParticles2;

    public ParticleSystem fireParticles3;

    /// <summary>
    /// One flag per burner; each stays set for the whole cycle, cooldown included, and stops only
    /// that burner from restarting.
    /// </summary>
    private bool isAnimating1;

    private bool isAnimating2;

    private bool isAnimating3;

    private float antecipation;

    private float activeDuration;

    private float cooldown;

    /// <summary>
    /// In-range seconds left before burner 2 may first fire; once it reaches zero it stays there
    /// until the next enable.
    /// </summary>
    private float waitTimer;

    /// <summary>
    /// The same countdown for burner 3, starting at twice the offset.
    /// </summary>
    private float waitTimer2;

    /// <summary>
    /// Loop 1 is positioned at the obstacle's own transform, and loops 2 and 3 at sprite2 and
    /// sprite3.
    /// </summary>
    private FMOD.Studio.EventInstance audioLoop1;

    private FMOD.Studio.EventInstance audioLoop2;

    private FMOD.Studio.EventInstance audioLoop3;


    // code

    private void Update()
    {
        // check if is near
        if ( Vector3.Distance( this.transform.position, Singleton<Player>.Instance.transform.position ) < this.distanceToActivate )
        {
            // update audio
            if ( this.audioLoop1 != null ) {
                // While the player is in range, all three loop positions are refreshed every frame
                // so the 3D sound tracks those transforms.
                this.audioLoop1.set3DAttributes( FMODUnity.RuntimeUtils.To3DAttributes( this.transform.position ) );
            }
            if ( this.audioLoop2 != null ) {
                this.audioLoop2.set3DAttributes( FMODUnity.RuntimeUtils.To3DAttributes( this.sprite2.transform.position ) );
            }
            if ( this.audioLoop3 != null ) {
                this.audioLoop3.set3DAttributes( FMODUnity.RuntimeUtils.To3DAttributes( this.sprite3.transform.position ) );
            }
            
            // play first burner
            hit01();
            
            // wait to play the second burner
            if ( this.waitTimer <= 0 )
            {
                // With an offset of 0.4, burner 2 first fires after 0.4 in-range seconds and
                // burner 3 after 0.8; time spent out of range does not count.
                hit02();
            }
            else
            {
                this.waitTimer -= Time.deltaTime;
            }
            
            // wait to play the third burner
            if ( this.waitTimer2 <= 0 )
            {
                hit03();
            }
            else
            {
                this.waitTimer2 -= Time.deltaTime;
            }
        }
    }

    private void OnEnable()
    {
        // clean flames
        ParticleExtension.setEmissionState( this.fireParticles1, false );
        // Clearing the flags lets each burner start a fresh cycle as soon as the player is in
        // range again.
        this.isAnimating1 = false;
        
        ParticleExtension.setEmissionState( this.fireParticles2, false );
        this.isAnimating2 = false;
        
        ParticleExtension.setEmissionState( this.fireParticles3, false );
        this.isAnimating3 = false;
        
        // clean coroutines dictionary
        this.killCoroutines();
        
        // disable objects
        this.fire1.SetActiveCustom( false );
        this.fire2.SetActiveCustom( false );
        this.fire3.SetActiveCustom( false );
        
        // update stats according to character
        this.distanceToActivate = Singleton<Player>.Instance.character.tripleBurner.distanceToActivate;
        
        this.antecipation = Singleton<Player>.Instance.character.tripleBurner.antecipation;
        
        this.activeDuration = Singleton<Player>.Instance.character.tripleBurner.activeDuration;
        
        this.cooldown = Singleton<Player>.Instance.character.tripleBurner.cooldown;
        
        this.waitTimer = Singleton<Player>.Instance.character.tripleBurner.offset;
        
        // Burner 3's delay is double the offset, so the three first firings are evenly spaced.
        this.waitTimer2 = this.waitTimer * 2;
        
        this.sprite1.sprite = this.lightSprites[ 0 ];
        this.sprite2.sprite = this.lightSprites[ 0 ];
        this.sprite3.sprite = this.lightSprites[ 0 ];
        
        // A loop is created only if none exists yet, so instances are kept across disable and
        // enable; only the TripleBurner type creates them, and without an AudioManager the loop
        // stays unset.
        if ( this.audioLoop1 == null )
        {
            switch( this.type )
            {
                case ObstacleType.TripleBurner:
                    if ( Singleton<AudioManager>.Instance != null ) {
                        this.audioLoop1 = Singleton<AudioManager>.Instance.createBurnerLoop( this.transform );
                    }
                break;
            }
        }
        
        if ( this.audioLoop2 == null )
        {
            switch( this.type )
            {
                case ObstacleType.TripleBurner:
                    if ( Singleton<AudioManager>.Instance != null ) {
                        this.audioLoop2 = Singleton<AudioManager>.Instance.createBurnerLoop( this.sprite2.transform );
                    }
                break;
            }
        }
        
        if ( this.audioLoop3 == null )
        {
            switch( this.type )
            {
                case ObstacleType.TripleBurner:
                    if ( Singleton<AudioManager>.Instance != null ) {
                        this.audioLoop3 = Singleton<AudioManager>.Instance.createBurnerLoop( this.sprite3.transform );
                    }
                break;
            }
        }
    }
    
    private void OnDisable()
    {
        // clean flames
        ParticleExtension.setEmissionState( this.fireParticles1, false );
        
        ParticleExtension.setEmissionState( this.fireParticles2, false );
        
        ParticleExtension.setEmissionState( this.fireParticles3, false );
        
        this.isAnimating1 = false;
        
        this.isAnimating2 = false;
        
        this.isAnimating3 = false;
        
        // clean coroutines dictionary
        this.killCoroutines();
        
        // stop audio
        if ( this.audioLoop1 != null ) {
            // Disabling stops the loops at once but keeps the instances for reuse on the next
            // enable.
            this.audioLoop1.stop( FMOD.Studio.STOP_MODE.IMMEDIATE );
        }
        if ( this.audioLoop2 != null ) {
            this.audioLoop2.stop( FMOD.Studio.STOP_MODE.IMMEDIATE );
        }
        if ( this.audioLoop3 != null ) {
            this.audioLoop3.stop( FMOD.Studio.STOP_MODE.IMMEDIATE );
        }
    }

    private void OnDestroy()
    {
        // clean flames
        ParticleExtension.setEmissionState( this.fireParticles1, false );
        
        ParticleExtension.setEmissionState( this.fireParticles2, false );
        
        ParticleExtension.setEmissionState( this.fireParticles3, false );
        
        this.isAnimating1 = false;
        
        this.isAnimating2 = false;
        
        this.isAnimating3 = false;
        
        // clean coroutines dictionary
        this.killCoroutines();

        // release audio
        if ( this.audioLoop1 != null ) {
            // Destroy releases the FMOD instances that OnEnable created.
            this.audioLoop1.release();
        }
        if ( this.audioLoop2 != null ) {
            this.audioLoop2.release();
        }
        if ( this.audioLoop3 != null ) {
            this.audioLoop3.release();
        }
    }
    
    private void hit01()
    {
        if ( !this.isAnimating1 && !Singleton<Player>.Instance.isFridgeActive )
        {
            // Each burner's coroutine runs under the obstacle's guid.
            MovementEffects.Timing.RunCoroutine( _hit01(), this.guid );
        }
    }
    
    private IEnumerator<float> _hit01()
    {
        // start animation (not recomend to use again)
        this.isAnimating1 = true;
        
        // avoid enter in loop
        this.fire1.SetActiveCustom( false );
        
        // antecipation
        this.sprite1.sprite = this.lightSprites[ 1 ];
        // The lit sprite warns the player for the whole antecipation before flames appear.
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation );
        
        // start flames
        this.fire1.SetActiveCustom( true );
        ParticleExtension.setEmissionState( this.fireParticles1, true );
        
        // sfx
        if ( this.audioLoop1 != null ) {
            // The loop is placed at the burner just before it starts, then plays for the
            // activeDuration the flames burn.
            this.audioLoop1.set3DAttributes( FMODUnity.RuntimeUtils.To3DAttributes( this.transform.position ) );
            this.audioLoop1.start();
        }
        
        // wait to recover
        yield return MovementEffects.Timing.WaitForSeconds( this.activeDuration );
        
        // close burner
        if ( this.audioLoop1 != null ) {
            // Sound, fire object, particles and lit sprite all shut off together at the end of
            // activeDuration.
            this.audioLoop1.stop( FMOD.Studio.STOP_MODE.IMMEDIATE );
        }
        this.fire1.SetActiveCustom( false );
        ParticleExtension.setEmissionState( this.fireParticles1, false );
        // A full cycle takes antecipation + activeDuration + cooldown, so with 0.5, 1 and 2
        // seconds a burner fires at most once every 3.5 seconds.
        this.sprite1.sprite = this.lightSprites[ 0 ];

        // wait to end cooldown
        yield return MovementEffects.Timing.WaitForSeconds( this.cooldown );
        
        // end
        this.isAnimating1 = false;
    }
    
    private void hit02()
    {
        if ( !this.isAnimating2 && !Singleton<Player>.Instance.isFridgeActive )
        {
            // Runs the same cycle as burner 1, with burner 2's fire, particles, sprite and loop.
            MovementEffects.Timing.RunCoroutine( _hit02(), this.guid );
        }
    }
    
    private IEnumerator<float> _hit02()
    {
        // start animation (not recomend to use again)
        this.isAnimating2 = true;
        
        // avoid enter in loop
        this.fire2.SetActiveCustom( false );
        
        // antecipation
        this.sprite2.sprite = this.lightSprites[ 1 ];
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation );
        
        // start flames
        this.fire2.SetActiveCustom( true );
        ParticleExtension.setEmissionState( this.fireParticles2, true );

        // sfx
        if ( this.audioLoop2 != null ) {
            this.audioLoop2.set3DAttributes( FMODUnity.RuntimeUtils.To3DAttributes( this.sprite2.transform.position ) );
            this.audioLoop2.start();
        }
        
        // wait to recover
        yield return MovementEffects.Timing.WaitForSeconds( this.activeDuration );
        
        // close burner
        if ( this.audioLoop2 != null ) {
            this.audioLoop2.stop( FMOD.Studio.STOP_MODE.IMMEDIATE );
        }
        this.fire2.SetActiveCustom( false );
        ParticleExtension.setEmissionState( this.fireParticles2, false );
        this.sprite2.sprite = this.lightSprites[ 0 ];
        
        // wait to end cooldown
        yield return MovementEffects.Timing.WaitForSeconds( this.cooldown );
        
        // end
        this.isAnimating2 = false;
    }
    
    private void hit03()
    {
        if ( !this.isAnimating3 && !Singleton<Player>.Instance.isFridgeActive )
        {
            // Runs the same cycle for burner 3, which Update reaches only after waitTimer2 has run
            // out.
            MovementEffects.Timing.RunCoroutine( _hit03(), this.guid );
        }
    }
    
    private IEnumerator<float> _hit03()
    {
        // start animation (not recomend to use again)
        this.isAnimating3 = true;
        
        // avoid enter in loop
        this.fire3.SetActiveCustom( false );
        
        // antecipation
        this.sprite3.sprite = this.lightSprites[ 1 ];
        yield return MovementEffects.Timing.WaitForSeconds( this.antecipation );
        
        // start flames
        this.fire3.SetActiveCustom( true );
        ParticleExtension.setEmissionState( this.fireParticles3, true );
        
        // sfx
        if ( this.audioLoop3 != null ) {
            this.audioLoop3.set3DAttributes( FMODUnity.RuntimeUtils.To3DAttributes( this.sprite3.transform.position ) );
            this.audioLoop3.start();
        }
        
        // wait to recover
        yield return MovementEffects.Timing.WaitForSeconds( this.activeDuration );
        
        // close burner
        if ( this.audioLoop3 != null ) {
            this.audioLoop3.stop( FMOD.Studio.STOP_MODE.IMMEDIATE );
        }
        this.fire3.SetActiveCustom( false );
        ParticleExtension.setEmissionState( this.fireParticles3, false );
        this.sprite3.sprite = this.lightSprites[ 0 ];
        
        // wait to end cooldown
        yield return MovementEffects.Timing.WaitForSeconds( this.cooldown );
        
        // end
        this.isAnimating3 = false;
    }
}
