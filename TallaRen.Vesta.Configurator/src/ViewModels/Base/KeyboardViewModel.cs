using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using NLog;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public sealed partial class KeyboardViewModel : ElementNavBarViewModel
{
    private readonly IRepositoryManager manager;

    public Action TouchMemory;

    /// <summary>
    /// Holds the last copied LED in serialized form. It is read by both LED paste commands before
    /// the cut LED is used.
    /// </summary>
    private string ledSetting;

    private Led cutLed;

    /// <summary>
    /// Holds the last copied key and its LEDs in serialized form, with LED offsets relative to the
    /// group's lowest offsets.
    /// </summary>
    private string keySetting;

    private List<object> keys;

    private Key cutKey;

    [ObservableProperty] 
    private Keyboard keyboard;

    [ObservableProperty][NotifyCanExecuteChangedFor(nameof(CutKeySettingsCommand), nameof(CopyKeySettingsCommand), nameof(PasteKeySettingsCommand), nameof(PasteAllKeySettingsCommand))]
    private Key selectedKey;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CutLedSettingsCommand), nameof(CopyLedSettingsCommand), nameof(PasteLedSettingsCommand), nameof(PasteAllLedSettingsCommand))]
    private Led selectedLed;

    [ObservableProperty]
    private PublicLed selectedPublicLed;

    [ObservableProperty]
    private Section selectedSection;

    [ObservableProperty] 
    private Key keyReset;
    
    [ObservableProperty] 
    private Key keyTest;
    
    [ObservableProperty] 
    private Key key1;

    [ObservableProperty] 
    private Key key2;

    [ObservableProperty] 
    private Key key3;

    [ObservableProperty] 
    private Key key4;

    [ObservableProperty] 
    private Key key5;

    [ObservableProperty] 
    private Key key6;

    [ObservableProperty] 
    private Key key7;

    [ObservableProperty] 
    private Key key8;

    [ObservableProperty] 
    private Key key9;

    [ObservableProperty] 
    private Key key10;

    [ObservableProperty] 
    private Key key11;

    [ObservableProperty] 
    private Key key12;

    [ObservableProperty] 
    private Key key13;

    [ObservableProperty] 
    private Key key14;

    [ObservableProperty] 
    private Key key15;

    [ObservableProperty] 
    private Key key16;

    [ObservableProperty] 
    private Key key17;

    [ObservableProperty] 
    private Key key18;

    [ObservableProperty] 
    private Key key19;

    [ObservableProperty] 
    private Key key20;

    [ObservableProperty] 
    private Key key21;

    [ObservableProperty] 
    private Key key22;

    [ObservableProperty] 
    private Key key23;

    [ObservableProperty] 
    private Key key24;

    [ObservableProperty] 
    private Key key25;

    [ObservableProperty] 
    private Key key26;

    [ObservableProperty] 
    private Key key27;

    [ObservableProperty] 
    private Key key28;

    [ObservableProperty] 
    private Key key29;

    [ObservableProperty] 
    private Key key30;

    [ObservableProperty] 
    private Key key31;

    [ObservableProperty] 
    private Key key32;

    [ObservableProperty] 
    private Led led1;

    [ObservableProperty] 
    private Led led2;

    [ObservableProperty] 
    private Led led3;

    [ObservableProperty] 
    private Led led4;

    [ObservableProperty] 
    private Led led5;

    [ObservableProperty] 
    private Led led6;

    [ObservableProperty] 
    private Led led7;

    [ObservableProperty] 
    private Led led8;

    [ObservableProperty] 
    private Led led9;

    [ObservableProperty] 
    private Led led10;

    [ObservableProperty] 
    private Led led11;

    [ObservableProperty] 
    private Led led12;

    [ObservableProperty] 
    private Led led13;

    [ObservableProperty] 
    private Led led14;

    [ObservableProperty] 
    private Led led15;

    [ObservableProperty] 
    private Led led16;

    [ObservableProperty] 
    private Led led17;

    [ObservableProperty] 
    private Led led18;

    [ObservableProperty] 
    private Led led19;

    [ObservableProperty] 
    private Led led20;

    [ObservableProperty] 
    private Led led21;

    [ObservableProperty] 
    private Led led22;

    [ObservableProperty] 
    private Led led23;

    [ObservableProperty] 
    private Led led24;

    [ObservableProperty] 
    private Led led25;

    [ObservableProperty] 
    private Led led26;

    [ObservableProperty] 
    private Led led27;

    [ObservableProperty] 
    private Led led28;

    [ObservableProperty] 
    private Led led29;

    [ObservableProperty] 
    private Led led30;

    [ObservableProperty] 
    private Led led31;

    [ObservableProperty] 
    private Led led32;

    [ObservableProperty] 
    private Led led33;

    [ObservableProperty] 
    private Led led34;

    [ObservableProperty] 
    private Led led35;

    [ObservableProperty] 
    private Led led36;

    [ObservableProperty] 
    private Led led37;

    [ObservableProperty] 
    private Led led38;

    [ObservableProperty] 
    private Led led39;

    [ObservableProperty] 
    private Led led40;

    [ObservableProperty] 
    private Led led41;

    [ObservableProperty] 
    private Led led42;

    [ObservableProperty] 
    private Led led43;

    [ObservableProperty] 
    private Led led44;

    [ObservableProperty] 
    private Led led45;

    [ObservableProperty] 
    private Led led46;

    [ObservableProperty] 
    private Led led47;

    [ObservableProperty] 
    private Led led48;

    [ObservableProperty] 
    private Led led49;

    [ObservableProperty] 
    private Led led50;

    [ObservableProperty] 
    private Led led51;

    [ObservableProperty] 
    private Led led52;

    [ObservableProperty] 
    private Led led53;

    [ObservableProperty] 
    private Led led54;

    [ObservableProperty] 
    private Led led55;

    [ObservableProperty] 
    private Led led56;

    [ObservableProperty] 
    private Led led57;

    [ObservableProperty] 
    private Led led58;

    [ObservableProperty] 
    private Led led59;

    [ObservableProperty] 
    private Led led60;

    [ObservableProperty] 
    private Led led61;

    [ObservableProperty] 
    private Led led62;

    [ObservableProperty] 
    private Led led63;

    [ObservableProperty] 
    private Led led64;

    [ObservableProperty] 
    private Section section1;

    [ObservableProperty] 
    private Section section2;

    [ObservableProperty] 
    private Section section3;

    [ObservableProperty] 
    private Section section4;

