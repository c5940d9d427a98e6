/*
 * Keeps observers in registration order and calls each one's ObserverUpdate with the message; an
 * observer added twice is called twice.
 */
using System.Collections.Generic;

namespace ObserverPattern
{
    public class Subject
    {
        private List<IObserver> observers = new List<IObserver>();

        public void AddObserver(IObserver observer)
        {
            observers.Add(observer);
        }

        public void RemoveObserver(IObserver observer)
        {
            // Removes one occurrence; a missing observer is ignored.
            observers.Remove(observer);
        }

        public void ObserverNotify(object message)
        {
            foreach (IObserver observer in observers)
            {
                observer.ObserverUpdate(message);
            }
        }
    }
}
