using System;

namespace DORLAVIA
{
    /// <summary>
    /// The time server: it answers at once with this machine's clock.
    /// </summary>
    public class TimeServerService
    {
        private DateTime m_TimeNow;

        public void RequestTimeNow(Action<bool> callback)
        {
            m_TimeNow = DateTime.Now;
            callback(true);
        }

        public DateTime GetTimeNow()
        {
            return m_TimeNow;
        }
    }
}
