#region Usings

using System.Windows.Threading;
using System;

#endregion

namespace Zalvazo.Helpers
{
    /// <summary>
    /// Runs delegates on the thread that owns DispatcherObject, either directly or by marshalling
    /// the call to it.
    /// </summary>
    public class Threading
    {
        #region Declarations

        public delegate void ThreadSafeDelegate(Object[] args);

        public delegate void ThreadSafeDelegateNoArgs();

        private Dispatcher DispatcherObject;

        private delegate void MakeThreadSafeDelegate(ThreadSafeDelegate sender, Object[] args);

        private delegate void MakeThreadSafeDelegateNoArgs(ThreadSafeDelegateNoArgs sender);

        private MakeThreadSafeDelegate MakeThreadSafeCallback;

        private MakeThreadSafeDelegateNoArgs MakeThreadSafeCallbackNoArgs;

        #endregion

        #region Construction

        public Threading()
        {
            // Binds to the constructing thread's dispatcher, so this must be built on the UI
            // thread.
            DispatcherObject = Dispatcher.CurrentDispatcher;
        }

        public Threading(Dispatcher dispatcherObject)
        {
            DispatcherObject = dispatcherObject;
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Call this method from another thread
        /// to access the objects created by another thread.
        /// </summary>
        /// <param name="sender">Method to call to retrieve the properties from the 
        /// object</param>
        /// <param name="args">Arguments to pass to the sender</param>
        public void MakeThreadSafe(ThreadSafeDelegate sender, Object[] args)
        {
            if (MakeThreadSafeCallback == null)
            {
                // The callback points back to this method. On the dispatcher thread the re-entered
                // call passes CheckAccess and runs sender directly.
                MakeThreadSafeCallback = new MakeThreadSafeDelegate(MakeThreadSafe);
            }

            if (!DispatcherObject.CheckAccess())
            {
                // Invoke is synchronous: the caller blocks until sender finishes, and exceptions
                // from sender come back to the caller.
                DispatcherObject.Invoke(MakeThreadSafeCallback, sender, args);
            }
            else
            {
                // safe to access the object here
                sender(args);
            }
        }

        public void MakeThreadSafe(ThreadSafeDelegateNoArgs sender)
        {
            if (MakeThreadSafeCallbackNoArgs == null)
            {
                // This uses the same re-entry pattern for parameterless delegates.
                MakeThreadSafeCallbackNoArgs = new MakeThreadSafeDelegateNoArgs(MakeThreadSafe);
            }

            if (!DispatcherObject.CheckAccess())
            {
                DispatcherObject.Invoke(MakeThreadSafeCallbackNoArgs, sender);
            }
            else
            {
                // safe to access the object here
                sender();
            }
        }

        #endregion
    }
}
