/*
 * Sets the active flag, through SetActiveCustom, on the GameObject of every component in a list or
 * array. It returns the same collection, and value defaults to true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SausageRun.Utilities
{
    public static class ActivateComponentList
    {
        public static List<T> Perform<T>(List<T> list, Boolean value = true) where T : MonoBehaviour
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].gameObject.SetActiveCustom(value);
            }

            return list;
        }

        public static T[] Perform<T>(T[] list, Boolean value = true) where T : MonoBehaviour
        {
            for (int i = 0; i < list.Length; i++)
            {
                list[i].gameObject.SetActiveCustom(value);
            }

            return list;
        }
    }
}
