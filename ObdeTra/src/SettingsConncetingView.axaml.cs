/*
 * Code-behind for a settings view that checks editor input: textEditorValidate converts the
 * entered value to a string and sets an error message unless IsIpAddress reports a parsable IPv4
 * address.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Editors;
using SyvaRa;
using Avalonia.Interactivity;
using Avalonia;
using System.Net.Sockets;
using System.Net;

namespace ObdeTra;

public partial class SettingsConncetingView : UserControl
{
    public SettingsConncetingView()
    {
        InitializeComponent();
    }

    private void textEditorValidate(object? sender, ValidationEventArgs e)
    {
        // A null value skips validation entirely, so an empty editor produces no error.
        if (e.Value == null)
            return;
        if (IsIpAddress(e.Value?.ToString()) == false)
        {
            e.ErrorContent = "Введите IP адрес";
        }
    }

    private bool IsIpAddress(string ip)
    {
        if (ip == null) return false;
        // Whitespace-only input is rejected before parsing.
        if (string.IsNullOrWhiteSpace(ip)) return false;

       bool flag = IPAddress.TryParse(ip, out IPAddress? iPAddress);
        if (flag)
        {
            if (iPAddress == null) return false;
            // IPv6 addresses parse successfully but still fail here, because only the InterNetwork
            // family counts as valid.
            return iPAddress.AddressFamily == AddressFamily.InterNetwork;
        }
       return false;
    }

}
