/*
 * Shows one hand of a clock face that follows a parent Calendar's current time and lets the user
 * drag that hand to change the time. When enabled, the hand subscribes to the calendar's
 * SecondUpdate event, and each tick turns the time into a target rotation. Update eases the hand
 * toward that rotation unless a drag is in progress. Dragging points the hand at the pointer,
 * converts the old and new angles to clock values, and writes a new CurrentDateTime back, carrying
 * into the next unit when the hand passes twelve. OnBeginDrag must run before OnDrag so that the
 * tracked position starts at the press point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Paroxe.SuperCalendar.Internal
{
    public class CalendarNeedle : UIBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public enum NeedleKind
        {
            Second,
            Minute,
            Hour
        }

        /// <summary>
        /// Selects both the angle formula used for display and which date field a drag rewrites.
        /// </summary>
        public NeedleKind m_NeedleType = NeedleKind.Second;

        /// <summary>
        /// Target rotation derived from the calendar time; Update eases the transform toward it.
        /// </summary>
        private Quaternion m_Quaternion = Quaternion.identity;

        /// <summary>
        /// Screen position of the pointer, rebuilt by adding each drag delta to the press position.
        /// </summary>
        private Vector2 m_LastPosition;
        private Calendar m_Calendar;

        /// <summary>
        /// Guards the SecondUpdate subscription so that enable and disable never add or remove the
        /// handler twice.
        /// </summary>
        private bool m_SecondInitialized = false;
        /// <summary>
        /// While true, Update stops easing so that it does not fight the rotation set by OnDrag.
        /// </summary>
        private bool m_IsDragging = false;

        public void OnEndDrag(PointerEventData eventData)
        {
            m_IsDragging = false;
        }

        /// <summary>
        /// Rotation is clockwise, so z is negative: 6 degrees per second or minute and 30 per hour,
        /// with the next unit's fraction added. For example, 15:30 puts the minute hand at -90 - 3
        /// = -93 degrees, and 3:30 puts the hour hand at -90 - 15 = -105.
        /// </summary>
        private void OnSecondUpdate(System.DateTime date)
        {
            if (m_NeedleType == NeedleKind.Minute)
                m_Quaternion = Quaternion.Euler(0, 0, -date.Minute * 6 - (date.Second / 60f) * 6);
            else if (m_NeedleType == NeedleKind.Second)
                m_Quaternion = Quaternion.Euler(0, 0, -date.Second * 6);
            else if (m_NeedleType == NeedleKind.Hour)
                m_Quaternion = Quaternion.Euler(0, 0, -date.Hour * 6 * 5 - (date.Minute / 60f) * 30);
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_LastPosition += eventData.delta;
            Vector3 vector;
            // If the screen point cannot be projected onto the needle's plane, the drag changes
            // nothing.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, m_LastPosition, eventData.pressEventCamera, out vector))
            {
                Vector3 target = (transform.position - vector).normalized;
                float angle = Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;
                if (angle < 0.000000f)
                    angle = 360.000000f + angle;
                angle = 360.000000f - angle;

                // The rotation before the drag step is kept so that the old and new clock values
                // can be compared.
                Quaternion bkAngle = transform.localRotation;

                transform.localRotation = Quaternion.Euler(0, 0, -angle + 90.000000f);

                {
                    {
                        {
                            if (m_NeedleType == NeedleKind.Minute)
                            {
                                // Maps z, which grows counterclockwise, to a clock value using
                                // integer division. For example, z = 270 gives 60 - 45 = 15, and z
                                // = 0 gives 60 % 60 = 0.
                                int time = ((60 - ((int)bkAngle.eulerAngles.z) / 6) % 60);
                                int time2 = ((60 - ((int)transform.localRotation.eulerAngles.z) / 6) % 60);

                                int offset = 0;

                                // Moving from the last quarter into the first (for example 58 to
                                // 2) means the hand passed twelve going forward, so the hour
                                // advances by one. The reverse move steps it back by one.
                                if (time > 45 && time < 60 && time2 < time && time2 < 15)
                                {
                                    offset = 1;
                                }
                                else if (time2 > 45 && time2 < 60 && time < time2 && time < 15)
                                {
                                    offset = -1;
                                }

                                System.DateTime dateTime = m_Calendar.CurrentDateTime;
                                // AddHours handles rollover into the next day or month, and the
                                // minute is then replaced by the dragged value.
                                m_Calendar.CurrentDateTime = new System.DateTime(dateTime.AddHours(offset).Year,
                                    dateTime.AddHours(offset).Month,
                                    dateTime.AddHours(offset).Day,
                                    dateTime.AddHours(offset).Hour,
                                    time2,
                                    dateTime.AddHours(offset).Second,
                                    dateTime.AddHours(offset).Millisecond,
                                    dateTime.AddHours(offset).Kind);
                                return;
                            }
                            if (m_NeedleType == NeedleKind.Second)
                            {
                                int time = ((60 - ((int)bkAngle.eulerAngles.z) / 6) % 60);
                                int time2 = ((60 - ((int)transform.localRotation.eulerAngles.z) / 6) % 60);

                                int offset = 0;

                                if (time > 45 && time < 60 && time2 < time && time2 < 15)
                                {
                                    offset = 1;
                                }
                                else if (time2 > 45 && time2 < 60 && time < time2 && time < 15)
                                {
                                    offset = -1;
                                }

                                System.DateTime dateTime = m_Calendar.CurrentDateTime;
                                // Same construction as the minute hand, but the carry goes into
                                // the minute and the dragged value replaces the seconds.
                                m_Calendar.CurrentDateTime = new System.DateTime(dateTime.AddMinutes(offset).Year,
                                    dateTime.AddMinutes(offset).Month,
                                    dateTime.AddMinutes(offset).Day,
                                    dateTime.AddMinutes(offset).Hour,
                                    dateTime.AddMinutes(offset).Minute,
                                    time2,
                                    dateTime.AddMinutes(offset).Millisecond,
                                    dateTime.AddMinutes(offset).Kind);
                                return;
                            }
                            if (m_NeedleType == NeedleKind.Hour)
                            {
                                int hour = m_Calendar.CurrentDateTime.Hour;
                                // Hour positions are 30 degrees apart and yield values 0 to 11.
                                int time = ((12 - ((int)bkAngle.eulerAngles.z) / 30) % 12);
                                int time2 = ((12 - ((int)transform.localRotation.eulerAngles.z) / 30) % 12);

                                // Unlike the other hands, the wrap is applied to time2 itself so
                                // that the difference crosses twelve. For example, 11 to 1 makes
                                // time2 = 13, giving an offset of 2.
                                if (time < 12 && time > 9 && time2 < time && time2 < 3)
                                {
                                    time2 += 12;
                                }
                                else if (time2 < 12 && time2 > 9 && time < time2 && time < 3)
                                {
                                    time2 -= 12;
                                }

                                if (hour != time)
                                {
                                    time += 12;
                                    time2 += 12;
                                }

                                // Hours to add to the current time. For example, dragging from 2
                                // to 4 adds 2 hours.
                                int offset = time2 - time;

                                System.DateTime dateTime = m_Calendar.CurrentDateTime;
                                m_Calendar.CurrentDateTime = new System.DateTime(dateTime.AddHours(offset).Year,
                                    dateTime.AddHours(offset).Month,
                                    dateTime.AddHours(offset).Day,
                                    dateTime.AddHours(offset).Hour,
                                    dateTime.AddHours(offset).Minute,
                                    dateTime.AddHours(offset).Second,
                                    dateTime.AddHours(offset).Millisecond,
                                    dateTime.AddHours(offset).Kind);
                            }
                        }
                    }
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Seeds the accumulated position so that OnDrag deltas start from where the press
            // began.
            m_LastPosition = eventData.pressPosition;
            m_IsDragging = true;
        }

        private void Update()
        {
            if (m_IsDragging)
                return;

            // Moves a fraction of 5 times deltaTime toward the target each frame, so the hand
            // glides instead of jumping each second.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, m_Quaternion, Time.deltaTime * 5f);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (m_SecondInitialized)
            {
                m_Calendar.SecondUpdate -= OnSecondUpdate;
                m_SecondInitialized = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The parent Calendar is looked up only on the first enable and reused afterwards.
            if (m_Calendar == null)
            {
                m_Calendar = GetComponentInParent<Calendar>();
            }

            if (!m_SecondInitialized)
            {
                m_Calendar.SecondUpdate += OnSecondUpdate;
                m_SecondInitialized = true;
                // Sets the target immediately so that the hand reflects the current time before
                // the first tick arrives.
                OnSecondUpdate(m_Calendar.CurrentDateTime);
            }
        }
    }
}
