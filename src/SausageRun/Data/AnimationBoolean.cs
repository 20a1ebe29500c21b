/*
 * Component exposing a single public bool, Value, for other scripts.
 */
using UnityEngine;

namespace SausageRun.Data
{
	public class AnimationBoolean : MonoBehaviour
	{
		public bool Value;
	}
}
