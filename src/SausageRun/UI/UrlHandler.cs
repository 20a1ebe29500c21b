/*
 * Passes a given URL to Application.OpenURL from a component.
 */
using UnityEngine;

namespace SausageRun.UI
{
    public class UrlHandler : MonoBehaviour
    {
        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }
    }
}
