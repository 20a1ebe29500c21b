/*
 * Empty ScriptableObject type with no fields or methods.
 */
using UnityEngine;

namespace SausageRun.Data
{
	public class InAppData : ScriptableObject
	{
	
	}
}
