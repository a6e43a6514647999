/*
 * Exposes a RibbonControl's QuickAccessToolbar for content serialization. The reference is
 * captured once in the constructor, so later replacements on the owner are not reflected.
 */
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;
using Zenlavo.AvaloniaUI.Controls.Serialization;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Serialization;

public class RibbonSerializationInfo {
    RibbonControl owner;
    public RibbonSerializationInfo(RibbonControl owner) {
        this.owner = owner;
        QuickAccessToolbar = this.owner.QuickAccessToolbar;
    }
    
    [SerializationVisibility(SerializationVisibility.Content)]
    public QuickAccessToolbar QuickAccessToolbar { get; private set; }
}
