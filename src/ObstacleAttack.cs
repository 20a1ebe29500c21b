/*
 * Relays trigger contacts from an obstacle's attack collider to the player. Entering reports
 * unless the player is dead or the death type is Drown; Drown attacks report instead while they
 * stay in contact with an object carrying a DrownTag. kill hides the parent object and stops the
 * owning obstacle.
 */
using FMOD.Studio;
using UnityEngine;

public class ObstacleAttack : BaseBehavior
{
    public ObstacleType type;
    public DeathType deathType;
    public ObstacleBase obstacle;
    public Transform parent;
    public bool isActive = true;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!Singleton<Player>.Instance.isAlive)
        {
            return;
        }
        if (deathType == DeathType.Drown)
        {
            return;
        }
        Singleton<Player>.Instance.proccessTrigger(collider);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (deathType == DeathType.Drown && other.gameObject.GetComponent<DrownTag>() != null)
        {
            Singleton<Player>.Instance.proccessTrigger(collider);
        }
    }

    public void kill()
    {
        parent.gameObject.SetActiveCustom(false);
        obstacle.kill();
    }
}
