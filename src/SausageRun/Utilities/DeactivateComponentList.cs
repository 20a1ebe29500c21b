/*
 * Deactivates every component's GameObject by calling ActivateComponentList with false; the array
 * overload is also an extension method.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SausageRun.Utilities
{
    public static class DeactivateComponentList
    {
        public static List<T> Perform<T>(List<T> list) where T : MonoBehaviour
        {
            return ActivateComponentList.Perform(list, false);
        }

        public static T[] Perform<T>(this T[] list) where T : MonoBehaviour
        {
            return ActivateComponentList.Perform(list, false);
        }
    }
}
