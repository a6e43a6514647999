/*
 * Window position, size and state, optional-column flags and saved grid layouts, serialized by
 * Newtonsoft.Json with every public property included. Width and Height start at 1200 and 800 on a
 * new object.
 */
using Avalonia.Controls;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Common.UI.Settings;

[JsonObject(MemberSerialization.OptOut)]
public sealed class WindowSettings
{
    public int X { get; set; }

    public int Y { get; set; }

    public double Width { get; set; } = 1_200;

    public double Height { get; set; } = 800;

    public WindowState State { get; set; }
    
    public bool DevicesOptionalColumnsShown { get; set; }

    public bool EntriesOptionalColumnsShown { get; set; }

    public bool ExitsOptionalColumnsShown { get; set; }
    
    /// <summary>
    /// Layout values are plain strings, so text from a SaveLayout call can be stored here and
    /// passed back to RestoreLayout unchanged.
    /// </summary>
    public string DeviceGridLayout { get; set; } = string.Empty;
    
    public string EntryDeviceGridLayout { get; set; } = string.Empty;
    
    public string ExitDeviceGridLayout { get; set; } = string.Empty;
    
    public string AccessKeyLayout { get; set; } = string.Empty;
    
    public string RayDeviceGridLayout { get; set; } = string.Empty;
    
    public string RayLogicGridLayout { get; set; } = string.Empty;
    
    public string GroupDeviceGridLayout { get; set; } = string.Empty;

    public string GroupLogicGridLayout { get; set; } = string.Empty;

    public string TacticGridLayout { get; set; } = string.Empty;

    public string GlobalTacticLayout { get; set; } = string.Empty;

    public string ScriptsLayout { get; set; } = string.Empty;

    public string ScriptsTreeListLayout { get; set; } = string.Empty;
}
