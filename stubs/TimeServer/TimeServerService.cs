// Stand-in for the time server the game asks for the current time: it answers at once with this machine's clock.
using System;

namespace Net.Services.TimeServer
{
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
