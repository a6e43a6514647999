/*
 * An Avalonia user control that edits a dotted four-part address through four spin editors, Oct1
 * to Oct4. Changing an editor rebuilds Address from all four values. Setting Address from outside
 * splits it and writes the parts back into the editors. The shared isUpdating flag stops each
 * direction from re-entering the other. After every real Address change the values are checked and
 * Error is set or cleared, which drives IsError. Typing "." or reaching a value of 100 or more
 * moves focus to the next editor.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class IpAddressControl : UserControl
{
    /// <summary>
    /// The default mode is OneWay, so a binding must ask for TwoWay to receive addresses typed into
    /// the editors.
    /// </summary>
    public static readonly DirectProperty<IpAddressControl, string?> AddressProperty = AvaloniaProperty.RegisterDirect<IpAddressControl, string?>(
            nameof(Address),
            o => o.Address,
            (o, v) => o.Address = v,
            defaultBindingMode: BindingMode.OneWay);

    public static readonly DirectProperty<IpAddressControl, bool> IsErrorProperty = AvaloniaProperty.RegisterDirect<IpAddressControl, bool>(
            nameof(IsError),
            o => o.IsError,
            (o, v) => o.IsError = v,
            defaultBindingMode: BindingMode.OneWay);

    public static readonly DirectProperty<IpAddressControl, string?> ErrorProperty = AvaloniaProperty.RegisterDirect<IpAddressControl, string?>(
            nameof(Error),
            o => o.Error,
            (o, v) => o.Error = v,
            defaultBindingMode: BindingMode.OneWay);

    public static readonly DirectProperty<IpAddressControl, bool> IsErrorBlockProperty = AvaloniaProperty.RegisterDirect<IpAddressControl, bool>(
            nameof(IsErrorBlock),
            o => o.IsErrorBlock,
            (o, v) => o.IsErrorBlock = v,
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// This is true while one direction of the sync runs. Without it, setting Address from the
    /// editors would rewrite those same editors, and values written from Address would rebuild
    /// Address again.
    /// </summary>
    private bool isUpdating;
    private string? address;
    private bool isError;
    private string? error;
    private bool isErrorBlock;


    public IpAddressControl()
    {
        InitializeComponent();

        foreach (SpinEditor box in new[] { Oct1, Oct2, Oct3, Oct4 })
        {
            box.KeyDown += OnKeyDown;
            box.EditorValueChanged += OnEditorValueChanged;
            box.Validate += OnValidate;
        }
    }

    public string? Address
    {
        get => address;
        set
        {
            // SetAndRaise returns false when the new value equals the stored one, so an unchanged
            // address skips both re-parsing and validation.
            if (SetAndRaise(AddressProperty, ref address, value) == false)
            {
                return;
            }

            UpdateTextBoxes(value);
            ValidateValue();
        }
    }

    public bool IsError
    {
        get => isError;
        set => SetAndRaise(IsErrorProperty, ref isError, value);
    }

    public string? Error
    {
        get => error;
        set
        {
            if (SetAndRaise(ErrorProperty, ref error, value))
            {
                // IsError follows Error: a non-null message makes it true and null makes it false.
                // It is only touched when Error actually changes.
                IsError = error != null;
            }
        }
    }

    public bool IsErrorBlock
    {
        get => isErrorBlock;
        set => SetAndRaise(IsErrorBlockProperty, ref isErrorBlock, value);
    }


    private void ValidateValue()
    {
        SpinEditor[] boxes = new[] { Oct1, Oct2, Oct3, Oct4 };

        if (boxes.Any(box => box.Value < 0 || box.Value > 255) ||
            (IsErrorBlock == false && boxes.All(box => box.Value == 0)))
        {
            Error = "Недействительный IP - адрес!";
            return;
        }

        Error = null;
    }

    private static void OnValidate(object? sender, ValidationEventArgs e)
    {
        if (e == null)
        {
            return;
        }

        // A null value, a non-decimal value and an out-of-range value all get the same range
        // message. A valid value leaves ErrorContent untouched.
        if (e.Value == null)
        {
            e.ErrorContent = "Вне диапазона (0 - 255)!";
            return;
        }

        if (e.Value is not decimal value)
        {
            e.ErrorContent = "Вне диапазона (0 - 255)!";
            return;
        }

        if (value < 0 || value > 255)
        {
            e.ErrorContent = "Вне диапазона (0 - 255)!";
        }
    }

    private void OnEditorValueChanged(object? sender, EditorValueChangedEventArgs e)
    {
        if (isUpdating)
        {
            return;
        }

        if (sender is not SpinEditor spinEditor)
        {
            return;
        }

        // A value of 100 or more already has three digits, the most a part can hold, so focus
        // moves on. For example, reaching 192 in Oct1 focuses Oct2, while in Oct4 focus stays.
        if (e.NewValue is decimal value && value >= 100)
        {
            MoveFocusNext(spinEditor);
        }

        isUpdating = true;
        // Joins the current values of all four editors with dots. Because isUpdating is set, the
        // Address setter skips UpdateTextBoxes but still validates.
        Address = $"{Oct1.Value.ToString()}.{Oct2.Value.ToString()}.{Oct3.Value.ToString()}.{Oct4.Value.ToString()}";
        isUpdating = false;
    }

    private void UpdateTextBoxes(string? addr)
    {
        // For null, empty or text that does not split into exactly four parts, the editors keep
        // their old values. The setter still validates those old values.
        if (isUpdating || string.IsNullOrEmpty(addr))
        {
            return;
        }

        string[] octets = addr.Split('.');
        if (octets.Length != 4)
        {
            return;
        }

        isUpdating = true;
        // int.Parse throws on a part that is not a whole number, such as "a" or an empty part from
        // "1..2.3"; isUpdating is reset all the same.
        try
        {
            Oct1.Value = int.Parse(octets[0]);
            Oct2.Value = int.Parse(octets[1]);
            Oct3.Value = int.Parse(octets[2]);
            Oct4.Value = int.Parse(octets[3]);
        }
        finally
        {
            isUpdating = false;
        }
    }

    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        if (sender is not SpinEditor spinEditor || e == null)
        {
            return;
        }

        // Only the "." key moves focus; this handler leaves other keys alone.
        switch (e.KeySymbol)
        {
            case ".":
                break;
            default:
                return;
        }

        MoveFocusNext(spinEditor);
    }

    private void MoveFocusNext(INamed? current)
    {
        // Picks the next editor by the current one's Name. Oct4 or any other name gives null, and
        // focus stays where it is.
        SpinEditor? next = current?.Name switch
        {
            nameof(Oct1) => Oct2,
            nameof(Oct2) => Oct3,
            nameof(Oct3) => Oct4,
            _ => null
        };

        if (next == null)
        {
            return;
        }

        next.Focus();
    }
}
