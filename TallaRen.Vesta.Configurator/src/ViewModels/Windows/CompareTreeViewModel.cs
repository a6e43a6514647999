/*
 * Builds two side-by-side trees, a new and an old configuration, for a comparison window, and
 * cross-checks them for one of three cases: a device hierarchy, a keyboard, or a PooDevice. Each
 * constructor wraps the entities in CompareTreeElement items and fills NewCollection and
 * OldCollection. It then compares in both directions, so differences are marked on each side. An
 * element is marked by clearing Coincide and filling CompareMessage when its counterpart is
 * missing or its CRC or load text differs; nothing here sets Coincide back to true. IsNoCoincide
 * summarizes the root items, and ConfirmComparison closes the window with a true result.
 */
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;
using System.Collections.ObjectModel;
using Avalonia.Controls;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Configurator.Services;
using Device = TallaRen.Vesta.Vesta.DB.Entities.Devices.Device;
using Key = TallaRen.Vesta.Vesta.DB.Entities.Key;
using Led = TallaRen.Vesta.Vesta.DB.Entities.Led;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class CompareTreeViewModel : ViewModelBase
{
    [ObservableProperty] private bool isNew;

    /// <summary>
    /// Together with IsKeyboard this tells which constructor built the view model; the PooDevice
    /// constructor leaves both false.
    /// </summary>
    [ObservableProperty] private bool isCompareDevice;

    [ObservableProperty] private bool isKeyboard;

    [ObservableProperty] private ObservableCollection<CompareTreeElement> newCollection = [];

    [ObservableProperty] private ObservableCollection<CompareTreeElement> oldCollection = [];

    public CompareTreeViewModel(IEnumerable<Device> newDeviceCollection, Device oldRootDevice)
    {
        IsKeyboard = false;
        IsCompareDevice = true;
        NewCollection.AddRange(SetParentChildrenRelationship(newDeviceCollection));
        // Walks the whole hierarchy below the old root, root included, before inactive devices are
        // filtered out.
        var oldDevices = EnumerableEx.Return(oldRootDevice).Expand(d => d.Children).ToList();
        var activeOldDevices = oldDevices.Where(item => item.Active);
        OldCollection.AddRange(SetParentChildrenRelationship(activeOldDevices));
        // Only root elements of each collection, the Panel items, are passed to CompareDevice;
        // their children are not compared here.
        OldCollection.ForEach(item => CompareDevice(item, NewCollection));
        NewCollection.ForEach(item => CompareDevice(item, OldCollection));
    }

    /// <summary>
    /// Wraps every device and links each element under the element of its parent device, matched by
    /// reference. Only Panel elements are returned as roots. A parent missing from the input makes
    /// First throw. The result is a lazy Where over the built collection.
    /// </summary>
    private static IEnumerable<CompareTreeElement> SetParentChildrenRelationship(IEnumerable<Device> deviceCollection)
    {
        var cteCollection = new ObservableCollection<CompareTreeElement>();
        deviceCollection.ForEach(item =>
        {
            var cte = new CompareTreeElement(item.Svg, item.Priority) { SerialNumber = item.SerialNumber, Name = item.Name, AddressString = item.AddressString, TextForLoading = item.TextForLoading, Device = item };
            cteCollection.Add(cte);
        });
        foreach (var cte in cteCollection)
        {
            if (cte.Device?.Parent != null)
            {
                cteCollection.First(element => element.Device == cte.Device.Parent).Children.Add(cte);
            }
        }

        return cteCollection.Where(element => element.Device is Panel);
    }

    public CompareTreeViewModel(Keyboard newKeyboard, Keyboard oldKeyboard)
    {
        IsKeyboard = true;
        // Assigning the properties replaces the initial empty collections.
        NewCollection = BuildCollectionKeyboard(newKeyboard);
        OldCollection = BuildCollectionKeyboard(oldKeyboard);
        IsCompareDevice = false;
        NewCollection.ForEach(item => CompareKeyboard(item, oldKeyboard));
        OldCollection.ForEach(item => CompareKeyboard(item, newKeyboard));
    }

    public CompareTreeViewModel(PooDevice newPoo, PooDevice oldPoo)
    {
        // Each collection holds a single element here.
        NewCollection = BuildCollectionPoo(newPoo);
        OldCollection = BuildCollectionPoo(oldPoo);
        NewCollection.ForEach(item => ComparePoo(item, oldPoo));
        OldCollection.ForEach(item => ComparePoo(item, newPoo));
    }

    /// <summary>
    /// Computed on each read and looks only at root items; this class raises no change notification
    /// for it.
    /// </summary>
    public bool IsNoCoincide => NewCollection.Any(item => !item.Coincide) || OldCollection.Any(item => !item.Coincide);

    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs e)
    {
        // Sorting is delegated entirely to CustomSortDeviceGrid.
        CustomSortDeviceGrid.CustomSort(e);
    }

    /// <summary>
    /// Produces a flat list whose Ids encode kind plus address, so ParentId strings can point at
    /// them; for example, a section at address 2 gets "Section2". The second constructor argument
    /// is a priority: root 0, section 4, public LED 3, LED 2, key 0.
    /// </summary>
    private static ObservableCollection<CompareTreeElement> BuildCollectionKeyboard(Keyboard keyboard)
    {
        var collection = new ObservableCollection<CompareTreeElement>
        {
            new(keyboard.Svg, 0) { Id = keyboard.ElementId, ParentId = keyboard.ParentElementId, Name = keyboard.Device.TextForLoading, KeyboardElement = keyboard, SerialNumber = keyboard.Device.SerialNumber }
        };
        keyboard.Sections.ForEach(item =>
        {
            collection.Add(new(item.Svg, 4) { Id = $"{nameof(Section)}{item.Address}", ParentId = item.ParentElementId, Name = item.Name, Address = item.Address, KeyboardElement = item });
        });
        keyboard.PublicLeds.ForEach(item =>
        {
            // Only the first public LED of each Type is added, so two LEDs of the same type yield
            // one element.
            if (collection.Count(it => it.Id == $"{nameof(PublicLed)}{item.Type}") == 0)
                collection.Add(new(item.Svg, 3) { Id = $"{nameof(PublicLed)}{item.Type}", ParentId = item.ParentElementId, Name = item.Name, Address = (int)item.Type, KeyboardElement = item });
        });
        keyboard.Leds.ForEach(item =>
        {
            collection.Add(new(item.Svg, 2) { Id = $"{nameof(Led)}{item.Address}", ParentId = item.ParentElementId, Name = item.Name, Address = item.Address, KeyboardElement = item });
        });
        keyboard.Keys.ForEach(item =>
        {
            collection.Add(new(item.Svg, 0)
            {
                Id = $"{nameof(Key)}{item.Type}{item.Address}",
                ParentId = (item.Type <= EKeyType.StaticKey ? item.ParentElementId : $"{nameof(Section)}{item.Address}")!,
                Name = item.Name,
                Address = item.Address,
                KeyboardElement = item
            });
        });
        return collection;
    }

    private static ObservableCollection<CompareTreeElement> BuildCollectionPoo(Device poo)
    {
        return new()
        {
            new(poo.Svg, 0) { SerialNumber = poo.SerialNumber, Name = poo.Name, AddressString = poo.AddressString, TextForLoading = poo.TextForLoading, Device = poo }
        };
    }

    private static void CompareDevice(CompareTreeElement elementA, IReadOnlyCollection<CompareTreeElement> elements)
    {
        CompareTreeElement? elementB;
        // Serials that parse to an integer below 100, such as "7", are matched within their
        // parent. The parent element is found by the parent's serial, and then the child with the
        // same serial is looked up among that parent device's children. Other serials, such as
        // "123456" or non-numeric ones, are matched directly across elements.
        if (int.TryParse(elementA.SerialNumber, out int deviceSerialNumber) && deviceSerialNumber < 100)
        {
            if (elementA.Device?.Parent != null)
            {
                var parentElement = elements.FirstOrDefault<CompareTreeElement>(i => i.SerialNumber == elementA.Device.Parent.SerialNumber);
                var device = parentElement?.Device?.Children.FirstOrDefault(i => i.SerialNumber == elementA.SerialNumber);
                // No parent match or no such child means the element has no counterpart, so it is
                // flagged and comparison stops.
                if (device == null)
                {
                    elementA.Coincide = false;
                    return;
                }
                if (elementA.Device.TextForLoading != device.TextForLoading)
                {
                    elementA.Coincide = false;
                }
                // The wrapper of the found device is looked up so the checks below work on
                // elements.
                elementB = elements.FirstOrDefault(i => i.Device?.SerialNumber == device.SerialNumber);
            }
            else
            {
                elementB = elements.FirstOrDefault(i => i.SerialNumber == elementA.SerialNumber);
            }
        }
        else
        {
            elementB = elements.FirstOrDefault(i => i.SerialNumber == elementA.SerialNumber);
        }

        if (elementB == null)
        {
            elementA.Coincide = false;
            return;
        }

        // Flags only accumulate, so this check still runs when the load text was already found
        // different above.
        if (elementA.Device?.TextForLoading != elementB.Device?.TextForLoading)
        {
            elementA.Coincide = false;
        }

        // Power supplies are judged only by presence and load text; their CRC is not compared, so
        // they get no CompareMessage.
        if (elementA.Device?.Type is { } type && type.IsPowerSupply())
        {
            return;
        }

        if (!Compare(elementA.Device, elementB.Device, elementA))
        {
            elementA.CompareMessage = elementA.Device?.GetNoCompareMessage(elementB.Device) ?? string.Empty;
        }
    }

    /// <summary>
    /// Counterparts are found in the other keyboard by Address for LEDs and sections, by Type for
    /// public LEDs, and by Address and Type together for keys. A missing counterpart reaches
    /// Compare as null.
    /// </summary>
    private static void CompareKeyboard(CompareTreeElement element, Keyboard keyboard)
    {
        switch (element.KeyboardElement)
        {
            case Keyboard newKeyboard:
                if (!Compare(newKeyboard, keyboard, element))
                {
                    element.CompareMessage = newKeyboard.GetNoCompareMessage(keyboard);
                }

                if (newKeyboard.Device.TextForLoading != keyboard.Device.TextForLoading)
                {
                    element.Coincide = false;
                }

                break;
            case Led newLed:
                var led = keyboard.Leds.FirstOrDefault(item => item.Address == newLed.Address);
                if (!Compare(newLed, led, element))
                {
                    element.CompareMessage = newLed.GetNoCompareMessage(led);
                }

                break;
            case PublicLed newPublicLed:
                var publicLed = keyboard.PublicLeds.FirstOrDefault(item => item.Type == newPublicLed.Type);
                if (!Compare(newPublicLed, publicLed, element))
                {
                    element.CompareMessage = newPublicLed.GetNoCompareMessage(publicLed);
                }

                break;
            case Section newSection:
                var section = keyboard.Sections.FirstOrDefault(item => item.Address == newSection.Address);
                if (!Compare(newSection, section, element))
                {
                    element.CompareMessage = newSection.GetNoCompareMessage(section);
                }

                break;
            case Key newKey:
                var key = keyboard.Keys.FirstOrDefault(item => item.Address == newKey.Address && item.Type == newKey.Type);
                if (!Compare(newKey, key, element))
                {
                    element.CompareMessage = newKey.GetNoCompareMessage(key);
                }

                break;
            // An element of any unrecognized kind is always marked as not coinciding.
            default:
                element.Coincide = false;
                break;
        }
    }

    private static void ComparePoo(CompareTreeElement element, PooDevice poo)
    {
        if (!Compare(element.Device, poo, element))
        {
            element.CompareMessage = ((PooDevice)element.Device!).GetNoCompareMessage(poo);
            element.Coincide = false;
        }

        // Each client on this side whose CRC matches no client CRC on the other side yields one
        // message with its IpClient.
        var incorrectClients = ((PooDevice?)element.Device)!.PooClients.Where(c1 => !poo.PooClients.Any(c2 => c2.GetCRC() == c1.GetCRC())).Select(c1 => "нет совпадения с клиентом IP - " + c1.IpClient).ToList();
        if (incorrectClients.Count == 0)
        {
            return;
        }

        element.Coincide = false;
        incorrectClients.ForEach(msg =>
        {
            // Messages are appended with no separator, after any message set above.
            element.CompareMessage += msg;
        });
    }

    /// <summary>
    /// CRCs are compared through null propagation, so two null entities count as equal. On a
    /// mismatch, Coincide is cleared and the assigned false is returned as the result.
    /// </summary>
    private static bool Compare(Entity? objectA, Entity? objectB, CompareTreeElement element)
    {
        if (objectA?.GetCRC() == objectB?.GetCRC())
        {
            return true;
        }

        return element.Coincide = false;
    }

    [RelayCommand]
    private void ConfirmComparison(Window window)
    {
        // The true result lets the code that opened the dialog know the comparison was confirmed.
        window.Close(true);
    }
}
