using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

namespace SyvaRa.MessageBox
{
    public partial class MessageBoxViewModel
    {
        private readonly MessageBoxSettings? settings;

        public MessageBoxViewModel(MessageBoxSettings settings) : this()
        {
            this.settings = settings;
            SetSetting(settings);
        }

        /// <summary>
        /// Shows the window modally over the active window (or on its own when there is none),
        /// waits until a button or the window closes it, writes the result back to the settings
        /// and returns true for Ok or Yes.
        /// </summary>
        public async Task<bool> GetDialogResult()
        {
            var window = new MessageBoxWindow { DataContext = this };
            Close = () => window.Close();

            var desktop = Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            Window? owner = desktop?.Windows.FirstOrDefault(w => w.IsActive) ?? desktop?.MainWindow;
            if (owner != null && owner.IsVisible)
            {
                await window.ShowDialog(owner);
            }
            else
            {
                var closed = new TaskCompletionSource();
                window.Closed += (s, e) => closed.TrySetResult();
                window.Show();
                await closed.Task;
            }

            if (settings != null)
                settings.Result = Result;
            return Result == TypeResultMessageBox.Ok || Result == TypeResultMessageBox.Yes;
        }
    }
}
