/*
 * Builds a flat list of rows that describe validation problems in a configuration, for a tree-list
 * window that can accept or reject it. One constructor validates everything the repository manager
 * holds and collects the entities that have problems. The other constructor covers only the given
 * panels and keyboards, and pre-checks their rows when they have no error. Both constructors fill
 * the same Elements list, compute the critical and warning counts once, and wire each row's
 * changes to the Apply command's availability. The sort, filter and warning toggle then shape how
 * that list is shown, and Apply or Cancel closes the window with true or false.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Configurator.Models;
using DevExpress.XtraEditors.DXErrorProvider;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.Enums;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class CheckConfigurationViewModel : ViewModelBase
{
    /// <summary>
    /// OnIsViewWarningsChanged calls RefreshData on this service, so the grid can re-run
    /// CustomNodeFilter with the new setting.
    /// </summary>
    public GridUpdateService GridUpdateService { get; } = new();

    /// <summary>
    /// When false, CustomNodeFilter hides rows whose main error type is Warning; both constructors
    /// set it to true.
    /// </summary>
    [ObservableProperty]
    private bool isViewWarnings;

    public CheckConfigurationViewModel(IRepositoryManager repositoryManager)
    {
        Elements = [];
        IsViewWarnings = true;

        // Validation runs first so that the Errors and HasErrors values read by the builders below
        // are current; reversing the order would report stale results.
        repositoryManager.AllLogicalElements.ForEach(item => item.Validate());
        repositoryManager.AllAccessKeys.ForEach(item => item.Validate());
        repositoryManager.Keyboards.ForEach(item => item.Validate());
        repositoryManager.Scripts.ForEach(item => item.Validate());

        repositoryManager.AllLogicalElements.ForEach(item =>
        {
            // Zone checks do not end this pass, so an element with both a ray or group and a
            // non-committable device goes through both builders.
            if (item.Ray is not null || item.Group is not null)
            {
                BuildErrorZoneElement(item);
            }
            if (item.Device is null || item.Device.DeviceType.Mode == EDeviceMode.Committable)
            {
                return;
            }
            BuildErrorDeviceElement(item);
        });

        repositoryManager.Keyboards.ForEach(keyboard =>
        {
            List<ErrorElement> keyboardElementList = BuildErrorKeyboardElement(keyboard);
            // The keyboard row is added when its own name has a problem or when any child has one,
            // so child rows are always preceded by their keyboard's row.
            if (keyboard.Errors["Name"].ErrorType is ErrorType.Warning or ErrorType.Critical || keyboardElementList.Any())
            {
                Elements.Add(new ErrorElement(keyboard));
            }
            if (!keyboardElementList.Any())
            {
                return;
            }
            Elements.AddRange(keyboardElementList);
        });

        repositoryManager.AllAccessKeys.ForEach(accessKey =>
        {
            // Access keys and scripts are judged by HasErrors as a whole rather than by the error
            // on a single property.
            if (accessKey.HasErrors)
            {
                Elements.Add(new ErrorElement(accessKey));
            }
        });

        repositoryManager.Scripts.ForEach(script =>
        {
            if (script.HasErrors)
            {
                Elements.Add(new ErrorElement(script));
            }
        });

        // Critical entries are summed over every row, e.g. rows holding 2 and 1 critical errors
        // give 3. Both counts are get-only and are not recomputed after construction.
        ErrorCount = Elements.Sum(elementWithErrors => elementWithErrors.ErrorsList.Count(item => item.ErrorType == ErrorType.Critical));

        WarningCount = Elements.Sum(elementWithErrors => elementWithErrors.ErrorsList.Count(item => item.ErrorType == ErrorType.Warning && !elementWithErrors.IsIgnoreWarning));

        foreach (ErrorElement element in Elements)
        {
            // A change to any row, such as toggling Check, makes the command re-query
            // CanWriteConfig.
            element.PropertyChanged += (_, _) => ApplyCommand.NotifyCanExecuteChanged();
        }
    }

    /// <summary>
    /// No Validate calls are made here, so existing Errors values are used. Every panel must have
    /// at least one logical element, because First throws on an empty sequence.
    /// </summary>
    public CheckConfigurationViewModel(List<Panel> panels, List<Device> keyboards)
    {
        Elements = [];
        IsViewWarnings = true;
        panels.ForEach(panel =>
        {
            CheckErrorElement panelElement = new(panel.LogicalElements.First());
            panelElement.Check = panelElement.Error.Item1 == ErrorType.None;
            Elements.Add(panelElement);
            panel.ChildrenDevices.ForEach(item => BuildErrorDeviceElement(item.LogicalElements.First()));
            panel.Rays.ForEach(item => BuildErrorZoneElement(item.LogicalElement));
            panel.Groups.ForEach(item => BuildErrorZoneElement(item.LogicalElement));
        });
        keyboards.ForEach(item =>
        {
            CheckErrorElement keyboardElement = new(item.Keyboard);
            keyboardElement.Check = keyboardElement.Error.Item1 == ErrorType.None;
            Elements.Add(keyboardElement);
            // Unlike the repository constructor, the keyboard row is always added, followed by its
            // problem children.
            Elements.AddRange(BuildErrorKeyboardElement(item.Keyboard));
        });

        ErrorCount = Elements.Sum(elementWithErrors => elementWithErrors.ErrorsList.Count(item => item.ErrorType == ErrorType.Critical));
        WarningCount = Elements.Sum(elementWithErrors => elementWithErrors.ErrorsList.Count(item => item.ErrorType == ErrorType.Warning && !elementWithErrors.IsIgnoreWarning));

        foreach (ErrorElement element in Elements)
        {
            element.PropertyChanged += (_, _) => ApplyCommand.NotifyCanExecuteChanged();
        }
    }

    /// <summary>
    /// Gathers LEDs, keys, sections and public LEDs whose Name error is Critical or Warning, in
    /// that order. It returns them without touching Elements, so the caller can add the keyboard
    /// row first.
    /// </summary>
    private static List<ErrorElement> BuildErrorKeyboardElement(Keyboard keyboard)
    {
        List<ErrorElement> elements = [];
        keyboard.Leds.ForEach(led =>
        {
            if (led.Errors["Name"].ErrorType is ErrorType.Critical or ErrorType.Warning)
            {
                elements.Add(new ErrorElement(led));
            }
        });
        keyboard.Keys.ForEach(key =>
        {
            if (key.Errors["Name"].ErrorType is ErrorType.Critical or ErrorType.Warning)
            {
                elements.Add(new ErrorElement(key));
            }
        });
        keyboard.Sections.ForEach(section =>
        {
            if (section.Errors["Name"].ErrorType is ErrorType.Critical or ErrorType.Warning)
            {
                elements.Add(new ErrorElement(section));
            }
        });
        keyboard.PublicLeds.ForEach(publicLed =>
        {
            if (publicLed.Errors["Name"].ErrorType is ErrorType.Critical or ErrorType.Warning)
            {
                elements.Add(new ErrorElement(publicLed));
            }
        });
        return elements;
    }

    /// <summary>
    /// Adds at most one row per element. The first matching check wins: a logical-name problem,
    /// including User1, always adds the row. The device address, serial number and name checks add
    /// it only when the element has no parent or its parent has a device. For example, an element
    /// with an address warning under a parent without a device is not added by that check;
    /// evaluation falls through to the next check.
    /// </summary>
    private void BuildErrorDeviceElement(LogicalElement element)
    {
        if (element.Errors["Name"].ErrorType is ErrorType.Critical or ErrorType.Warning or ErrorType.User1)
        {
            Elements.Add(new ErrorElement(element));
            return;
        }
        // Device is taken as non-null; the repository constructor only calls this after checking
        // item.Device.
        if (element.Device!.Errors["AddressString"].ErrorType is ErrorType.Warning or ErrorType.Critical)
        {
            if (element.Parent is null || element.Parent.Device is not null)
            {
                Elements.Add(new ErrorElement(element));
                return;
            }
        }
        if (element.Device!.Errors["SerialNumber"].ErrorType is ErrorType.Warning or ErrorType.Critical)
        {
            if (element.Parent is null || element.Parent.Device is not null)
            {
                Elements.Add(new ErrorElement(element));
                return;
            }
        }
        if (element.Device!.Errors["Name"].ErrorType is ErrorType.Warning or ErrorType.User1 or ErrorType.Critical)
        {
            if (element.Parent is null || element.Parent.Device is not null)
            {
                Elements.Add(new ErrorElement(element));
            }
        }
    }

    /// <summary>
    /// The zone row comes from its Name problem, or else from its AddressString problem. A Name
    /// warning also lists inactive devices. For a group, each child with inactive grandchildren
    /// adds those grandchildren and then the child itself. For a ray, its inactive direct children
    /// are added.
    /// </summary>
    private void BuildErrorZoneElement(LogicalElement element)
    {
        if (element.Errors["Name"].ErrorType is ErrorType.Critical or ErrorType.Warning or ErrorType.User1)
        {
            Elements.Add(new ErrorElement(element));
        }
        else if (element.Errors["AddressString"].ErrorType is ErrorType.Warning or ErrorType.Critical)
        {
            Elements.Add(new ErrorElement(element));

        }
        if (element.Group is not null && element.Errors["Name"].ErrorType == ErrorType.Warning)
        {
            element.Children.ForEach(item =>
                {
                    // Device?.State == false excludes children without a device, since a null
                    // State does not equal false.
                    List<LogicalElement> list = [.. item.Children.Where(i => i.Device?.State == false)];
                    if (!list.Any())
                    {
                        return;
                    }

                    list.ForEach(i => Elements.Add(new ErrorElement(i)));
                    Elements.Add(new ErrorElement(item));
                }
                );
        }
        if (element.Ray is not null && element.Errors["Name"].ErrorType == ErrorType.Warning)
        {
            element.Children.Where(i => i.Device?.State == false).ForEach(item =>
                Elements.Add(new ErrorElement(item)));
        }
    }

    public int ErrorCount { get; }
    /// <summary>
    /// The resource format string receives ErrorCount as its argument; the count is fixed once the
    /// view model is built.
    /// </summary>
    public string CriticalErrorCount => string.Format(ResManager.CriticalErrorCount, ErrorCount);
    public int WarningCount { get; }
    public string WarningErrorCount => string.Format(ResManager.WarningErrorCount, WarningCount);

    /// <summary>
    /// Keeps the shared device-grid ordering and overrides it only for a Warning node paired with a
    /// Critical or User1 node. For example, a Warning node against a Critical node gives -1, and
    /// the reverse pair gives 1. Two warnings keep the shared result.
    /// </summary>
    [RelayCommand]
    private static void CustomSort(TreeListCustomColumnSortEventArgs args)
    {
        CustomSortDeviceGrid.CustomSort(args);
        if (args.Node1.Content is not ErrorElement element1)
        {
            return;
        }
        if (args.Node2.Content is not ErrorElement element2)
        {
            return;
        }
        args.Result = element1.Error.Item1 == ErrorType.Warning
            && element2.Error.Item1 is ErrorType.Critical or ErrorType.User1
            ? -1
            : element2.Error.Item1 == ErrorType.Warning && element1.Error.Item1 is ErrorType.Critical or ErrorType.User1 ? 1 : args.Result;
    }

    [RelayCommand]
    private void CustomNodeFilter(TreeListCustomNodeFilterEventArgs args)
    {
        if (args.Node.Content is not ErrorElement element)
        {
            return;
        }

        // Rows other than Warning are always visible; Warning rows follow IsViewWarnings.
        args.Visible = element.Error.Item1 != ErrorType.Warning || IsViewWarnings;
    }

    public List<ErrorElement> Elements { get; }

    /// <summary>
    /// Closes the window with true as its result; the command is only enabled while CanWriteConfig
    /// holds.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanWriteConfig))]
    private static void Apply(Window window)
    {
        window.Close(true);
    }

    private bool CanWriteConfig()
    {
        // An empty list or one with no checked rows gives false, which keeps Apply disabled.
        return Elements.Any(element => element.Check);
    }

    [RelayCommand]
    private static void Cancel(Window window)
    {
        // Closes the window with false as its result, with no condition on the rows.
        window.Close(false);
    }

    /// <summary>
    /// This generated hook runs after IsViewWarnings changes. The refresh makes the grid show or
    /// hide warning rows without rebuilding Elements.
    /// </summary>
    partial void OnIsViewWarningsChanged(bool value)
    {
        GridUpdateService.RefreshData();
    }
}
