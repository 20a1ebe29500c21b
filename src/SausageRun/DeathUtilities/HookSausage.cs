/*
 * Pins the dying player to an obstacle. Both routines stop the player's LeanTween tweens, reset
 * the scale to 1 and reparent part of the body under the attack's transform. They then turn off
 * ragdoll and physics and make the rigidbody kinematic, so the body follows the obstacle instead
 * of simulating. HookAndStretch moves only cutTransform, while StickOnHook moves the whole model;
 * Perform uses StickOnHook.
 */
using UnityEngine;

namespace SausageRun.DeathUtilities
{
    public static class HookSausage
    {
        public static void Perform(Player player, ObstacleAttack attack)
        {
            StickOnHook(player, attack);
        }

        public static void HookAndStretch(Player player, ObstacleAttack attack)
        {
            LeanTween.cancel(player.gameObject);
            player.setPlayerScale(1f);

            player.CurrentBody.cutTransform.parent = attack.transform;

            player.CurrentBody.setRagdoll(false);
            player.CurrentBody.removePhysics();
            player.CurrentBody.updateBody();


            player.rigidbody.isKinematic = true;
        }

        public static void StickOnHook(Player player, ObstacleAttack attack)
        {
            LeanTween.cancel(player.gameObject);
            player.setPlayerScale(1f);

            player.model.transform.parent = attack.transform;

            player.CurrentBody.setRagdoll(false);
            player.CurrentBody.removePhysics();
            player.CurrentBody.updateBody();


            player.rigidbody.isKinematic = true;
            // StickOnHook also passes a speed of 1 to setFloat for the arms and legs.
            player.setFloat(player.CurrentBody.currentArms, StringHelper.speed, 1f);
            player.setFloat(player.CurrentBody.currentLegs, StringHelper.speed, 1f);
        }
    }
}
