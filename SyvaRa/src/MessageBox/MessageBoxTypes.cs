namespace SyvaRa.MessageBox
{
    /// <summary>
    /// Вид окна: Message - сообщение с иконкой, Panel - контрол из настроек; Default - сообщение.
    /// </summary>
    public enum TypeMessageBox
    {
        Message,
        Panel,
        Default = Message,
    }

    /// <summary>
    /// Набор кнопок окна; OK_CANCEL - прежнее написание OkCancel.
    /// </summary>
    public enum TypeButtonsMessageBox
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        Custom,
        OK_CANCEL = OkCancel,
    }

    /// <summary>
    /// Иконка сообщения; Notifications показывается как Info.
    /// </summary>
    public enum TypeImageMessageBox
    {
        Info,
        Warning,
        Error,
        Question,
        Notifications,
    }

    /// <summary>
    /// Кнопка, которой закрыто окно; None - окно закрыто иначе.
    /// </summary>
    public enum TypeResultMessageBox
    {
        None,
        Ok,
        Cancel,
        Yes,
        No,
    }
}