#if KEYBOARD_VIEWMODEL_OTHER_COMMANDS // another version's command set (CanClickButton, App.Instance); the program's is in KeyboardViewModel.Commands.cs
    #region Command's
    
    [RelayCommand]
    private void OnTouchMemory()
    {
        // If nothing is subscribed, the call does nothing.
        TouchMemory?.Invoke();
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void ClickLed(Led led)
    {
        var selectedInstance = led;
        // Clicking the LED that is already selected does nothing. It does not deselect it.
        if (SelectedLed != selectedInstance)
        {
            // Only one LED stays wrapped at a time. The previous selection is unwrapped before the
            // new one is marked.
            if ((SelectedLed?.IsWrapped).GetValueOrDefault())
                SelectedLed.IsWrapped = false;

            selectedInstance.IsWrapped = true;
            // The clicked LED's SharedColorIteratorThreshold is set to zero each time it becomes
            // the selection.
            selectedInstance.SharedColorIteratorThreshold = default(ulong);
            SelectedLed = selectedInstance;

            (PasteLedSettingsCommand as RelayCommand)?.NotifyCanExecuteChanged();
            (PasteAllLedSettingsCommand as RelayCommand)?.NotifyCanExecuteChanged();
        }
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void ClickKey(Key key)
    {
        var selectedInstance = key;
        if (SelectedKey != selectedInstance)
        {
            // Only one key stays wrapped at a time, as with LEDs.
            if ((SelectedKey?.IsWrapped).GetValueOrDefault())
                SelectedKey.IsWrapped = false;

            selectedInstance.IsWrapped = true;
            SelectedKey = selectedInstance;
            
            (PasteKeySettingsCommand as RelayCommand)?.NotifyCanExecuteChanged();
            (PasteAllKeySettingsCommand as RelayCommand)?.NotifyCanExecuteChanged();
        }
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void ClickPublicLed(PublicLed publicLed)
    {
        var selectedInstance = publicLed;
        if (SelectedPublicLed != selectedInstance)
        {
            SelectedPublicLed = selectedInstance;
        }
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void ClickSection(Section section)
    {
        var selectedInstance = section;
        if (SelectedSection != selectedInstance)
        {
            SelectedSection = selectedInstance;
        }
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void CutLedSettings()
    {
        // Cut copies first, so the serialized buffer is filled. The source LED keeps its settings
        // here; only a reference to it is kept.
        CopyLedSettings();

        cutLed = SelectedLed;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void CopyLedSettings()
    {
        ledSetting = new Led
        {
            R = SelectedLed.R,
            G = SelectedLed.G,
            B = SelectedLed.B,
            Flags = SelectedLed.Flags,
            Times = SelectedLed.Times,
            Duty = SelectedLed.Duty,
            Slots = SelectedLed.Slots,
            KeyboardId = SelectedLed.KeyboardId,
            OffsetToLeft = SelectedLed.OffsetToLeft,
            OffsetToBottom = SelectedLed.OffsetToBottom,
            Width = SelectedLed.Width,
            Height = SelectedLed.Height
        }.Serialize();
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void PasteLedSettings()
    {
        // A copied string takes priority over the cut LED. Cut also copies, so after a cut both
        // are set and the string is used. At least one of them must be set before pasting.
        var led = Led.FromString(ledSetting ?? cutLed.Serialize());

        SelectedLed.R = led.R;
        SelectedLed.G = led.G;
        SelectedLed.B = led.B;
        SelectedLed.Flags = led.Flags;
        SelectedLed.Times = led.Times;
        SelectedLed.Duty = led.Duty;
        SelectedLed.Slots = led.Slots;
        SelectedLed.KeyboardId = led.KeyboardId;
        SelectedLed.OffsetToLeft = led.OffsetToLeft;
        SelectedLed.OffsetToBottom = led.OffsetToBottom;
        SelectedLed.Width = led.Width;
        SelectedLed.Height = led.Height;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void PasteAllLedSettings()
    {
        // The copied string is read once before the loop, so every target gets the same values.
        var led = Led.FromString(ledSetting ?? cutLed.Serialize());

        var selectedLed = SelectedLed;
        // Targets are excluded by Id, not by reference, so any other LED with the selected LED's
        // Id is also left untouched.
        foreach (var instance in Keyboard.Leds.Where(item => item?.Id != selectedLed.Id))
        {
            instance.R = led.R;
            instance.G = led.G;
            instance.B = led.B;
            instance.Flags = led.Flags;
            instance.Times = led.Times;
            instance.Duty = led.Duty;
            instance.Slots = led.Slots;
        }
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void CutKeySettings()
    {
        // As with LEDs, the serialized key buffer is filled first and the source key is only
        // remembered.
        CopyKeySettings();

        cutKey = SelectedKey;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void CopyKeySettings()
    {
        // Only LEDs whose SharedColorIteratorThreshold matches the selected key's are copied. At
        // least one must match, since Min throws on an empty sequence.
        var items = Keyboard.Leds.Where(e => e.SharedColorIteratorThreshold == SelectedKey.SharedColorIteratorThreshold).ToList();
        // Offsets are stored relative to the lowest left and bottom offsets of the group, so a
        // paste can shift them onto another key. For example, LEDs at left 40 and 55 are stored as
        // 0 and 15.
        var (minX, minY) = (items.Min(e => e.OffsetToLeft), items.Min(e => e.OffsetToBottom));
        keySetting = new Key
        {
            KeepDownState = SelectedKey.KeepDownState,
            ValueType = SelectedKey.ValueType,
            ImageType = SelectedKey.ImageType,
            KeyType = SelectedKey.KeyType,
            ReactionType = SelectedKey.ReactionType,
            SharedColorIteratorThreshold = SelectedKey.SharedColorIteratorThreshold,
            Leds = new System.Collections.ObjectModel.ObservableCollection<Led>(items.Select(e => new Led
            {
                R = e.R,
                G = e.G,
                B = e.B,
                Flags = e.Flags,
                Times = e.Times,
                Duty = e.Duty,
                Slots = e.Slots,
                KeyboardId = e.KeyboardId,
                SharedColorIteratorThreshold = SelectedKey.SharedColorIteratorThreshold,
                OffsetToLeft = e.OffsetToLeft - minX,
                OffsetToBottom = e.OffsetToBottom - minY,
                Width = e.Width,
                Height = e.Height
            }))
        }.Serialize();
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void PasteKeySettings()
    {
        var key = Key.FromString(keySetting ?? cutKey.Serialize());

        // This is the target's own origin. Stored relative offsets are added back to it, so LEDs
        // stored at 0 and 15 land at 100 and 115 on a key whose lowest left offset is 100. The key
        // must have at least one LED, because Min throws on an empty collection.
        var (minX, minY) = (SelectedKey.Leds.Min(e => e.OffsetToLeft), SelectedKey.Leds.Min(e => e.OffsetToBottom));

        for (var i = 0; i < SelectedKey.Leds.Count; i++)
        {
            // Source LEDs are matched by index. When the copied key has fewer LEDs than the
            // target, the remaining target LEDs all take the first copied LED. The copied key must
            // hold at least one LED, or First throws.
            var led = key.Leds.ElementAtOrDefault(i) ?? key.Leds.First();
            var instance = SelectedKey.Leds[i];
            instance.R = led.R;
            instance.G = led.G;
            instance.B = led.B;
            instance.Flags = led.Flags;
            instance.Times = led.Times;
            instance.Duty = led.Duty;
            instance.Slots = led.Slots;
            instance.KeyboardId = led.KeyboardId;
            instance.OffsetToLeft = led.OffsetToLeft + minX;
            instance.OffsetToBottom = led.OffsetToBottom + minY;
            instance.Width = led.Width;
            instance.Height = led.Height;
        }
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void PasteAllKeySettings()
    {
        var key = Key.FromString(keySetting ?? cutKey.Serialize());
        var selectedKey = SelectedKey;
        var instances = Keyboard.Keys.Where(item => item?.Id != selectedKey.Id).ToList();
        foreach (var instance in instances)
        {
            // Each target key is aligned to its own lowest offsets, not to the selected key's.
            // This keeps the pasted layout in place on every key.
            if (instance.Leds.Count == 0)
                continue;
            var (minX, minY) = (instance.Leds.Min(e => e.OffsetToLeft), instance.Leds.Min(e => e.OffsetToBottom));
            for (var i = 0; i < instance.Leds.Count; i++)
            {
                // Index matching and the fallback to the first LED work as in PasteKeySettings.
                var led = key.Leds.ElementAtOrDefault(i) ?? key.Leds.First();
                // The key-level fields get the same values on every pass of the inner loop. They
                // are only written for keys that have at least one LED.
                instance.KeepDownState = key.KeepDownState;
                instance.ValueType = key.ValueType;
                instance.ImageType = key.ImageType;
                instance.KeyType = key.KeyType;
                instance.ReactionType = key.ReactionType;
                instance.SharedColorIteratorThreshold = key.SharedColorIteratorThreshold;

                var keyInstance = instance.Leds[i];
                keyInstance.R = led.R;
                keyInstance.G = led.G;
                keyInstance.B = led.B;
                keyInstance.Flags = led.Flags;
                keyInstance.Times = led.Times;
                keyInstance.Duty = led.Duty;
                keyInstance.Slots = led.Slots;
                keyInstance.KeyboardId = led.KeyboardId;
                keyInstance.OffsetToLeft = led.OffsetToLeft + minX;
                keyInstance.OffsetToBottom = led.OffsetToBottom + minY;
                keyInstance.Width = led.Width;
                keyInstance.Height = led.Height;
            }
        }
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private static void LeftMove()
    {
        // This replaces the current fragment of the app-wide template. The command is static
        // because it touches no state of this view model.
        App.Instance.Template.Content.Current = App.Instance.RelatedTemplateFragments.LeftFragmentToken;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private static void RightMove()
    {
        App.Instance.Template.Content.Current = App.Instance.RelatedTemplateFragments.RightFragmentToken;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private static void UpMove()
    {
        App.Instance.Template.Content.Current = App.Instance.RelatedTemplateFragments.UpFragmentToken;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private static void DownMove()
    {
        App.Instance.Template.Content.Current = App.Instance.RelatedTemplateFragments.DownFragmentToken;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void Clear()
    {
        // The copy buffers for LEDs and keys are not reset, so a paste still works after Clear.
        keys.Clear();
        SelectedKey = null;
        SelectedLed = null;
        SelectedPublicLed = null;
        SelectedSection = null;
    }

    [RelayCommand(CanExecute = nameof(CanClickButton))]
    private void SetOrientation(EOrientation orientation)
    {
        // The move commands are re-queried after the orientation changes, so their enabled state
        // follows the new orientation.
        App.Instance.Orientation = orientation;
        (LeftMoveCommand as RelayCommand)?.NotifyCanExecuteChanged();
        (RightMoveCommand as RelayCommand)?.NotifyCanExecuteChanged();
        (UpMoveCommand as RelayCommand)?.NotifyCanExecuteChanged();
        (DownMoveCommand as RelayCommand)?.NotifyCanExecuteChanged();
    }

    [RelayCommand]
    public void LettersScale()
    {
        // Each call cycles the scale: Auto, then On, then Off, then back to Auto. Any other value
        // is left unchanged.
        switch (ScaleKeySettings.KeySettings.LetterTextScale)
        {
            case LetterTextScale.Auto:
                ScaleKeySettings.KeySettings.LetterTextScale = LetterTextScale.On;
                break;
            case LetterTextScale.On:
                ScaleKeySettings.KeySettings.LetterTextScale = LetterTextScale.Off;
                break;
            case LetterTextScale.Off:
                ScaleKeySettings.KeySettings.LetterTextScale = LetterTextScale.Auto;
                break;
        }
    }

    [RelayCommand]
    public void IncreaseFontSize()
    {
        // Each call adds a fixed step of 5. No upper bound is applied here.
        ScaleKeySettings.KeySettings.Scale += 5;
    }

    [RelayCommand]
    public void DecreaseFontSize()
    {
        // Each call subtracts a fixed step of 5. No lower bound is applied here.
        ScaleKeySettings.KeySettings.Scale -= 5;
    }

    [RelayCommand]
    private void PublicLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // When custom filtering is off, the node's visibility is left as the control set it.
        if (!PlateModel.PublicLedsFilter.CanApplyCustomFilter)
        {
            return;
        }

        switch (e.ColumnFieldName)
        {
            case nameof(PublicLed.Name):
                // The name column matches a case-insensitive substring. A node whose value is not
                // a string is hidden. Every other column stays visible, so only the name decides
                // the result.
                e.IsVisible = e.Value is string str && str.Contains(PlateModel.PublicLedsFilter.FilterTextBox, StringComparison.OrdinalIgnoreCase);
                break;

            default:
                e.IsVisible = true;
                break;
        }
    }

    [RelayCommand]
    private void EntryLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (!EntryLedsFilter.CanApplyCustomFilter)
        {
            return;
        }

        switch (e.ColumnFieldName)
        {
            case nameof(Led.Name):
                // This uses the same matching as the public LED filter, against the entry LED
                // filter text.
                e.IsVisible = e.Value is string str && str.Contains(EntryLedsFilter.FilterTextBox, StringComparison.OrdinalIgnoreCase);
                break;

            default:
                e.IsVisible = true;
                break;
        }
    }

    [RelayCommand]
    private void ExitLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (!ExitLedsFilter.CanApplyCustomFilter)
        {
            return;
        }

        switch (e.ColumnFieldName)
        {
            case nameof(Led.Name):
                // This uses the same matching as the public LED filter, against the exit LED
                // filter text.
                e.IsVisible = e.Value is string str && str.Contains(ExitLedsFilter.FilterTextBox, StringComparison.OrdinalIgnoreCase);
                break;

            default:
                e.IsVisible = true;
                break;
        }
    }

    [RelayCommand]
    private void GroupLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (!GroupLedsFilter.CanApplyCustomFilter)
        {
            return;
        }

        switch (e.ColumnFieldName)
        {
            case nameof(Led.Name):
                // This uses the same matching as the public LED filter, against the group LED
                // filter text.
                e.IsVisible = e.Value is string str && str.Contains(GroupLedsFilter.FilterTextBox, StringComparison.OrdinalIgnoreCase);
                break;

            default:
                e.IsVisible = true;
                break;
        }
    }

    [RelayCommand]
    private void GroupKeyNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (!GroupKeysFilter.CanApplyCustomFilter)
        {
            return;
        }

        switch (e.ColumnFieldName)
        {
            case nameof(Key.Name):
                // This uses the same matching as the public LED filter, against the group key
                // filter text.
                e.IsVisible = e.Value is string str && str.Contains(GroupKeysFilter.FilterTextBox, StringComparison.OrdinalIgnoreCase);
                break;

            default:
                e.IsVisible = true;
                break;
        }
    }

    #endregion
#endif
}
