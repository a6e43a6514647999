/*
 * Provides a panel whose displayed values (complex name and type, version, serial number, year,
 * extra info and its visibility) are Avalonia styled properties that the markup and callers can
 * bind or set. The constructor fills Year from the local clock and Version from the entry
 * assembly. Button_Click asks a question first and raises Reset only after a positive answer.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Reflection;

namespace SyvaRa;

public partial class BottomInfoPanel : UserControl
{
    public static readonly StyledProperty<string> NameComplexProperty =
    AvaloniaProperty.Register<BottomInfoPanel, string>(nameof(NameComplex), defaultValue: "ПАРНАС");
    public static readonly StyledProperty<string> NameTypeComplexProperty =
AvaloniaProperty.Register<BottomInfoPanel, string>(nameof(NameTypeComplex), defaultValue: "Аппаратно-программный комплекс");
    public static readonly StyledProperty<string> VersionProperty =
    AvaloniaProperty.Register<BottomInfoPanel, string>(nameof(Version), defaultValue: "");
    public static readonly StyledProperty<string> SerialNumberProperty =
    AvaloniaProperty.Register<BottomInfoPanel, string>(nameof(SerialNumber), defaultValue: "");
    public static readonly StyledProperty<string> OtherInfoProperty =
    AvaloniaProperty.Register<BottomInfoPanel, string>(nameof(OtherInfo), defaultValue: "");
    /// <summary>
    /// No default is given, so the extra info starts hidden (false).
    /// </summary>
    public static readonly StyledProperty<bool> IsVisibleOtherInfoProperty =
    AvaloniaProperty.Register<BottomInfoPanel, bool>(nameof(IsVisibleOtherInfo));
    public static readonly StyledProperty<string> YearProperty =
    AvaloniaProperty.Register<BottomInfoPanel, string>(nameof(Year), defaultValue: "");
    /// <summary>
    /// Raised only from Button_Click; it stays null until someone subscribes, which is why it is
    /// invoked with ?.
    /// </summary>
    public event ResetHandler Reset;

    public BottomInfoPanel()
    {
        InitializeComponent();
        // Taken once at construction as the full year number, so it does not change while the
        // control lives.
        Year = DateTime.Now.Year.ToString();
        if(Assembly.GetEntryAssembly() is not null)
        {
            var assemblym = Assembly.GetEntryAssembly()?.GetName();
            if (assemblym is not null)
            {
                Version = assemblym.Version?.ToString() ?? "";
            }
        }
    }

    public string NameComplex
    {
        get => GetValue(NameComplexProperty);
        set => SetValue(NameComplexProperty, value);
    }
    public string NameTypeComplex
    {
        get => GetValue(NameTypeComplexProperty);
        set => SetValue(NameTypeComplexProperty, value);
    }
    public string Version
    {
        get => GetValue(VersionProperty);
        set => SetValue(VersionProperty, value);
    }   
    public string SerialNumber
    {
        get => GetValue(SerialNumberProperty);
        set => SetValue(SerialNumberProperty, value);
    }
    public string OtherInfo
    {
        get => GetValue(OtherInfoProperty);
        set => SetValue(OtherInfoProperty, value);
    }
    public bool IsVisibleOtherInfo
    {
        get => GetValue(IsVisibleOtherInfoProperty);
        set => SetValue(IsVisibleOtherInfoProperty, value);
    }
    public string Year
    {
        get => GetValue(YearProperty);
        set => SetValue(YearProperty, value);
    }
    public void Button_Click(object? s, RoutedEventArgs a)
    {
        // A false answer leaves everything unchanged and no event fires.
        if (BaseMessages.ShowQuestion("Вы уверены что хотите сбросить текущие параметры?",""))
        {
            Reset?.Invoke();
        }
    }

    public delegate void ResetHandler();
}
