/*
 * Toggles the GameManager's item test modifier. A click selects this button's ItemType, and a
 * second click on the same type clears it to None. Every sibling ItemTestButton is whitened first,
 * and the sender turns yellow only while a type is set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime.DebugUI
{
	public class ItemTestButton : MonoBehaviour
	{
		public ItemType Type;

		public void Start()
		{
			GetComponent<Button>().onClick.AddListener(HandleClick);
		}

		private void HandleClick()
		{
			SetItemTest(this);
		}

		public void SetItemTest(ItemTestButton sender)
		{
			// Passing true also finds siblings on inactive objects.
			var buttons = transform.parent.gameObject.GetComponentsInChildren<ItemTestButton>(true).ToList();
			foreach (var button in buttons)
			{
				button.GetComponent<Image>().color = Color.white;
			}

			var current = Singleton<GameManager>.Instance.modifierTest;
			var next = current == sender.Type ? ItemType.None : sender.Type;

			Singleton<GameManager>.Instance.modifierTest = next;
			sender.GetComponent<Image>().color = next == ItemType.None ? Color.white : Color.yellow;
		}
	}
}
