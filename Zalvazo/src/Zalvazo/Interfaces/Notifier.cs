/*
 * Stores, for one argument type, an ordered list of delegates plus one optional first handler, and
 * calls them on Broadcast. Broadcast calls the first handler, then each registered handler over a
 * snapshot copy of the list, so a handler that registers or unregisters during a broadcast only
 * changes later broadcasts. An exception from a registered handler is caught and the loop
 * continues with the next handler.
 */
using System.Collections.Generic;

namespace Zalvazo.Interfaces
{
    public class Notifier<TArgument> : INotify<TArgument>
    {
        public Handler<TArgument> OptionalFirstHandler
        {
            get
            {
                return optionalFirstHandler;
            }
            set
            {
                optionalFirstHandler = value;
            }
        }

        /// <summary>
        /// Null handlers are dropped. Adding the same delegate twice keeps two entries, so it is
        /// called twice per broadcast.
        /// </summary>
        public void Register(Handler<TArgument> handler)
        {
            if (handler != null)
            {
                handlers.Add(handler);
            }
        }

        /// <summary>
        /// List.Remove removes only the first equal delegate, so a handler registered twice needs
        /// two calls. Removing one that is not in the list does nothing.
        /// </summary>
        public void Unregister(Handler<TArgument> handler)
        {
            handlers.Remove(handler);
        }

        public void Broadcast(TArgument argument)
        {
            // The first handler is skipped when the argument is null. It runs outside the try, so
            // an exception it throws reaches the caller and stops that broadcast before any
            // registered handler runs.
            if (optionalFirstHandler != null && argument != null)
            {
                PR("Event first handler - " + optionalFirstHandler.Target + " : " + optionalFirstHandler.Method);
                optionalFirstHandler(argument);
            }
            foreach (Handler<TArgument> handler in handlers.ToArray())
            {
                try
                {
                    if (handler != null)
                    {
                        PR("Event - " + handler.Target + " : " + handler.Method);
                        handler(argument);
                    }
                }
                catch (System.AccessViolationException)
                {
                    PR("Access Violation caught in - " + handler.Target + " : " + handler.Method + " : " + argument.ToString());
                    continue;
                }
                catch (System.NullReferenceException)
                {
                    PR("Null reference caught in - " + handler.Target + " : " + handler.Method + " : " + argument.ToString());
                    continue;
                }
                catch (System.Exception)
                {
                    PR("Exception caught in - " + handler.Target + " : " + handler.Method + " : " + argument.ToString());
                    continue;
                }
            }
        }

        private void PR(string msg)
        {
        }

        List<Handler<TArgument>> handlers = new List<Handler<TArgument>>();
        private Handler<TArgument> optionalFirstHandler;
    }
}
