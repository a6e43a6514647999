using System.Threading.Tasks;
using SyvaRa.MessageBox;

namespace SOLBELIA
{
    /// <summary>
    /// Message boxes of the methods.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Asks before a signal tab and its results are closed; true when the user agrees.
        /// </summary>
        public static Task<bool> ShowQuestionCloseTab(string name)
        {
            return MessageBoxWindow.ShowQuestion($"Закрыть вкладку \"{name}\"? Результаты будут удалены.", "Закрытие вкладки");
        }

        /// <summary>
        /// The frequency list cannot change while the table holds results.
        /// </summary>
        public static Task ShowErrorChangedtypeListFrequencies()
        {
            return MessageBoxWindow.ShowError("Нельзя изменить список частот, пока в таблице есть результаты. Очистите таблицу.");
        }
    }
}
