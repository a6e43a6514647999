using System.Globalization;
using System.Reflection;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Resources;

/// <summary>
///   Provides access to localized resources.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public class RibbonResources {

    private static System.Resources.ResourceManager resourceMan;

    private static System.Globalization.CultureInfo resourceCulture;

    /// <summary>
    ///   Initializes a new instance of the <see cref="RibbonResources"/> class.
    /// </summary>
    internal RibbonResources() {
    }

    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Zenlavo.AvaloniaUI.Controls.Ribbon.Resources.RibbonResources",
                        typeof(RibbonResources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    public static string AddToQuickAccessToolbar {
        get {
            return ResourceManager.GetString("AddToQuickAccessToolbar", resourceCulture);
        }
    }

    public static string PlaceToolbarAboveRibbon {
        get {
            return ResourceManager.GetString("PlaceToolbarAboveRibbon", resourceCulture);
        }
    }

    public static string PlaceToolbarBelowRibbon {
        get {
            return ResourceManager.GetString("PlaceToolbarBelowRibbon", resourceCulture);
        }
    }

    public static string RemoveFromQuickAccessToolbar {
        get {
            return ResourceManager.GetString("RemoveFromQuickAccessToolbar", resourceCulture);
        }
    }

    public static string SwitchToClassicCommandLayout {
        get {
            return ResourceManager.GetString("SwitchToClassicCommandLayout", resourceCulture);
        }
    }

    public static string SwitchToSimplifiedCommandLayout {
        get {
            return ResourceManager.GetString("SwitchToSimplifiedCommandLayout", resourceCulture);
        }
    }
}
