/*
 * Relays change notifications from a group of data objects to two callbacks, always running them
 * on the Avalonia UI thread. SetDataObjects detaches handlers from the previous objects, stores a
 * copy of the new list, and attaches handlers to each item that implements INotifyPropertyChanged
 * or INotifyDataErrorInfo. Both handlers pass only the event's property name on, through
 * DoActionInUIThread.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Avalonia.Threading;
using Avalonia.Utilities;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    class PropertyChangedHandler {
        Action<string> propertyChangedAction;
        Action<string> errorsChangedAction;
        IList dataObjects;

        public PropertyChangedHandler(Action<string> propertyChangedAction, Action<string> errorsChangedAction) {
            this.propertyChangedAction = propertyChangedAction;
            this.errorsChangedAction = errorsChangedAction;
        }

        /// <summary>
        /// Passing null detaches from the current objects and leaves none subscribed.
        /// </summary>
        public void SetDataObjects(IList value) {
            if(dataObjects != null) {
                foreach(object dataObject in dataObjects)
                    UnsubscribeNotifications(dataObject);
            }
            if(value == null) {
                dataObjects = null;
                return;
            }
            // A private copy ensures that the next call detaches exactly the objects attached
            // here, even if the caller later changes its own list.
            dataObjects = value.Cast<object>().ToList();
            foreach(object dataObject in dataObjects)
                SubscribeNotifications(dataObject);
        }
        void SubscribeNotifications(object dataObject) {
            // An object implementing both interfaces gets both subscriptions; objects implementing
            // neither are held in the list but never report anything.
            if(dataObject is INotifyPropertyChanged notifyPropertyChanged)
                WeakEventHandlerManager.Subscribe<INotifyPropertyChanged, PropertyChangedEventArgs, PropertyChangedHandler>(notifyPropertyChanged, nameof(INotifyPropertyChanged.PropertyChanged), OnDataObjectPropertyChanged);
            if(dataObject is INotifyDataErrorInfo notifyDataErrorInfo)
                WeakEventHandlerManager.Subscribe<INotifyDataErrorInfo, DataErrorsChangedEventArgs, PropertyChangedHandler>(notifyDataErrorInfo, nameof(INotifyDataErrorInfo.ErrorsChanged), OnDataObjectDataErrorsChanged);
        }
        void UnsubscribeNotifications(object dataObject) {
            if(dataObject is INotifyPropertyChanged notifyPropertyChanged)
                WeakEventHandlerManager.Unsubscribe<PropertyChangedEventArgs, PropertyChangedHandler>(notifyPropertyChanged, nameof(INotifyPropertyChanged.PropertyChanged), OnDataObjectPropertyChanged);
            if(dataObject is INotifyDataErrorInfo notifyDataErrorInfo)
                WeakEventHandlerManager.Unsubscribe<DataErrorsChangedEventArgs, PropertyChangedHandler>(notifyDataErrorInfo, nameof(INotifyDataErrorInfo.ErrorsChanged), OnDataObjectDataErrorsChanged);
        }
        void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e) {
            DoActionInUIThread(() => { 
                // The property name is passed through unchanged, including a null or empty name.
                propertyChangedAction.Invoke(e.PropertyName);
            });
        }
        void OnDataObjectDataErrorsChanged(object sender, DataErrorsChangedEventArgs e) {
            DoActionInUIThread(() => { 
                errorsChangedAction.Invoke(e.PropertyName);
            });
        }
        void DoActionInUIThread(Action action) {
            // On the UI thread the callback runs synchronously inside the raising call.
            if(Dispatcher.UIThread.CheckAccess()) {
                action.Invoke();
            } else {
                // From another thread the callback is queued and runs after the raising call has
                // returned.
                Dispatcher.UIThread.Post(action);
            }
        }
    }
}
