// Stand-in for MessagePipe (pub/sub; not served by any registry): a broker per message type that hands on
// to R3's Subject, registered in VContainer as IPublisher<T> and ISubscriber<T>.
using System;
using R3;
using VContainer;

namespace MessagePipe
{
    public interface IPublisher<in T>
    {
        void Publish(T message);
    }

    public interface ISubscriber<out T>
    {
        IDisposable Subscribe(Action<T> handler);
    }

    public sealed class MessageBroker<T> : IPublisher<T>, ISubscriber<T>
    {
        private readonly Subject<T> _subject = new();

        public void Publish(T message) => _subject.OnNext(message);
        public IDisposable Subscribe(Action<T> handler) => _subject.Subscribe(handler);
    }

    public static class ContainerBuilderExtensions
    {
        public static void RegisterMessageBroker<T>(this IContainerBuilder builder)
        {
            var broker = new MessageBroker<T>();
            builder.RegisterInstance<IPublisher<T>>(broker);
            builder.RegisterInstance<ISubscriber<T>>(broker);
        }
    }
}
