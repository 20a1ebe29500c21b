// Stand-in for Unity UI (uGUI: UnityEngine.UI, UnityEngine.EventSystems): graphics keep their values; buttons hold listeners.
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public int fontSize { get; set; } = 14;
        public virtual string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool value;
        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        /// <summary>
        /// Only stores the value; setting normalizedPosition on Unity's ScrollRect also moves the
        /// content to that scroll position.
        /// </summary>
        public Vector2 normalizedPosition { get; set; }
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }
}

namespace UnityEngine.UI.Extensions
{
    // Stand-in for Unity UI Extensions' outline effect and VR input module.
    public class NicerOutline : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    public class VRInputModule : MonoBehaviour
    {
        public static Vector3 cursorPosition;
        public static GameObject pointerOver;

        public static void PointerEnter(GameObject obj) { pointerOver = obj; }
        public static void PointerExit(GameObject obj) { if (pointerOver == obj) pointerOver = null; }

        public static void PointerSubmit(GameObject obj)
        {
            obj.GetComponent<EventSystems.IPointerClickHandler>()?.OnPointerClick(new EventSystems.PointerEventData());
        }
    }
}
