/*
 * Tags a UI Text with the LanguageType it belongs to.
 */
using SausageRun.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime
{
    public class TextDisplay : MonoBehaviour
    {
        public LanguageType Language;

        public Text Text;
    }
}
