/*
 * Shows, closes and creates Avalonia toast notifications. SetHostWindow has to run first: until
 * then the manager is null, and Show, Hide and HideAll do nothing. Those three post their work to
 * the UI thread without awaiting it, so they can be called from any thread and return before the
 * notification appears or closes.
 */
using TallaRen.Vesta.Configurator.Services.Interfaces;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Threading;

namespace TallaRen.Vesta.Configurator.Services;

public sealed class NotificationService : INotificationService
{
    private WindowNotificationManager? notificationManager;
        /// <summary>
        /// Calling this again replaces the manager, and notifications already shown stay with the
        /// previous one. Up to four show at once in the bottom-right corner, inset from the window
        /// edge by the margin.
        /// </summary>
        public void SetHostWindow(Window hostWindow)
        {
            notificationManager = new WindowNotificationManager(hostWindow)
            {
                Position = NotificationPosition.BottomRight,
                MaxItems = 4,
                Margin = new Avalonia.Thickness(0, 0, 15, 40)
            };
        }

        public void Show(INotification notification)
        {
           Dispatcher.UIThread.InvokeAsync(() => notificationManager?.Show(notification));
        }

        public void HideAll()
        {
            Dispatcher.UIThread.InvokeAsync(() => notificationManager?.CloseAll());
        }

        public void Hide(INotification notification)
        {
            Dispatcher.UIThread.InvokeAsync(() => notificationManager?.Close(notification));
        }

        public INotification CreateNotification(
            string title,
            string message,
            NotificationType notificationType, 
            int timeoutInSeconds)
        {
            // The timeout becomes the expiration, so 5 gives a notification that expires after
            // five seconds.
            return new Notification(
                title,
                message,
                type: notificationType,
                expiration: System.TimeSpan.FromSeconds(timeoutInSeconds));
        }
}
