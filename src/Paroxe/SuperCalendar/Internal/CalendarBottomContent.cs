/*
 * Animates the calendar's bottom content panel in and out by scaling it and fading its
 * CanvasGroup. Show and Hide set the starting scale, alpha and input flags, and set a shared timer
 * to minus the delay. Update then advances that timer each frame and eases scale and alpha toward
 * their end values. Once the timer reaches 1, Update clears both transition flags. The withTop
 * argument picks which scale the panel grows from or shrinks to, and when false it moves the panel
 * to the last sibling so it draws above its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Paroxe.SuperCalendar.Internal
{
    public class CalendarBottomContent : UIBehaviour
    {
        /// <summary>
        /// Scale that a non-top entry starts from and a non-top exit ends at.
        /// </summary>
        private Vector3 SMOOTH_END_ENTER_SCALE = Vector3.one * 2.0f;
        /// <summary>
        /// Scale that a top entry starts from and a top exit ends at.
        /// </summary>
        private Vector3 SMOOTH_END_EXIT_SCALE = Vector3.one * 0.75f;
        /// <summary>
        /// Transition length in seconds. Update divides deltaTime by it, so at 0.5 the timer goes
        /// from 0 to 1 in half a second.
        /// </summary>
        private float SMOOTH_END_RATIO = 0.5f;

        public float m_TopPadding = 23f;

        private CanvasGroup m_ViewCanvasGroup;

        /// <summary>
        /// Transition progress. Negative values count down the delay, and easing clamps them to 0,
        /// so nothing moves until the timer passes 0.
        /// </summary>
        private float m_SmoothT;

        private bool m_IsShowTransition;
        private bool m_IsHideTransition;

        private bool m_ExitWithTop;
        private bool m_EnterWithTop;

        private Calendar m_ParentCalendar;

        public CalendarLayoutGroup m_CalendarLayoutGroup;

        public CalendarLayoutGroup GetContentLayoutGroup()
        {
            return m_CalendarLayoutGroup;
        }

        protected override void OnEnable()
        {
            if (m_ViewCanvasGroup == null)
            {
                m_ViewCanvasGroup = GetComponent<CanvasGroup>();
            }
            if (m_ParentCalendar == null)
            {
                m_ParentCalendar = GetComponentInParent<Calendar>();
            }
        }

        public void Show(bool withTop, float delay)
        {
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
            if (!withTop)
            {
                gameObject.transform.SetAsLastSibling();
            }
            // With delay 0.25 the timer starts at -0.25 and, at a 0.5 ratio, holds the start state
            // for 0.125 s.
            m_SmoothT = -delay;

            m_IsShowTransition = true;
            m_IsHideTransition = false;

            // With top the panel grows from 0.75 to 1; otherwise it shrinks from 2 to 1.
            transform.localScale = withTop ? SMOOTH_END_EXIT_SCALE : SMOOTH_END_ENTER_SCALE;

            m_ViewCanvasGroup.alpha = 0;
            m_ViewCanvasGroup.interactable = true;
            m_ViewCanvasGroup.blocksRaycasts = true;

            m_EnterWithTop = withTop;
        }

        public void Hide(bool withTop, float delay)
        {
            if (!withTop)
            {
                gameObject.transform.SetAsLastSibling();
            }
            m_SmoothT = -delay;

            m_IsHideTransition = true;
            m_IsShowTransition = false;
            transform.localScale = Vector3.one;

            m_ViewCanvasGroup.alpha = 1;
            // Input is cut at the start of the hide so the fading panel takes no clicks.
            m_ViewCanvasGroup.interactable = false;
            m_ViewCanvasGroup.blocksRaycasts = false;

            m_ExitWithTop = withTop;
        }

        /// <summary>
        /// Sets the visible end state directly without touching scale or the timer. It fetches the
        /// CanvasGroup itself so it works before OnEnable has run.
        /// </summary>
        public void ShowImmediate()
        {
            if (m_ViewCanvasGroup == null)
            {
                m_ViewCanvasGroup = GetComponent<CanvasGroup>();
            }

            m_ViewCanvasGroup.alpha = 1;
            m_ViewCanvasGroup.interactable = true;
            m_ViewCanvasGroup.blocksRaycasts = true;
        }

        public void HideImmediate()
        {
            if (m_ViewCanvasGroup == null)
            {
                m_ViewCanvasGroup = GetComponent<CanvasGroup>();
            }

            m_ViewCanvasGroup.alpha = 0;
            m_ViewCanvasGroup.interactable = false;
            m_ViewCanvasGroup.blocksRaycasts = false;
        }

        private void Update()
        {
            if (!m_IsShowTransition && !m_IsHideTransition)
            {
                return;
            }

            if (m_ParentCalendar == null)
            {
                m_ParentCalendar = GetComponentInParent<Calendar>();
            }

            // Without animated transitions the timer jumps to 1, so the end state applies in this
            // frame and any delay is skipped.
            if (m_ParentCalendar.AnimatedTransitions)
            {
                m_SmoothT += Time.deltaTime / SMOOTH_END_RATIO;
                if (m_SmoothT >= 1.0f)
                {
                    m_SmoothT = 1.0f;
                }
            }
            else
            {
                m_SmoothT = 1.0f;
            }

            float t = Mathf.Clamp01(m_SmoothT);
            float alphaT = EaseOutCubic(t, 0.0f, 1.0f, 1.0f);
            float scaleT = EaseOutCubic(t, 0.0f, 1.0f, 1.0f);

            if (m_IsShowTransition)
            {
                transform.localScale = Vector3.Lerp(m_EnterWithTop ? SMOOTH_END_EXIT_SCALE : SMOOTH_END_ENTER_SCALE, Vector3.one, scaleT);
            }
            else
            {
                transform.localScale = Vector3.Lerp(Vector3.one, m_ExitWithTop ? SMOOTH_END_EXIT_SCALE : SMOOTH_END_ENTER_SCALE, scaleT);
            }

            m_ViewCanvasGroup.alpha = m_IsShowTransition ? alphaT : 1.0f - alphaT;

            // The GameObject stays active after a hide; only zero alpha and disabled raycasts keep
            // it out of view and input.
            if (m_SmoothT >= 1.0f)
            {
                m_IsShowTransition = false;
                m_IsHideTransition = false;
            }
        }

        /// <summary>
        /// Cubic ease-out. For time 0.5 with duration 1, time becomes -0.5, its cube is -0.125, and
        /// the result is 0.875, so most of the motion happens early.
        /// </summary>
        private float EaseOutCubic(float time, float start, float change, float duration)
        {
            time = time / duration - 1.0f;
            return change * (time * time * time + 1.0f) + start;
        }
    }
}
