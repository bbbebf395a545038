// Stand-in for GalaSoft MvvmLight (MvvmLightLibs is not served): only what the setup calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>
    /// Delivers each message to every action registered for its exact type.
    /// </summary>
    public class Messenger
    {
        private readonly List<KeyValuePair<Type, Delegate>> _actions = new List<KeyValuePair<Type, Delegate>>();

        public static Messenger Default { get; } = new Messenger();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (_actions)
            {
                _actions.Add(new KeyValuePair<Type, Delegate>(typeof(TMessage), action));
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            List<Action<TMessage>> receivers;
            lock (_actions)
            {
                receivers = _actions.Where(a => a.Key == typeof(TMessage)).Select(a => (Action<TMessage>) a.Value).ToList();
            }
            foreach (var receive in receivers)
            {
                receive(message);
            }
        }
    }

    /// <summary>
    /// A message that carries a notification.
    /// </summary>
    public class NotificationMessage
    {
        public NotificationMessage(string notification)
        {
            Notification = notification;
        }

        public string Notification { get; }
    }

    /// <summary>
    /// A message that carries a content and a notification.
    /// </summary>
    public class NotificationMessage<T>
    {
        public NotificationMessage(T content, string notification)
        {
            Content = content;
            Notification = notification;
        }

        public T Content { get; }

        public string Notification { get; }
    }
}
