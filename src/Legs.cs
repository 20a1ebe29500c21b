using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a legs model; BootParts are shown only for sausages that start with boots.
/// </summary>
public class Legs : MonoBehaviour
{
	public List<GameObject> BootParts;
}
