/*
 * Commands for the keyboard editing screen that work on the profile returned by
 * VestaDataContext.GetCurrentProfile(). They place clicked LEDs, keys and sections into properties
 * named by address, move LED and key settings through a cut/copy/paste slot, shift program keys
 * between sections, resize LED settings and filter tree-list nodes. Copy and Cut fill
 * CopyLedSetting or CopyKeySetting from the current selection, and the paste commands read from
 * that slot, so a copy has to come first. Several commands change the profile's entities in place
 * and then raise OnPropertyChanged(null) so every binding re-reads. The IsFree change handlers
 * make setting one of Section16, Section2 and Section4 free clear the other two.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Component;
using TallaRen.Vesta.Common.Component.Attributes;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.ViewModels;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

[Singleton(ServiceLifetime.Transient)]
public sealed partial class KeyboardViewModel : ElementNavBarViewModel
{
    [RelayCommand]
    private void OnTouchMemory()
    {
        // Switches all LEDs for arguments 2 and 3 off, then on for half a second, then off again;
        // the two Thread.Sleep calls block the calling thread for about one second in total.
        VestaSdk.VestaSdk.SetAllLeds(2, false);
        VestaSdk.VestaSdk.SetAllLeds(3, false);
        System.Threading.Thread.Sleep(500);
        VestaSdk.VestaSdk.SetAllLeds(2, true);
        VestaSdk.VestaSdk.SetAllLeds(3, true);
        System.Threading.Thread.Sleep(500);
        VestaSdk.VestaSdk.SetAllLeds(2, false);
        VestaSdk.VestaSdk.SetAllLeds(3, false);
    }

    [RelayCommand]
    private void ClickLed(Led item)
    {
        // The target property is found by a name built from the address, so an LED with Address 5
        // is stored in Led5; a property with that exact name must exist on this class, otherwise
        // GetProperty returns null.
        GetType().GetProperty($"Led{item.Address}").SetValue(this, item);
    }

    [RelayCommand]
    private void ClickKey(Key item)
    {
        // Only Program keys are routed by address, so Address 3 goes to Key3. Reset and Test each
        // have one fixed property, the other listed types are ignored, and any enum value not
        // listed throws ArgumentOutOfRangeException.
        switch (item.Type)
        {
            case EKeyType.Program:
                GetType().GetProperty($"Key{item.Address}").SetValue(this, item);
                break;
            case EKeyType.Reset:
                KeyReset = item;
                break;
            case EKeyType.Test:
                KeyTest = item;
                break;
            case EKeyType.Empty:
            case EKeyType.Program2:
            case EKeyType.BackLight:
            case EKeyType.Dynamic:
            case EKeyType.DynamicContinuously:
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    [RelayCommand]
    private void ClickPublicLed(PublicLed item)
    {
        // Nothing is stored here: the command only raises a change notification for the property
        // named after the LED type, so a PublicLed whose Type equals ELedType.Memory raises
        // LedMemory.
        OnPropertyChanged($"Led{(ELedType)item.Type}");
    }

    [RelayCommand]
    private void ClickSection(Section item)
    {
        // Uses the same name lookup as ClickLed, so a section with Address 2 is assigned to
        // Section2.
        GetType().GetProperty($"Section{item.Address}").SetValue(this, item);
    }
    
    [RelayCommand(CanExecute = nameof(CanCutLedSettings))]
    private void CutLedSettings()
    {
        // The selection is moved into the copy slot and then cleared, so after a cut only
        // CopyLedSetting refers to that setting.
        CopyLedSetting = SelectedLedSetting;
        SelectedLedSetting = null;
    }

    [RelayCommand(CanExecute = nameof(CanCopyLedSettings))]
    private void CopyLedSettings()
    {
        CopyLedSetting = SelectedLedSetting;
    }


    [RelayCommand(CanExecute = nameof(CanPasteLedSettings))]
    private void PasteLedSettings()
    {
        // Copies six fields from the slot onto the selection, leaving every other field as it was;
        // the null-forgiving operators assume both SelectedLedSetting and CopyLedSetting are set
        // when the command runs.
        SelectedLedSetting!.Color = CopyLedSetting!.Color;
        SelectedLedSetting.ReactionType = CopyLedSetting.ReactionType;
        SelectedLedSetting.ReactionTimeType = CopyLedSetting.ReactionTimeType;
        SelectedLedSetting.IsDependentFromControllerReturn = CopyLedSetting.IsDependentFromControllerReturn;
        SelectedLedSetting.Time = CopyLedSetting.Time;
        SelectedLedSetting.Brightness = CopyLedSetting.Brightness;
    }

    [RelayCommand(CanExecute = nameof(CanPasteLedSettings))]
    private void PasteAllLedSettings()
    {
        var ls = VestaDataContext.GetCurrentProfile().LedSettings;
        
        // Every LED setting of the profile except the copy source itself receives the same six
        // fields; the selected setting is not excluded, so it is overwritten too.
        foreach (var item in ls.Where(x => x != CopyLedSetting))
        {
            item.Color = CopyLedSetting!.Color;
            item.ReactionType = CopyLedSetting.ReactionType;
            item.ReactionTimeType = CopyLedSetting.ReactionTimeType;
            item.IsDependentFromControllerReturn = CopyLedSetting.IsDependentFromControllerReturn;
            item.Time = CopyLedSetting.Time;
            item.Brightness = CopyLedSetting.Brightness;
        }
    }
    
    [RelayCommand(CanExecute = nameof(CanCutKeySettings))]
    private void CutKeySettings()
    {
        // Works like the LED cut: the key selection moves into CopyKeySetting and is then cleared.
        CopyKeySetting = SelectedKeySetting;
        SelectedKeySetting = null;
    }

    [RelayCommand(CanExecute = nameof(CanCopyKeySettings))]
    private void CopyKeySettings()
    {
        CopyKeySetting = SelectedKeySetting;
    }

    [RelayCommand(CanExecute = nameof(CanPasteKeySettings))]
    private void PasteKeySettings()
    {        
        // Nothing is pasted when either side is missing, or when either side's Address is Empty,
        // Dynamic or DynamicContinuously, so these key kinds never give or receive settings.
        if (
                SelectedKeySetting == null 
                || CopyKeySetting == null
                ||  SelectedKeySetting.Address == EKeyType.Empty 
                || SelectedKeySetting.Address == EKeyType.Dynamic 
                || SelectedKeySetting.Address == EKeyType.DynamicContinuously
                || CopyKeySetting.Address == EKeyType.Empty 
                || CopyKeySetting.Address == EKeyType.Dynamic 
                || CopyKeySetting.Address == EKeyType.DynamicContinuously
        ) return;

        // Thirteen fields are copied, the same set that PasteAllKeySettings writes, so the two
        // lists have to change together.
        SelectedKeySetting!.ReactionType = CopyKeySetting!.ReactionType;
        SelectedKeySetting.Brightness = CopyKeySetting.Brightness;
        SelectedKeySetting.Period = CopyKeySetting.Period;
        SelectedKeySetting.PeriodOnBrightness = CopyKeySetting.PeriodOnBrightness;
        SelectedKeySetting.PeriodOffBrightness = CopyKeySetting.PeriodOffBrightness;
        SelectedKeySetting.PwmFunction = CopyKeySetting.PwmFunction;
        SelectedKeySetting.AmplitudeA = CopyKeySetting.AmplitudeA;
        SelectedKeySetting.AmplitudeB = CopyKeySetting.AmplitudeB;
        
        SelectedKeySetting.Time = CopyKeySetting.Time;
        SelectedKeySetting.WarnPeriod = CopyKeySetting.WarnPeriod;
        SelectedKeySetting.FastChange = CopyKeySetting.FastChange;
        SelectedKeySetting.SmoothChange = CopyKeySetting.SmoothChange;
        SelectedKeySetting.IsCheckVoltageCable = CopyKeySetting.IsCheckVoltageCable;
    }

    [RelayCommand(CanExecute = nameof(CanPasteKeySettings))]
    private void PasteAllKeySettings()
    {
        var ls = VestaDataContext.GetCurrentProfile().KeySettings;

        // Unlike PasteKeySettings, only the copy source is checked here, because the targets are
        // filtered in the loop below instead.
        if (
            CopyKeySetting == null
            || CopyKeySetting.Address == EKeyType.Empty 
            || CopyKeySetting.Address == EKeyType.Dynamic 
            || CopyKeySetting.Address == EKeyType.DynamicContinuously
        ) return;
        
        // Targets every key setting except the current selection and the Empty, Dynamic and
        // DynamicContinuously addresses; the copy source is included and is rewritten with its own
        // values.
        foreach (var item in ls.Where(x => 
                     x != SelectedKeySetting 
                     && x.Address != EKeyType.Empty 
                     && x.Address != EKeyType.Dynamic 
                     && x.Address != EKeyType.DynamicContinuously))
        {
            item.ReactionType = CopyKeySetting.ReactionType;
            item.Brightness = CopyKeySetting.Brightness;
            item.Period = CopyKeySetting.Period;
            item.PeriodOnBrightness = CopyKeySetting.PeriodOnBrightness;
            item.PeriodOffBrightness = CopyKeySetting.PeriodOffBrightness;
            item.PwmFunction = CopyKeySetting.PwmFunction;
            item.AmplitudeA = CopyKeySetting.AmplitudeA;
            item.AmplitudeB = CopyKeySetting.AmplitudeB;
            
            item.Time = CopyKeySetting.Time;
            item.WarnPeriod = CopyKeySetting.WarnPeriod;
            item.FastChange = CopyKeySetting.FastChange;
            item.SmoothChange = CopyKeySetting.SmoothChange;
            item.IsCheckVoltageCable = CopyKeySetting.IsCheckVoltageCable;
        }
    }
    
    
    [RelayCommand]
    private void LeftMove()
    {
        // Left and right step by one position in Sections, while up and down step by eight;
        // MoveKeys does the bounds checking.
        MoveKeys(-1);
    }

    [RelayCommand]
    private void RightMove()
    {
        MoveKeys(1);
    }

    [RelayCommand]
    private void UpMove()
    {
        MoveKeys(-8);
    }

    [RelayCommand]
    private void DownMove()
    {
        MoveKeys(8);
    }

    [RelayCommand]
    private void Clear()
    {
        // The three sections' IsFree flags are reset first; setting them to false makes the IsFree
        // handlers do nothing, since they only act on true.
        if (Section16 != null) Section16.IsFree = false;
        if (Section2 != null) Section2.IsFree = false;
        if (Section4 != null) Section4.IsFree = false;
        
        var keys = VestaDataContext.GetCurrentProfile().Keyboard.Keys;

        foreach (var item in keys.Where(x => x.Type == EKeyType.Program 
                                             || x.Type == EKeyType.Program2))
        {
            // Every Program and Program2 key goes back to section Zero, the section that
            // LettersScale looks for.
            item.SectionAddress = (int)ESection.Zero;
        }
        // A null property name tells bindings that all properties changed; SaveDataAsync is called
        // without await, so the command can return before saving completes.
        OnPropertyChanged(null);
        VestaDataContext.SaveDataAsync();
    }

    [RelayCommand]
    private void SetOrientation(EOrientation e)
    {
        var ls = VestaDataContext.GetCurrentProfile().LedSettings;

        foreach (var item in ls)
        {
            // Orientation is set on every LED setting of the profile, not only on the selected
            // one.
            item.Orientation = e;
        }
        OnPropertyChanged(null);
    }

    [RelayCommand]
    private void LettersScale()
    {
        var kb = VestaDataContext.GetCurrentProfile().Keyboard;
        
        // The query is lazy, so each Program or Program2 key still in section Zero gets its own
        // MessageBox.Show prompt as the loop reaches it. Keys answered Yes or YesAll have Name and
        // Symbol emptied, and any other answer leaves the key as it is.
        foreach (var item in from item in kb.Keys
                 where item.Type == EKeyType.Program || item.Type == EKeyType.Program2
                 where item.SectionAddress == (int)ESection.Zero
                 let res = MessageBox.Show("Применить текущие параметры для ключа: " + item.Name, "Да", "Отмена",
                     "Для всех ключей")
                 where res is EMessageBoxResult.Yes or EMessageBoxResult.YesAll
                 select item)
        {
            item.Name = "";
            item.Symbol = "";
        }
        SelectedKeySetting = null;
        OnPropertyChanged(null);
    }
    
    [RelayCommand]
    private void IncreaseFontSize()
    {
        foreach (var ls in VestaDataContext.GetCurrentProfile().LedSettings)
        {

            // Sets the size cap by LED type: 60 for Memory and Control, and 150 for Symbols and
            // every other type.
            double max = (ELedType)ls.Led.Type switch
            {
                ELedType.Symbols => 150,
                ELedType.Memory or ELedType.Control => 60,
                _ => 150
            };

            // A setting stops growing once either side reaches the cap; for example, a Memory LED
            // at 59×59 becomes 60×60 and is skipped on the next call. Each step grows both sides
            // by one and moves Left and Top back by one.
            if (ls.Width >= max || ls.Height >= max) continue;
            
            ls.Width++;
            ls.Height++;
            ls.Led.Left--;
            ls.Led.Top--;
        }
        SelectedLedSetting = null;
        OnPropertyChanged(null);
    }
    
    [RelayCommand]
    private void DecreaseFontSize()
    {
        foreach (var ls in VestaDataContext.GetCurrentProfile().LedSettings)
        {
            // Settings with a zero side are skipped, so a side of 1 shrinks to 0 once and then
            // stays there; Left and Top move forward by one, mirroring the growth step.
            if (ls.Width == 0 || ls.Height == 0) continue;
            
            ls.Width--;
            ls.Height--;
            ls.Led.Left++;
            ls.Led.Top++;
        }
        SelectedLedSetting = null;
        OnPropertyChanged(null);
    }
    
    private void MoveKeys(int step)
    {
        // SectionAddress is used as an index into Sections, and the key takes the Address of the
        // section at index plus step. For example, a key at 3 moved with step 8 goes to the
        // section at index 11, and keys whose new index falls outside Sections stay where they
        // are.
        var keys = VestaDataContext.GetCurrentProfile().Keyboard.Keys;

        // ToList takes a snapshot of the matching keys before any SectionAddress is changed.
        foreach (var item in keys.Where(x => x.Type == EKeyType.Program || x.Type == EKeyType.Program2).ToList())
        {
            var index = item.SectionAddress + step;
            if (index < 0 || index >= Sections.Count()) continue;
            var section = Sections.ElementAt(index);
            item.SectionAddress = section.Address;
        }

        foreach (var item in keys.Where(x => x.Type == EKeyType.Dynamic).ToList())
        {
            var index = item.SectionAddress + step;

            // Dynamic keys use a fixed range of 0 to 16 instead of the count of Sections, so
            // Sections needs at least 17 entries for ElementAt to succeed here.
            if (0 <= index && index <= 16)
            {
                var section = Sections!.ElementAt(index);
                item.SectionAddress = section.Address;
            }
        }
        OnPropertyChanged(null);
        VestaDataContext.SaveDataAsync();
    }

    [RelayCommand]
    private void PublicLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // Only PublicLed rows are decided here. Memory LEDs are always shown, and other rows are
        // shown only when both flags from RecurseFilterEventArgs are true.
        if (e.Node.Row is not PublicLed publicLed) return;
        
        e.Result = TreeListCustomNodeFilterResult.Continue;
        e.Handled = true;
                    
        if (publicLed.Type == (int)ELedType.Memory)
        {
            e.Visible = true;
            return;
        }

        (bool, bool) visibleOneAndVisibleAll = RecurseFilterEventArgs((PublicLed)publicLed, e);
        e.Visible = visibleOneAndVisibleAll.Item1 && visibleOneAndVisibleAll.Item2;
    }
    
    private (bool, bool) RecurseFilterEventArgs(PublicLed pl, TreeListCustomNodeFilterEventArgs e)
    {
        // visibleOne is true when this LED's own setting reacts with Blink, On or Wink, and
        // visibleAll is true when every setting sharing its LED type does. First throws
        // InvalidOperationException if the profile has no setting for this LED.
        var vesta = VestaDataContext.GetCurrentProfile();
        var f1 = vesta.LedSettings.First(item => item.Led == pl);
        IEnumerable<LedSetting>? f2 = vesta.LedSettings.Where(item => item.Led.Type == pl.Type);

        var visibleOne = f1 is { ReactionType: ELedReactionType.Blink or ELedReactionType.On or ELedReactionType.Wink }; 
        var visibleAll = f2.All(item => item.ReactionType is ELedReactionType.Blink or ELedReactionType.On or ELedReactionType.Wink);
        

        // When the node's parent is tagged with an ELedType, the sibling row matching GetPublicLed
        // for that type is found; if it is a different row, its result replaces this row's own.
        if (e.Node.Parent?.Tag is not ELedType type) return (visibleOne, visibleAll);
        var item = e.Node.Parent.ElementCollection.First(c => GetPublicLed((int)type).Equals((PublicLed)c.Row));
        if (f2 != null && !ReferenceEquals(item.Row, pl))
        {
            var pair = RecurseFilterEventArgs((PublicLed)item.Row, e);
            (visibleOne, visibleAll) = pair;
        }

        return (visibleOne, visibleAll);
    }
    
    [RelayCommand]
    private void EntryLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (e.Node.Row is not LedSetting ls) return;

        e.Result = TreeListCustomNodeFilterResult.Continue;
        e.Handled = true;

        // Shows Symbols, Memory and Control LEDs plus the entry ring type; ExitLedNodeFilter
        // differs only in using the exit ring type.
        e.Visible = ls.Led.Type is (int)ELedType.Symbols or (int)ELedType.Memory
            or (int)ELedType.Control or (int)ELedType.OtherEntryRingLed;
    }
    
    [RelayCommand]
    private void ExitLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (e.Node.Row is not LedSetting ls) return;

        e.Result = TreeListCustomNodeFilterResult.Continue;
        e.Handled = true;

        e.Visible = ls.Led.Type is (int)ELedType.Symbols or (int)ELedType.Memory
            or (int)ELedType.Control or (int)ELedType.OtherExitRingLed;
    }
    
    [RelayCommand]
    private void GroupLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (e.Node.Row is not LedSetting ls) return;

        e.Result = TreeListCustomNodeFilterResult.Continue;
        e.Handled = true;

        // Group views show only Control and Memory LEDs, and GroupKeyNodeFilter shows only Reset
        // and Test keys.
        e.Visible = ls.Led.Type is (int)ELedType.Control or (int)ELedType.Memory;
    }
    
    [RelayCommand]
    private void GroupKeyNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        if (e.Node.Row is not Key k) return;

        e.Result = TreeListCustomNodeFilterResult.Continue;
        e.Handled = true;

        e.Visible = k.Type is EKeyType.Reset or EKeyType.Test;
    }

    partial void OnSection16IsFreeChanged(bool value)
    {
        // Setting one of Section16, Section2 and Section4 free clears the other two, so at most
        // one stays free after each change; the null-forgiving operators assume all three sections
        // are set.
        if (value && Section2!.IsFree) Section2.IsFree = false;
        if (value && Section4!.IsFree) Section4.IsFree = false;
    }

    partial void OnSection2IsFreeChanged(bool value)
    {
        if (value && Section16!.IsFree) Section16.IsFree = false;
        if (value && Section4!.IsFree) Section4.IsFree = false;
    }

    partial void OnSection4IsFreeChanged(bool value)
    {
        if (value && Section2!.IsFree) Section2.IsFree = false;
        if (value && Section16!.IsFree) Section16.IsFree = false;
    }
}
