/*
 * Slides a UI element between two anchored positions using a LeanTween ease-out-back tween, and
 * exposes Moving so callers can wait for the move to finish. Show and Hide each kill the previous
 * wait coroutine before starting a new one, so only the latest move clears Moving.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace SausageRun.ShopComponents
{
    public class ShopElement : MonoBehaviour
    {
        public Vector2 ShowPosition;
        public Vector2 HidePosition;
        public float MoveTime = 0.3f;

        public bool Moving { get; private set; }
        public CoroutineHandle Process { get; private set; }
        /// <summary>
        /// The RectTransform is looked up with GetComponent on each access rather than cached.
        /// </summary>
        public RectTransform Rect { get { return GetComponent<RectTransform>(); } }

        public void Show()
        {
            if (Moving)
                Timing.KillCoroutines(Process);
            Moving = true;
            Process = Timing.RunCoroutine(PerformMove(ShowPosition));
        }

        public void Hide()
        {
            if (Moving)
                Timing.KillCoroutines(Process);
            Moving = true;
            Process = Timing.RunCoroutine(PerformMove(HidePosition));
        }

        private IEnumerator<float> PerformMove(Vector2 target)
        {
            LeanTween.move(Rect, target, MoveTime).setEaseOutBack();
            // Moving clears after about two thirds of MoveTime, e.g. 0.3 × 0.667 ≈ 0.2 s, so
            // anyone waiting resumes while the back-ease overshoot is still settling.
            yield return Timing.WaitForSeconds(MoveTime * 0.667f);
            Moving = false;
        }
    }

}
