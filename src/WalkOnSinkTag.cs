/*
 * Empty MonoBehaviour; only its presence on a GameObject carries meaning.
 */
using UnityEngine;

public class WalkOnSinkTag : MonoBehaviour
{
}
