/*
 * Static helpers fill a MessageBoxSettings for an error, info, question or custom-panel dialog and
 * pass it to Show. Show hands the settings to a MessageBoxViewModel and returns whatever boolean
 * its GetDialogResult yields. The window itself only sets its own look when it is created.
 * ShowPanel also gives the panel a default margin and detaches it from its host after the dialog
 * closes.
 */
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace SyvaRa.MessageBox
{
    public partial class MessageBoxWindow : MxWindow
    {
        /// <summary>
        /// The property is registered with DialogWindow as its owner type and has a default value
        /// of 1.
        /// </summary>
        public static readonly StyledProperty<double> ScaleProperty = AvaloniaProperty.Register<DialogWindow, double>(nameof(Scale), 1);
        public double Scale { get => GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }

        /// <summary>
        /// Отображает MessageBox типа Error
        /// </summary>
        /// <param name="errorText">Текст ошибки</param>
        public static async Task ShowError(string errorText) 
        {
            // The boolean from Show is awaited and discarded, because an error box offers only Ok.
            await Show(new MessageBoxSettings { TypeDialogWindow = TypeMessageBox.Message, TypeImage = TypeImageMessageBox.Error, Message = errorText, TypeButtons = TypeButtonsMessageBox.Ok });
        }

        /// <summary>
        /// Отображает MessageBox типа Info
        /// </summary>
        /// <param name="infoText">Текст сообщения</param>
        public static async Task<bool> ShowInfo(string infoText, TypeButtonsMessageBox typeButtons = TypeButtonsMessageBox.OkCancel) 
        {
           // The buttons default to OkCancel, so the caller gets a choice to read back.
           return await Show(new MessageBoxSettings { TypeDialogWindow = TypeMessageBox.Message, TypeImage = TypeImageMessageBox.Info, Message = infoText, TypeButtons = typeButtons });
        }

        /// <summary>
        /// Отображает MessageBox типа Question
        /// </summary>
        /// <param name="questionText">Текст вопроса</param>
        public static async Task<bool> ShowQuestion(string questionText, string title = "")
        {
            return await Show(new MessageBoxSettings
            {
                TypeDialogWindow = TypeMessageBox.Message,
                TypeImage = TypeImageMessageBox.Question,
                Message = questionText,
                Title = title,
                TypeButtons = TypeButtonsMessageBox.YesNo
            });
        }

        /// <summary>
        /// Отображает панель определенного размера с определенными кнопками
        /// </summary>
        public static async Task<bool> ShowPanel(Control panel, string title, TypeButtonsMessageBox typeButtonsMessageBox = TypeButtonsMessageBox.Ok, double? width = null, double? height = null, bool canReSize = true)
        {
            // The margin is replaced only when all four sides are zero, so a panel with Margin
            // (0,0,0,5) keeps its own margin.
            if (panel.Margin.Left == 0 && panel.Margin.Top == 0 && panel.Margin.Right == 0 && panel.Margin.Bottom == 0)
                panel.Margin = new Thickness(20, 16, 20, 10);

            var result = await Show(new MessageBoxSettings
            {
                TypeDialogWindow = TypeMessageBox.Panel,
                Panel = panel,
                Title = title,
                TypeButtons = typeButtonsMessageBox,
                PanelWidth = width,
                PanelHeight = height,
                CanResize = canReSize
            });

            // An Avalonia control can have only one parent, so clearing the host's Content lets
            // the same panel be shown again later.
            if (panel.Parent is ContentControl parentContentControl)
                parentContentControl.Content = null;
            return result;
        }

        /// <summary>
        /// Отображение DialogWindow
        /// </summary>
        /// <param name="dialogWindowSettings">Настройки диалогового окна</param>
        public static async Task<bool> Show(MessageBoxSettings dialogWindowSettings)
        {
            var messaggeBoxViewModel = new MessageBoxViewModel(dialogWindowSettings);
            // The dialog's outcome comes entirely from the view model.
            var result = await messaggeBoxViewModel.GetDialogResult();
            return result;
        }

        public MessageBoxWindow()
        {
            this.InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // With NoChrome, the system title bar and its buttons are not drawn.
            this.ExtendClientAreaChromeHints = Avalonia.Platform.ExtendClientAreaChromeHints.NoChrome;

            // The window starts fixed in size; the CanResize flag from ShowPanel travels only in
            // the settings.
            CanResize = false;
        }
    }
}
