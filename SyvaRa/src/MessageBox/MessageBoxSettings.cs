/*
 * Turns a MessageBoxSettings description into the state of a dialog view model and its buttons. A
 * caller fills MessageBoxSettings and passes it to MessageBoxViewModel.SetSetting. SetSetting sets
 * the title, then either a built-in message view with an icon or a caller-supplied panel with
 * sizing rules, and then the button list. Each button is a ButtonMessageBoxViewModel whose Click
 * command runs its Command action. Standard buttons first store their result in the view model's
 * Result, and every button added through AddButton then calls the Close action, which the window
 * owner must assign for a click to close the dialog.
 */
using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Icons;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Media;
#pragma warning disable CS1591

namespace SyvaRa.MessageBox
{
    /// <summary>
    /// Plain fields that SetSetting reads once, so changing them after the call doesn't update a
    /// configured view model. Which of them matter depends on TypeDialogWindow: Message and
    /// TypeImage are used for Message, while Panel, PanelWidth, PanelHeight and CanResize are used
    /// for Panel.
    /// </summary>
    public class MessageBoxSettings:ObservableObject
    {
        /// <summary>
        /// Тип сообщения
        /// Message - окно предупреждения
        /// Panel - Контрол, указанный в панеле
        /// </summary>
        public TypeMessageBox TypeDialogWindow;
        /// <summary>
        /// Сообщения, отображаемое в MessageBox
        /// </summary>
        public string? Message;
        /// <summary>
        /// Заголовок окна
        /// </summary>
        public string? Title;
        /// <summary>
        /// Тип иконки, отображаемые в окне
        /// </summary>
        public TypeImageMessageBox TypeImage;
        /// <summary>
        /// Контрол, отображаемый в окне
        /// </summary>
        public Control? Panel;
        /// <summary>
        /// Ширина отображаемого контрола
        /// </summary>
        public double? PanelWidth;
        /// <summary>
        /// Высота отображаемого контрола
        /// </summary>
        public double? PanelHeight;
        /// <summary>
        /// Список пользовательских кнопок
        /// Действует при типе кнопок Custom
        /// </summary>
        public List<ButtonMessageBoxViewModel>? Buttons;
        /// <summary>
        /// Возможность растягивания окна
        /// </summary>
        public bool CanResize = true;
        /// <summary>
        /// Тип кнопок
        /// </summary>
        public TypeButtonsMessageBox TypeButtons = TypeButtonsMessageBox.OkCancel;
        /// <summary>
        /// Результат нажатия
        /// </summary>
        public TypeResultMessageBox Result = TypeResultMessageBox.None;
    }
    public partial class ButtonMessageBoxViewModel:ObservableObject
    {

        /// <summary>
        /// Контент кнопки
        /// </summary>
        [ObservableProperty]
         private object _content = null!;
        /// <summary>
        /// Действие по клику
        /// </summary>
        [ObservableProperty] 
        public Action command = () => { };
        /// <summary>
        /// Команда выполнения по клику 
        /// </summary>
        [RelayCommand]
        private void Click()
        {
            // Command is the property generated from the command field. AddButton combines the
            // caller's action with a Close call, so one click runs the button's own action first
            // and then closes. The null check covers Command being set to null.
            Command?.Invoke();
        }
    }
    public partial class MessageBoxViewModel : ObservableObject
    {

        /// <summary>
        /// Список кнопок
        /// </summary>
        [ObservableProperty]
        
        private ObservableCollection<ButtonMessageBoxViewModel> _buttons;
        /// <summary>
        /// Иконка сообщения
        /// </summary>
        [ObservableProperty]
        private IImage? _image;

        /// <summary>
        /// Результат нажатия
        /// </summary>
        public TypeResultMessageBox Result = TypeResultMessageBox.None;

        /// <summary>
        /// Контрол, отображаемый в окне
        /// </summary>
        [ObservableProperty]
        private Control? _panel;
        /// <summary>
        /// Ширина окна
        /// </summary>
        [ObservableProperty]
        private double? _widthBox;
        /// <summary>
        /// Высота окна
        /// </summary>
        [ObservableProperty]
        private double? _heightBox;
        /// <summary>
        /// Задание, закрывающее окно
        /// </summary>
        public Action? Close;
        /// <summary>
        /// Сообщения, отображаемое в MessageBox
        /// </summary>
        [ObservableProperty]
        private string _message = "";
        /// <summary>
        /// Заголовок окна
        /// </summary>
        [ObservableProperty]
        private string _titleBox = "";
        /// <summary>
        /// Возможность изменения размера окна
        /// </summary>
        [ObservableProperty]
        private bool? _canResizeBox = false;
        /// <summary>
        /// Настройка окна при изменении размера панели
        /// </summary>
        [ObservableProperty]
        private SizeToContent _sizeToContentBox = SizeToContent.WidthAndHeight;

        public MessageBoxViewModel()
        {
            // Buttons is created here so SetSetting and AddButton can use it without a null check;
            // assigning through the generated property raises the change notification for the
            // view.
            Buttons = new ObservableCollection<ButtonMessageBoxViewModel>();
        }

