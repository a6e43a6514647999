/// <summary>
/// Holds the XAML prefix, the XML namespace URI and the CLR namespace string for chart types.
/// </summary>
internal static class XmlnsConstants { public const string ChartsPrefix = "mxc"; public const string ChartsNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/charts"; public const string ChartsNamespace = "Zenlavo.AvaloniaUI.Charts"; }
