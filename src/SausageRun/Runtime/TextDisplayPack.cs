/*
 * Groups the language variants of a text under one object. Writes go to the Text of the first
 * active TextDisplay found, while SetColor recolors every variant.
 */
using System.Linq;
using SausageRun.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime
{
    public class TextDisplayPack : MonoBehaviour
    {
        public void Set(string text)
        {
            this.GetCurrent().text = text;
        }

        public Text GetCurrent()
        {
            // Without includeInactive, inactive children are skipped, so this picks the active
            // language variant; if none is active, reading Text throws.
            return GetComponentInChildren<TextDisplay>().Text;
        }
    }

    public static class TextDisplayPackExtensions
    {
        public static void SetText(this TextDisplayPack display, string text)
        {
            if (display != null)
            {
                display.Set(text);
            }
        }

        /// <summary>
        /// A missing pack is ignored, and the string comes from GameText.GetCurrent.
        /// </summary>
        public static void Set(this TextDisplayPack display, GameText text)
        {
            if (display != null)
            {
                display.Set(text.GetCurrent());
            }
        }

        public static void SetColor(this TextDisplayPack display, Color value)
        {
            // Inactive children are included, so hidden language variants get the color too.
            foreach (var item in display.GetComponentsInChildren<TextDisplay>(true).ToList())
            {
                item.Text.color = value;
            }
        }
    }
}
