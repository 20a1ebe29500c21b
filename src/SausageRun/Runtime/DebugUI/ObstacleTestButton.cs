/*
 * Toggles the GameManager's obstacle test modifier. A click selects this button's ObstacleType,
 * and a second click on the same type clears it to None. Every sibling ObstacleTestButton is
 * whitened first, and the sender turns yellow only while a type is set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime.DebugUI
{
	public class ObstacleTestButton : MonoBehaviour
	{
		public ObstacleType Type;

		public void Start()
		{
			GetComponent<Button>().onClick.AddListener(HandleClick);
		}

		private void HandleClick()
		{
			SetObstacleTest(this);
		}

		public void SetObstacleTest(ObstacleTestButton sender)
		{
			// Passing true also finds siblings on inactive objects.
			var buttons = transform.parent.gameObject.GetComponentsInChildren<ObstacleTestButton>(true).ToList();
			foreach (var button in buttons)
			{
				button.GetComponent<Image>().color = Color.white;
			}

			var current = Singleton<GameManager>.Instance.obstacleTest;
			var next = current == sender.Type ? ObstacleType.None : sender.Type;

			Singleton<GameManager>.Instance.obstacleTest = next;
			sender.GetComponent<Image>().color = next == ObstacleType.None ? Color.white : Color.yellow;
		}
	}
}
