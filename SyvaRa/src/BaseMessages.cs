/*
 * Shows fixed Russian-language confirmation questions and error messages. Most have a blocking
 * form, which calls MxMessageBox.Show and compares the result, and an awaitable form, which hands
 * the text to MessageBoxWindow. The specific helpers all funnel into ShowQuestion,
 * ShowQuestionAsync, ShowError or ShowErrorAsync, so changing how a question or error is displayed
 * means changing only those four methods. The last three error helpers exist only in the blocking
 * form.
 */
using Zenlavo.AvaloniaUI.Controls;
using SyvaRa.MessageBox;
using System.Threading.Tasks;

namespace SyvaRa
{
    public static class BaseMessages
    {
        /// <summary>
        /// Выводит сообщение с валидацией заменить ли данные, при отказе записи не произойдет
        /// </summary>
        public static Task<bool> ShowMessageClearDataAsync()
        {
            // Uses the same text as ShowMessageClearData so both variants ask the identical
            // question; it passes no title, so the default empty title is used.
            return ShowQuestionAsync("У вас есть данные измерений. Хотите их заменить?");
        }
        public static bool ShowMessageClearData()
        {
            return ShowQuestion("У вас есть данные измерений. Хотите их заменить?");
        }

        public static Task<bool> ShowMessageShutdownAsync()
        {
            return ShowQuestionAsync("Вы уверены что хотите выключить прибор?", "Выключение");
        }
        public static bool ShowMessageShutdown()
        {
            return ShowQuestion("Вы уверены что хотите выключить прибор?", "Выключение");
        }

        public static Task ShowMessageDeviceNotAviableAsync(string deviceName)
        {
            return ShowErrorAsync($"Устройство \"{deviceName}\" быльше не доступно, проверьте подключение");
        }
        public static void ShowMessageDeviceNotAviable(string deviceName)
        {
            ShowError($"Устройство \"{deviceName}\" быльше не доступно, проверьте подключение");
        }

        public static void ShowError(string message)
        {
            // Shows an OK-only box captioned "Ошибка" with an error icon. The first argument is
            // null and MessageBoxResult.OK is passed last, and the returned result is ignored.
            MxMessageBox.Show(null, message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxResult.OK);
        }
        public static Task ShowErrorAsync(string message)
        {
            return MessageBoxWindow.ShowError(message);
        }

        /// <summary>
        /// Выводит сообщение с вопросом с двумя вариантами ответа (да,нет)
        /// </summary>
        /// <param name="message">текстовое сообщение</param>
        /// /// <returns>возвращает результат ответа пользователя</returns>
        public static bool ShowQuestion(string message, string title = "")
        {
            // Shows Yes/No buttons with a question icon and passes MessageBoxResult.Yes as the
            // last argument.
            var res = MxMessageBox.Show(null, message, title,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxResult.Yes);

            // Any result other than Yes turns into false, so callers only need to handle the agree
            // case.
            return res == MessageBoxResult.Yes;
        }
        /// <summary>
        /// The title defaults to an empty string, which is what the clear-data prompts pass on.
        /// </summary>
        public static Task<bool> ShowQuestionAsync(string message, string title = "")
        {
            return MessageBoxWindow.ShowQuestion(message, title);
        }

        public static void ShowErrorSwitch()
        {
            ShowError("Текущая частота не попадает ни в один диапазон настройки коммутатора!");
        }

        public static void ShowErrorImport()
        {
            ShowError("Не удалось импортировать данные");
        }

        /// <summary>
        /// fileName is inserted into the message as given; FileTools.OpenFileStream passes only the
        /// file-name part of the path, not the full path.
        /// </summary>
        public static void ShowErrorFileFileNotAvailable(string fileName)
        {
            ShowError($"Файл {fileName} занят другим процессом");
        }
    }
}
