/*
 * Hands out one shared ProfileEventsClass, created lazily the first time Events is read.
 * Double-checked locking means concurrent first reads still build only one instance.
 */
using Zalvazo.Interfaces;

namespace Zalvazo.ProfileEvents
{
    public class EventsInstance
    {
        public static IProfileEvents Events
        {
            get
            {
                if (m_instance == null)
                {
                    lock (padlock)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new ProfileEventsClass();
                        }
                    }
                }
                return m_instance;
            }
        }
        /// <summary>
        /// Volatile, so a thread that skips the lock sees a fully built instance.
        /// </summary>
        private static volatile IProfileEvents m_instance = null;
        private static readonly object padlock = new object();
    }
}
