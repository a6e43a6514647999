using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    /// <summary>
    /// Own copy of the observable base that Avalonia keeps internal: an observable that takes one
    /// subscriber at a time. Subscribed runs when the subscriber arrives, Unsubscribed when its
    /// subscription is disposed or the sequence ends; derived classes push values with PublishNext.
    /// </summary>
    internal abstract class SingleSubscriberObservableBase<T> : IObservable<T>, IDisposable {
        IObserver<T>? observer;

        public IDisposable Subscribe(IObserver<T> observer) {
            if(observer == null)
                throw new ArgumentNullException(nameof(observer));
            if(this.observer != null)
                throw new InvalidOperationException("The observable can only be subscribed once.");
            this.observer = observer;
            Subscribed();
            return this;
        }

        public void Dispose() {
            if(observer == null)
                return;
            observer = null;
            Unsubscribed();
        }

        protected void PublishNext(T value) {
            observer?.OnNext(value);
        }
        protected void PublishCompleted() {
            observer?.OnCompleted();
            Dispose();
        }
        protected void PublishError(Exception error) {
            observer?.OnError(error);
            Dispose();
        }

        protected abstract void Subscribed();
        protected abstract void Unsubscribed();
    }
}
