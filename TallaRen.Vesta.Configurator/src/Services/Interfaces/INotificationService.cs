using Avalonia.Controls;
using Avalonia.Controls.Notifications;

namespace TallaRen.Vesta.Configurator.Services.Interfaces
{
    /// <summary>
    /// Shows toast notifications inside one host window.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Устанавливает окно, так как создавать несколько экземпляров запрещено
        /// </summary>
        /// <param name="window"></param>
        public void SetHostWindow(Window window);


        /// <summary>
        /// Показывает оповещение с заданным уровнем важности
        /// </summary>
        /// <param name="notification"> Оповещение </param>
        /// <returns></returns>
        public void Show(INotification notification);

        /// <summary>
        /// Скрывает все оповещения
        /// </summary>
        public void HideAll();

        /// <summary>
        /// Скрывает указанное оповещение
        /// </summary>
        /// <param name="notification"> Оповещение </param>
        /// <returns></returns>
        public void Hide(INotification notification);

        /// <summary>
        /// Создает новое уведомление
        /// </summary>
        /// <param name="title"> Заголовок оповещения </param>
        /// <param name="message"> Текст оповещения </param>
        /// <param name="timeoutInSeconds"> Время отображения </param>
        /// <param name="notificationType"> Уровень важности </param>
        /// <returns></returns>
        INotification CreateNotification(string title, string message, NotificationType notificationType, int timeoutInSeconds);
    }
}
