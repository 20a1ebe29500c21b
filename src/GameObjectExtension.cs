/*
 * Extension helpers that toggle GameObjects and particle emission only when the state differs,
 * plus a quaternion validity test.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectExtension
{
    /// <summary>
    /// A null list is ignored, and null entries are skipped by the single-object overload.
    /// </summary>
    public static void SetActiveCustom(this List<GameObject> list, bool value)
    {
        if (list == null)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActiveCustom(value);
        }
    }
    /// <summary>
    /// Returns before SetActive when the object is null or already in the requested state.
    /// </summary>
    public static void SetLoggedActive(this GameObject entity, bool value)
    {
        if (entity == null) return;
        if (entity.activeSelf == value) return;

        entity.SetActive(value);
    }
    public static void SetActiveCustom(this GameObject obj, bool value)
    {
        if (obj != null)
        {
            if (value != obj.activeSelf)
            {
                obj.SetActive(value);
            }
        }
    }
    /// <summary>
    /// Check quaternion is valid or not
    /// </summary>
    public static bool IsValid(this Quaternion quaternion)
    {
        // Summing the components gives NaN if any one of them is NaN, so a single check covers all
        // four. An all-zero quaternion is also treated as invalid.
        bool has_any_NaNs = float.IsNaN(quaternion.x + quaternion.y + quaternion.z + quaternion.w);
        bool is_zero = (quaternion.x == 0) && (quaternion.y == 0) && (quaternion.z == 0) && (quaternion.w == 0);

        bool has_NaNs = has_any_NaNs || is_zero;

        return !has_NaNs;
    }
}

public static class ParticleExtension
{
    /// <summary>
    /// Compares against the root system's emission only. When it differs, the method sets the root
    /// and every ParticleSystem from GetComponentsInChildren, a list that includes the root itself.
    /// </summary>
    public static void setEmissionState(this ParticleSystem p, bool state)
    {
        if (state != p.emission.enabled)
        {
            var emission_module = p.emission; emission_module.enabled = state;
            var child_particles_system = p.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem item in child_particles_system)
            {
                emission_module = item.emission;
                emission_module.enabled = state;
            }
        }
    }
    public static bool getEmissionState(this ParticleSystem p)
    {
        return p.emission.enabled;
    }
}
