// Stand-in for the Michsky Modern UI Pack's NotificationManager, written from what its caller uses
// (NotificationStacking): a notification whose animator waits in its "Wait" state while it is shown on the screen
// and not yet open, opens with "In", and stays open for its timer.
using UnityEngine;

namespace Michsky.MUIP
{
    public class NotificationManager : MonoBehaviour
    {
        public Animator notificationAnimator;
        /// <summary>Seconds the notification stays open.</summary>
        public float timer = 3f;

        void OnEnable()
        {
            // The animator's entry state: the notification waits to be opened.
            notificationAnimator.Play("Wait");
        }

        public void OpenNotification()
        {
            notificationAnimator.Play("In");
        }
    }
}
