/// <summary>
/// Collects, for each control family, a short XAML prefix, a namespace definition URI and the CLR
/// namespace it stands for. All of them are const fields, so their values are compiled into each
/// place that uses them. The class is internal, so it is visible only inside its own assembly.
/// </summary>
internal static class XmlnsConstants
{
    /// <summary>
    /// Every prefix must stay distinct. Each namespace string must equal the namespace its family's
    /// types declare, e.g. Zenlavo.AvaloniaUI.Controls.Bars for the Bars types.
    /// </summary>
    public const string BasePrefix = "mx";
    /// <summary>
    /// Each family's definition below is this root plus one extra path segment.
    /// </summary>
    public const string BaseNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia";
    /// <summary>
    /// This namespace is the parent of every other CLR namespace listed here, each adding one
    /// segment.
    /// </summary>
    public const string BaseNamespace = "Zenlavo.AvaloniaUI.Controls";
    /// <summary>
    /// Common is the only family with no prefix or definition of its own.
    /// </summary>
    public const string CommonNamespace = "Zenlavo.AvaloniaUI.Controls.Common";

    public const string BarsPrefix = "mxb";
    public const string BarsNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/bars";
    public const string BarsNamespace = "Zenlavo.AvaloniaUI.Controls.Bars";

    public const string DockingPrefix = "mxd";
    public const string DockingNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/docking";
    public const string DockingNamespace = "Zenlavo.AvaloniaUI.Controls.Docking";

    public const string EditorsPrefix = "mxe";
    public const string EditorsNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/editors";
    public const string EditorsNamespace = "Zenlavo.AvaloniaUI.Controls.Editors";

    /// <summary>
    /// Prefixes may share a start, as mxd and mxdg do; only the whole strings need to differ.
    /// </summary>
    public const string DataGridPrefix = "mxdg";
    public const string DataGridNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/datagrid";
    public const string DataGridNamespace = "Zenlavo.AvaloniaUI.Controls.DataGrid";

    public const string TreeListPrefix = "mxtl";
    public const string TreeListNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/treelist";
    public const string TreeListNamespace = "Zenlavo.AvaloniaUI.Controls.TreeList";

    public const string PropertyGridPrefix = "mxpg";
    public const string PropertyGridNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/propertygrid";
    public const string PropertyGridNamespace = "Zenlavo.AvaloniaUI.Controls.PropertyGrid";

    public const string ListViewPrefix = "mxlv";
    public const string ListViewNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/listview";
    public const string ListViewNamespace = "Zenlavo.AvaloniaUI.Controls.ListView";

    public const string RibbonPrefix = "mxr";
    public const string RibbonNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/ribbon";
    public const string RibbonNamespace = "Zenlavo.AvaloniaUI.Controls.Ribbon";
}
