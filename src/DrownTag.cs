using UnityEngine;

/// <summary>
/// Has no members; a drowning hazard acts only on objects that carry it.
/// </summary>
public class DrownTag : MonoBehaviour
{
}
