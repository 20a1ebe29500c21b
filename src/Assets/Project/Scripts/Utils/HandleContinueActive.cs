/*
 * Yields 0 per step while the continue UI object stays active in the hierarchy, and ends once it
 * is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Project.Scripts.Utils
{
    public static class HandleContinueActive
    {
        public static IEnumerator<float> Perform(GameplayUI controller)
        {
            var continue_entity = controller.ui.continueUI.gameObject;
            while (continue_entity.activeInHierarchy)
            {
                yield return 0.0f;
            }
        }
    }
}
