/*
 * Shows queued notifications one after another: Update activates the current entry and, once its
 * animator reaches the Wait state, opens it and pauses itself. The DestroyAfterTimer coroutine
 * then waits, destroys that notification, advances the shared index i and resumes Update. Updating
 * starts only when something else sets enableUpdating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Michsky.MUIP
{
    [AddComponentMenu("Modern UI Pack/Notification/Notification Stacking")]
    public class NotificationStacking : MonoBehaviour
    {
        /// <summary>
        /// Cleared while a notification is on screen, so Update does not open it again every frame.
        /// </summary>
        [HideInInspector] public bool enableUpdating = false;
        public List<NotificationManager> notifications = new List<NotificationManager>();
        private int i = 0;

        [Header("Settings")]
        public float delay = 1;


        void Update()
        {
            if (enableUpdating == true)
            {
                try
                {
                    notifications[i].gameObject.SetActive(true);
                    if (notifications[i].notificationAnimator.GetCurrentAnimatorStateInfo(0).IsName("Wait"))
                    {
                        notifications[i].OpenNotification();
                        StartCoroutine("DestroyAfterTimer");
                        enableUpdating = false;
                    }

                    if (i >= notifications.Count)
                    {
                        enableUpdating = false;
                        i = 0;
                    }
                }

                catch
                {
                    // Indexing past the end, e.g. i equal to Count, throws and lands here, so the
                    // queue is emptied and reset.
                    enableUpdating = false;
                    i = 0;
                    notifications.Clear();
                }
            }
        }

        IEnumerator DestroyAfterTimer()
        {
            // E.g. timer 3 and delay 1 keep the notification for 4 seconds before destroying it.
            yield return new WaitForSeconds(notifications[i].timer + delay);
            Destroy(notifications[i].gameObject);
            enableUpdating = true;
            i += 1;
            StopCoroutine("DestroyAfterTimer");
        }
    }
}
