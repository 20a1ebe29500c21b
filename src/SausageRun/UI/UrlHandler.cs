using UnityEngine;

namespace SausageRun.UI
{
    public class UrlHandler : MonoBehaviour
    {
        /// <summary>
        /// Every "https" in the url becomes "http" before it opens.
        /// </summary>
        public void OpenURL(string url)
        {
            url = url.Replace("https", "http");
            Application.OpenURL(url);
        }
    }
}
