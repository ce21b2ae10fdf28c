/*
 * Generic publish-subscribe channel: handlers register and unregister, and Broadcast takes one
 * argument for them.
 */
namespace Zalvazo.Interfaces
{
    public delegate void Handler<TArgument>(TArgument argument);

    public interface INotify<TArgument>
    {
        void Register(Handler<TArgument> handler);
        void Unregister(Handler<TArgument> handler);

        void Broadcast(TArgument argument);
    }
}
