/*
 * Configures a tree-list picker for keyboard elements and supplies the per-node device icons it
 * shows. Three icon groups are built in the constructor, one per vendor/product id pair, each with
 * its own image. Assigning KnownDevices or SupportedDeviceModes fills those groups with
 * index-to-image entries. BuildItemsSelector builds the tree list: it takes rows from the
 * enclosing combo editor, picks icons through the window's "ImageSelector" resource, sends custom
 * column sorting to the view model, and adds five columns. Cell templates come from
 * CreateCellTemplate.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;

using CommunityToolkit.Mvvm.Input;

using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;

using PC.CommonInterfaces;

using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.ProgrammingStandard.BaseClasses;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardElementWindow : MxWindow
{
    /// <summary>
    /// Each Vid/Pid pair below builds one icon group and is the key that picks its 128x128 icon.
    /// </summary>
    private const int ComputerVid = 0x00;
    private const int ComputerPid = 0x20;
    private const int UsbhidGadgetVid = 0x1209;
    private const int UsbhidGadgetPid = 0x0001;
    private const int IvSpiGadgetVid = 0x0110;
    private const int IvSpiGadgetPid = 0x0001;
    private readonly Image _computerImage;
    /// <summary>
    /// The order matters: index 0 is the computer group, 1 the USB HID gadget group and 2 the SPI
    /// gadget group, and both setters rely on these positions.
    /// </summary>
    private readonly ReadOnlyCollection<NodeImageInfo> _images;
    private readonly Image _ivSpiGadgetImage;
    private readonly Image _usbhidGadgetImage;
    private ConcurrentDictionary<Guid, IKeyboardSupportedDevice> _knownDevices;
    private ConcurrentDictionary<(int Vid, int Pid), IKeyboardSupportedDeviceMode[]> _supportedDeviceModes;

    public EditKeyboardElementWindow()
    {
        InitializeComponent();

        _images = new ReadOnlyCollection<NodeImageInfo>(
        [
            CreateNodeImageInfo(ComputerVid, ComputerPid, out _computerImage),
            CreateNodeImageInfo(UsbhidGadgetVid, UsbhidGadgetPid, out _usbhidGadgetImage),
            CreateNodeImageInfo(IvSpiGadgetVid, IvSpiGadgetPid, out _ivSpiGadgetImage)
        ]);
    }

    public ConcurrentDictionary<Guid, IKeyboardSupportedDevice> KnownDevices
    {
        // The getter is private, so callers can only assign the dictionary, which is what fills
        // the icon entries.
        private get => _knownDevices;

        set
        {
            _knownDevices = value;
            // The explicit cast means every value must be a Device, or the loop throws
            // InvalidCastException. Each device index is mapped to the computer icon.
            foreach (Device device in value.Values)
            {
                _images[0].Images.Add(new IndexedImage
                {
                    Index = device.Index,
                    Value = _computerImage
                });
            }
        }
    }

    public ConcurrentDictionary<(int Vid, int Pid), IKeyboardSupportedDeviceMode[]> SupportedDeviceModes
    {
        private get => _supportedDeviceModes;

        set
        {
            _supportedDeviceModes = value;
            // The two gadget groups are emptied first, so assigning the property again replaces
            // their entries instead of adding to them.
            _images[1].Images.Clear();
            _images[2].Images.Clear();

            // First throws if no key matches, so the dictionary must hold both gadget pairs. A
            // missing pair fails before any entries are added.
            var usbhidGadget = value.Keys.First(static i => i is { Vid: UsbhidGadgetVid, Pid: UsbhidGadgetPid });
            var ivSpiGadget = value.Keys.First(static i => i is { Vid: IvSpiGadgetVid, Pid: IvSpiGadgetPid });
            // Each mode of the USB HID gadget is mapped by its Index to that gadget's icon, for
            // example mode index 3 gets _usbhidGadgetImage.
            foreach (IKeyboardSupportedDeviceMode deviceMode in value[(usbhidGadget.Vid, usbhidGadget.Pid)])
            {
                _images[1].Images.Add(new IndexedImage
                {
                    Index = deviceMode.Index,
                    Value = _usbhidGadgetImage
                });
            }

            foreach (IKeyboardSupportedDeviceMode deviceMode in value[(ivSpiGadget.Vid, ivSpiGadget.Pid)])
            {
                _images[2].Images.Add(new IndexedImage
                {
                    Index = deviceMode.Index,
                    Value = _ivSpiGadgetImage
                });
            }
        }
    }

    /// <summary>
    /// Returns the group descriptor and, through the out parameter, the Image control that the
    /// setters later reuse for every entry of that group.
    /// </summary>
    private static NodeImageInfo CreateNodeImageInfo(int vid, int pid, out Image image)
    {
        // The callback writes the vid and then the pid into the output list it is given.
        var nodeImageInfo = new NodeImageInfo(output =>
        {
            output.Add(vid);
            output.Add(pid);
        }, 0);

        // The icon is looked up by the same vid/pid pair that identifies the group.
        image = new Image
        {
            Source = ImageLoaders.DevicesIcons128X128[(VID: vid, PID: pid)]
        };

        return nodeImageInfo;
    }

    private TreeListControl BuildItemsSelector(INameScope nameScope)
    {
        // Rows nest by ElementGuid/ParentGuid. Check boxes together with multiple selection let
        // several elements be chosen at once.
        var treeList = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            AllowColumnMoving = false,
            KeyFieldName = "ElementGuid",
            ParentFieldName = "ParentGuid",
            ShowNodeCheckBoxes = true,
            SelectionMode = RowSelectionMode.Multiple,
            ShowNodeImages = true
        };
        // Registration lets the template that owns this control find it by the PART_ItemsSelector
        // name.
        treeList.RegisterInNameScope(nameScope);

        // The rows are not set here. They come from the ItemsSource of the nearest
        // GridComboBoxEditor ancestor.
        treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(GridComboBoxEditor)
            }
        });
        // The image selector is a resource of this window, so this method has to run on a window
        // whose resources contain "ImageSelector".
        treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

        var customSortCommandAction = new InvokeCommandAction
        {
            PassEventArgsToCommand = true
        };
        // The command is resolved through the element named EditKeyboard in this window's name
        // scope, not through the tree list's own DataContext.
        customSortCommandAction.Bind(InvokeCommandActionBase.CommandProperty, new Binding("DataContext.CustomSortCommand")
        {
            ElementName = "EditKeyboard",
            NameScope = new WeakReference<INameScope?>(Avalonia.Controls.NameScope.GetNameScope(this))
        });

        // Each CustomColumnSort event runs the command with its event args, so the view model
        // decides the order of the Address column.
        var customColumnSortTrigger = new EventTriggerBehavior
        {
            EventName = "CustomColumnSort"
        };
        customColumnSortTrigger.Actions.Add(customSortCommandAction);
        Interaction.GetBehaviors(treeList).Add(customColumnSortTrigger);

        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Type,
            FieldName = "Name",
            Width = new GridLength(1, GridUnitType.Star),
            ReadOnly = true
        });
        // SortMode.Custom makes this column's ascending order come from the CustomColumnSort
        // handler wired up above.
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Address,
            FieldName = "AddressString",
            ReadOnly = true,
            Width = new GridLength(0.5, GridUnitType.Star),
            SortMode = SortMode.Custom,
            SortDirection = ListSortDirection.Ascending
        });
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.TextForLoading,
            FieldName = "TextForLoading",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCellTemplate("Row.Device.TextForLoading")
        });
        // The count columns show the collection's Count through a template, while FieldName still
        // names the collection itself.
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkLedsCount,
            FieldName = "LedsDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCellTemplate("Row.LedsDevices.Count")
        });
        treeList.Columns.Add(new TreeListColumn
        {
            Header = ResManager.LinkKeysCount,
            FieldName = "KeysDevices",
            Width = new GridLength(1, GridUnitType.Star),
            CellTemplate = CreateCellTemplate("Row.KeysDevices.Count")
        });

        return treeList;
    }

    /// <summary>
    /// The data argument is ignored. The editor takes its value from the binding path, which is
    /// resolved against its inherited DataContext.
    /// </summary>
    private static FuncDataTemplate<object> CreateCellTemplate(string valuePath) =>
        new((_, nameScope) =>
        {
            var editor = new TextEditor
            {
                Name = "PART_Editor"
            };
            // Each generated editor is registered as PART_Editor in the name scope of the template
            // it is built in.
            editor.RegisterInNameScope(nameScope);
            editor.Bind(BaseEditor.EditorValueProperty, new Binding(valuePath));
            return editor;
        });
}
