/*
 * Moves a cursor object with the mouse and forwards pointer events to VRInputModule. Update places
 * the cursor and publishes its position each frame, while the trigger callbacks record which
 * collider it overlaps, so a left click can submit that object.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{

		public float xSens;
		public float ySens;

	    private Collider currentCollider;

	    void Update()
	    {
	        Vector3 temp;
			temp.x = Input.mousePosition.x * xSens;
			// For example, mouse y 200 with ySens 0.01 gives 200 * 0.01 - 1 = 1.
			temp.y = Input.mousePosition.y * ySens - 1;
			temp.z = transform.position.z;

			transform.position = temp;

			VRInputModule.cursorPosition = transform.position;

			if (Input.GetMouseButtonDown (0) && currentCollider) {
				VRInputModule.PointerSubmit (currentCollider.gameObject);
			}
	    }

	    private void OnTriggerEnter(Collider other)
	    {
			VRInputModule.PointerEnter (other.gameObject);
	        currentCollider = other;
	    }

	    private void OnTriggerExit(Collider other)
	    {
			VRInputModule.PointerExit (other.gameObject);
	        currentCollider = null;
	    }
	}
}
