using System.Runtime.CompilerServices;
using Avalonia.Metadata;

// Schema URLs of XmlnsConstants mapped to the CLR namespaces the programs' and the library's axaml
// name under them: the base URL (prefix mx) carries MxWindow/EnumItemsSource (Common), MxTabControl/
// MxTabItem (root) and the editors; each sub-URL carries its own control family.
[assembly: XmlnsDefinition(XmlnsConstants.BaseNamespaceDefinition, XmlnsConstants.BaseNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.BaseNamespaceDefinition, XmlnsConstants.CommonNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.BaseNamespaceDefinition, XmlnsConstants.EditorsNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.BarsNamespaceDefinition, XmlnsConstants.BarsNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.DockingNamespaceDefinition, XmlnsConstants.DockingNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.EditorsNamespaceDefinition, XmlnsConstants.EditorsNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.DataGridNamespaceDefinition, XmlnsConstants.DataGridNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.TreeListNamespaceDefinition, XmlnsConstants.TreeListNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.PropertyGridNamespaceDefinition, XmlnsConstants.PropertyGridNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.ListViewNamespaceDefinition, XmlnsConstants.ListViewNamespace)]
[assembly: XmlnsDefinition(XmlnsConstants.RibbonNamespaceDefinition, XmlnsConstants.RibbonNamespace)]
[assembly: XmlnsPrefix(XmlnsConstants.BaseNamespaceDefinition, XmlnsConstants.BasePrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.BarsNamespaceDefinition, XmlnsConstants.BarsPrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.DockingNamespaceDefinition, XmlnsConstants.DockingPrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.EditorsNamespaceDefinition, XmlnsConstants.EditorsPrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.DataGridNamespaceDefinition, XmlnsConstants.DataGridPrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.TreeListNamespaceDefinition, XmlnsConstants.TreeListPrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.PropertyGridNamespaceDefinition, XmlnsConstants.PropertyGridPrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.ListViewNamespaceDefinition, XmlnsConstants.ListViewPrefix)]
[assembly: XmlnsPrefix(XmlnsConstants.RibbonNamespaceDefinition, XmlnsConstants.RibbonPrefix)]

// The Monitoring program (TallaRen.Vesta.Monitoring) reads TreeListNode.IsRoot.
[assembly: InternalsVisibleTo("Monitoring")]
