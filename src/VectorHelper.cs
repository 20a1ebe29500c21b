/*
 * Builds vectors with every component set to one value, so createVector3(2) gives (2, 2, 2).
 */
using UnityEngine;

/// <summary>
/// Vector helper.
/// </summary>
public static class VectorHelper 
{
	public static Vector3 createVector3(float value) 
	{
		return new Vector3(value, value, value);
	}

	public static Vector2 createVector2(float value) 
	{
		return new Vector2(value, value);
	}
}
