/*
 * Lets the user edit one of two password slots on a bound device panel, with IsPassword2 choosing
 * which slot. Clear empties the chosen slot, the toggle button rebuilds its display string with
 * Panel.GetPasswordString, and update opens a password dialog and stores the result unless it
 * equals the other slot. Panel must be set before any handler runs.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Icons.Other;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Microsoft.Extensions.DependencyInjection;
using TallaRen.Vesta.Common.UI.Services;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.Templates;

sealed partial class PasswordPanel : UserControl
{
    #region Properties

    public static readonly StyledProperty<Panel> PanelProperty =
        AvaloniaProperty.Register<PasswordPanel, Panel>(nameof(Panel), defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

    public Panel Panel
    {
        get => GetValue(PanelProperty);
        set => SetValue(PanelProperty, value);
    }

    /// <summary>
    /// True edits Password2 and checks against Password3; false edits Password3 and checks against
    /// Password2.
    /// </summary>
    public static readonly StyledProperty<bool> IsPassword2Property =
        AvaloniaProperty.Register<PasswordPanel, bool>(nameof(IsPassword2), defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

    public bool IsPassword2
    {
        get => GetValue(IsPassword2Property);
        set => SetValue(IsPassword2Property, value);
    }

    public static readonly StyledProperty<string> PasswordStringProperty =
        AvaloniaProperty.Register<PasswordPanel, string>(nameof(PasswordString), defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

    public string PasswordString
    {
        get => GetValue(PasswordStringProperty);
        set => SetValue(PasswordStringProperty, value);
    }

    /// <summary>
    /// Display mode for the chosen slot; starts false and is flipped on each toggle click, never
    /// reset by clear or update.
    /// </summary>
    private bool view;

    #endregion

    public PasswordPanel()
    {
        InitializeComponent();
    }

    private void OnClickClear(object sender, RoutedEventArgs e)
    {
        // Stores an empty list rather than null; the matching string property is not rebuilt here.
        if (IsPassword2)
            Panel.Password2 = new List<EPassword>();
        else
            Panel.Password3 = new List<EPassword>();
    }

    private void ButtonSettings_OnClick(object sender, RoutedEventArgs e)
    {
        // Flipped before formatting, so the first click formats with true.
        view = !view;
        if (IsPassword2)
            Panel.Password2String = Panel.GetPasswordString(Panel.Password2!, view);
        else
            Panel.Password3String = Panel.GetPasswordString(Panel.Password3!, view);
    }

    private static bool ComparePassword(IEnumerable<EPassword> newPassword, IEnumerable<EPassword> otherPassword)
    {
        // Order matters and elements use default equality: [A,B] differs from [B,A], and two empty
        // sequences count as equal.
        var result =
            newPassword.SequenceEqual(otherPassword);

        return result;
    }
    
    private async void UpdatePassword(object sender, RoutedEventArgs e)
    {      
        try
        {
            PasswordViewModel vm = new();
            // A false dialog result leaves both slots unchanged.
            if (!await App.Services.GetRequiredService<IDialogService>().ShowDialog(new PanelPasswordWindow() { DataContext = vm }))
                return;
            
            UpdatePassword(vm.Passwords.ToList());
        }
        catch (Exception ex)
        {
            // Errors from the dialog or the update are logged and swallowed, because this async
            // void handler has no caller to rethrow to.
            App.Logger.Error(ex, ex.Message);
        }
    }

    private void UpdatePassword(List<EPassword> passwords)
    {
        var newPassword = passwords;
        // A null other slot counts as empty, so an empty new password is rejected when the other
        // slot is also unset.
        var otherPassword = (IsPassword2 ? Panel.Password3?.ToList() : Panel.Password2?.ToList()) ?? new List<EPassword>();

        var compare = ComparePassword(newPassword, otherPassword);
        
        if (compare)
        {
            // For example, a new [A,B] against other [A,B] warns and stores nothing.
            Ask.Warning(ResManager.EqualPassword);
            return;
        }
        
        // The stored list is a new copy, not the dialog's list.
        if (IsPassword2)
            Panel.Password2 = passwords.ToList();
        else
            Panel.Password3 = passwords.ToList();
    }
}
