/*
 * Implemented by anything a Subject notifies; ObserverUpdate receives each notified message.
 */
namespace ObserverPattern
{
    public interface IObserver
    {
        void ObserverUpdate(object message);
    }
}
