using SausageRun.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

namespace SausageRun.Utilities
{
    /** Scrolls the ScrollView so the 'target' element touches the left edge relatively to the 'content' element.
        The target element should be a child of the 'content' element.
    **/
    public static class SnapScroller
    {
        public static void Perform(ScrollRect scroll, RectTransform content, RectTransform target)
        {
            // Runs as an MEC coroutine so the canvas is rebuilt and a frame passes before
            // positions are read.
            Timing.RunCoroutine(Step(scroll, content, target));
        }

        static IEnumerator<float> Step(ScrollRect scroll, RectTransform content, RectTransform target)
        {
            Debug.LogFormat("Snap To::{0}", target.name);

            Canvas.ForceUpdateCanvases();
            yield return 0f;

            Vector2 content_position = scroll.transform.InverseTransformPoint(content.position);
            Vector2 target_position = scroll.transform.InverseTransformPoint(target.position);
            // This is the offset from the target to the content origin in the scroll's local
            // space. The y value is kept so the content only moves horizontally.
            var final_position = content_position - target_position;
            final_position.y = content.anchoredPosition.y;
            // Workaround for the fact that RightUnlock3 is not in the right position in the ScrollView
            // It reaches 5400 and the view is 5838 large. this means it cannot always be on the left of the view (as it is longer than the view)
            // So we offset it manually
            float x = final_position.x;
            // For example, x = -5400 takes the 460 offset and ends at -4940, while x = -1000 takes
            // 160 and ends at -840.
            float offset = final_position.x > -5300 ? 160f : 460f;
            final_position.x = x + offset;
            content.anchoredPosition = final_position;
        }
    }
}
