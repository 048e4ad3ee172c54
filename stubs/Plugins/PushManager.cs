// Stand-in for the push plug-in (GCM registration, local alarms). There is no push service on this
// host and nothing schedules an alarm, so both requests are only logged.
using UnityEngine;

namespace PushManager
{
    public class CPushManager
    {
        private static readonly CPushManager s_instance = new CPushManager();

        public static CPushManager Instance() { return s_instance; }

        public void CancelAlarm() { Debug.Log("Push: no alarm to cancel"); }

        public void GCMRegistration() { Debug.Log("Push: no push service to register with"); }
    }
}