        /// <summary>
        /// Builds a standard button whose action records typeResult in Result; AddButton later
        /// appends the close call, so Result is already set when the window closes. A result value
        /// with no caption in the switch, such as None, gets an empty caption.
        /// </summary>
        private ButtonMessageBoxViewModel CreateButton(TypeResultMessageBox typeResult) 
        {
            string text = "";
            switch (typeResult)
            {
                case TypeResultMessageBox.Ok:
                    text = "ОК";
                    break;
                case TypeResultMessageBox.Cancel:
                    text = "Отмена";
                    break;
                case TypeResultMessageBox.Yes:
                    text = "Да";
                    break;
                case TypeResultMessageBox.No:
                    text = "Нет";
                    break;
            }
            var button = new ButtonMessageBoxViewModel()
            {
                Command = () => { Result = typeResult; },
                Content = text
            };
            return button;
        }

        /// <summary>
        /// Rebuilds the dialog from setting; clearing Buttons first keeps a repeated call from
        /// stacking the previous buttons. Properties a branch doesn't set keep their current
        /// values: the Message branch leaves WidthBox, HeightBox and SizeToContentBox alone, and
        /// the Panel branch leaves Image and Message alone.
        /// </summary>
        public void SetSetting(MessageBoxSettings setting)
        {
            Buttons.Clear();
            TitleBox = setting.Title ?? "";
            switch (setting.TypeDialogWindow)
            {
                case TypeMessageBox.Message:
                    CanResizeBox = false;
                    // The built-in message view receives this view model as its DataContext, the
                    // same object that holds the Message and Image values set just below.
                    Panel = new MessageView()
                    {
                        DataContext=this
                    };
                    switch (setting.TypeImage)
                    {
                        case TypeImageMessageBox.Warning:
                            Image = Basic.Warning;
                            break;
                        case TypeImageMessageBox.Error:
                            Image = Basic.Cancel_Filled;
                            break;
                        case TypeImageMessageBox.Question:
                            Image = Basic.Question;
                            break;
                        case TypeImageMessageBox.Info:
                        // Info and any value not listed here fall back to the Info icon.
                        default:
                            Image = Basic.Info;
                            break;
                    }
                    
                    Message = setting.Message ?? "";
                    break;
                case TypeMessageBox.Panel:
                    Panel = setting.Panel;
                    CanResizeBox = setting.CanResize;
                    
                    // The window sizes to content only along axes that have no explicit size.
                    // Example: PanelWidth 400 with PanelHeight null gives SizeToContent.Height, a
                    // 400 wide window whose height follows the panel. Both sizes set gives Manual,
                    // and neither set leaves SizeToContentBox unchanged, which is WidthAndHeight
                    // on a fresh instance.
                    if (setting.PanelWidth != null && setting.PanelHeight != null)
                    {
                        SizeToContentBox = SizeToContent.Manual;
                    }
                    else if(setting.PanelWidth != null)
                    {
                        SizeToContentBox = SizeToContent.Height;
                    }
                    else if (setting.PanelHeight != null)
                    {
                        SizeToContentBox = SizeToContent.Width;
                    }
                   
                    // Sizes are copied only when given, so a null size never overwrites a value
                    // from an earlier call.
                    if (setting.PanelWidth != null)
                    {
                        WidthBox = setting.PanelWidth;
                    }
                    if (setting.PanelHeight != null)
                    {
                        HeightBox = setting.PanelHeight;
                    }
                    break;
            }
            // Buttons are added in display order; for example, YesNoCancel yields Yes, No, Cancel.
            // Custom uses the caller's button objects as they are, and null Buttons gives no
            // buttons. Custom buttons don't set Result unless their own action does.
            switch (setting.TypeButtons)
            {
                case TypeButtonsMessageBox.Ok:
                    AddButton(CreateButton(TypeResultMessageBox.Ok));
                    break;
                case TypeButtonsMessageBox.OkCancel:
                    AddButton(CreateButton(TypeResultMessageBox.Ok));
                    AddButton(CreateButton(TypeResultMessageBox.Cancel));
                    break;
                case TypeButtonsMessageBox.YesNo:
                    AddButton(CreateButton(TypeResultMessageBox.Yes));
                    AddButton(CreateButton(TypeResultMessageBox.No));
                    break;
                case TypeButtonsMessageBox.YesNoCancel:
                    AddButton(CreateButton(TypeResultMessageBox.Yes));
                    AddButton(CreateButton(TypeResultMessageBox.No));
                    AddButton(CreateButton(TypeResultMessageBox.Cancel));
                    break;
                case TypeButtonsMessageBox.Custom:
                    if (setting.Buttons != null)
                        foreach (var button in setting.Buttons)
                        {
                            AddButton(button);
                        }
                    break;
            }
           

        }
        /// <summary>
        /// Метод для добавления кнопки
        /// </summary>
        /// <param name="button"></param>
        public void AddButton(ButtonMessageBoxViewModel button)
        {
            // Delegate combination keeps the button's existing action and appends the close call,
            // so the button's own action runs first. Close is looked up at click time, so it may
            // be assigned after the buttons are added.
            button.Command += () => { Close?.Invoke(); };
            Buttons.Add(button);
        }
    }
}
