using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;

namespace TallaRen.Vesta.Vesta.DB.Models;

/// <summary>One validation message with its level.</summary>
public partial class CustomErrorInfo : ObservableObject
{
    [ObservableProperty] private string errorText = string.Empty;
    [ObservableProperty] private ErrorType errorType = ErrorType.None;

    public CustomErrorInfo() { }

    public CustomErrorInfo(string text, ErrorType type)
    {
        errorText = text;
        errorType = type;
    }

    /// <summary>The message, as an error tooltip shows it.</summary>
    public override string ToString() => ErrorText;
}

/// <summary>Errors by property name: reading a name with no entry gives (and keeps) an empty "None" entry.</summary>
public class ErrorDictionary : Dictionary<string, CustomErrorInfo>
{
    public new CustomErrorInfo this[string key]
    {
        get
        {
            if (!TryGetValue(key, out var info))
                base[key] = info = new CustomErrorInfo();
            return info;
        }
        set => base[key] = value;
    }
}
