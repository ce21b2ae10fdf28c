using System;
using System.Security.Permissions;
using System.Windows.Threading;

namespace Zalvazo.Helpers
{
    /// <summary>
    /// Runs delegates on the thread that owns the captured dispatcher, marshalling the call over
    /// when the caller is on another thread.
    /// </summary>
    class Threading
    {
        Dispatcher m_dispatcherObject;

        MakeThreadSafeDelegateNoArgs m_makeThreadSafeCallbackNoArgs;
        MakeThreadSafeDelegate m_makeThreadSafeCallback;

        public Threading()
        {
            // Captures the dispatcher of the constructing thread, so this instance must be created
            // on the thread that should run the callbacks.
            m_dispatcherObject = Dispatcher.CurrentDispatcher;
        }
        public Threading(Dispatcher dispatcherObject)
        {
            m_dispatcherObject = dispatcherObject;
        }

        public void MakeThreadSafe(ThreadSafeDelegate sender, object[] args)
        {
            // The marshalling delegate is created once and reused; it points back at this same
            // overload.
            if (m_makeThreadSafeCallback == null)
            {
                m_makeThreadSafeCallback = new MakeThreadSafeDelegate(MakeThreadSafe);
            }
            if (m_dispatcherObject.CheckAccess() == false)
            {
                // Invoke blocks the caller until the delegate has run on the dispatcher thread,
                // which re-enters this method and then takes the direct path.
                m_dispatcherObject.Invoke((Delegate)m_makeThreadSafeCallback, new object[] { sender, args });
            }
            else
            {
                sender(args);
            }
        }

        public void MakeThreadSafe(ThreadSafeDelegateNoArgs sender)
        {
            if (m_makeThreadSafeCallbackNoArgs == null)
            {
                m_makeThreadSafeCallbackNoArgs = new MakeThreadSafeDelegateNoArgs(MakeThreadSafe);
            }
            // Same marshalling as the overload with arguments, without an argument array.
            if (m_dispatcherObject.CheckAccess() == false)
            {
                m_dispatcherObject.Invoke((Delegate)m_makeThreadSafeCallbackNoArgs, new object[] { sender });
            }
            else
            {
                sender();
            }
        }
        public delegate void ThreadSafeDelegate(object[] args);
        public delegate void ThreadSafeDelegateNoArgs();

        private delegate void MakeThreadSafeDelegate(ThreadSafeDelegate sender, object[] args);
        private delegate void MakeThreadSafeDelegateNoArgs(ThreadSafeDelegateNoArgs sender);
    }
}
