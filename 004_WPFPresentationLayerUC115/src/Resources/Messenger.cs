using System;
using System.Collections.Generic;
using System.Linq;

namespace WPF.PresentationLayer.Resources
{
    /// <summary>
    /// Passes messages between view models: each registered action receives the messages of its type.
    /// </summary>
    public class Messenger
    {
        private readonly List<Tuple<object, Type, Delegate>> _registrations = new List<Tuple<object, Type, Delegate>>();

        public static Messenger Default { get; } = new Messenger();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            _registrations.Add(Tuple.Create(recipient, typeof(TMessage), (Delegate)action));
        }

        /// <summary>
        /// Runs over a copy of the registrations, as a handler may unregister (close its form) meanwhile.
        /// </summary>
        public void Send<TMessage>(TMessage message)
        {
            foreach (var registration in _registrations.Where(r => r.Item2 == typeof(TMessage)).ToList())
            {
                ((Action<TMessage>)registration.Item3)(message);
            }
        }

        public void Unregister(object recipient)
        {
            _registrations.RemoveAll(r => r.Item1 == recipient);
        }
    }
}
