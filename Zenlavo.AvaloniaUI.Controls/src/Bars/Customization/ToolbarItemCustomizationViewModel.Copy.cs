/*
 * Builds the display header, its lowercase search key and the description for one toolbar item.
 * The header falls back to the item's name when empty.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization;
public partial class ToolbarItemCustomizationViewModel : ObservableObject {
    [ObservableProperty]
    ToolbarItem item;
    [ObservableProperty]
    string header;
    [ObservableProperty]
    string description;
    public string HeaderLower { get; private set; }
    public ToolbarItemCustomizationViewModel(ToolbarItem item) {
        this.item = item;
        // For example, CustomizationName Font and Header Bold give Font "Bold".
        if(!string.IsNullOrEmpty(item.CustomizationName))
            header = item.CustomizationName + " \"" + Convert.ToString(item.Header) + "\"";
        else
            header = Convert.ToString(item.Header);
        if(string.IsNullOrEmpty(header))
            header = item.Name;
        HeaderLower = header?.ToLowerInvariant();
        // HeaderLower is never null, so search filters can call Contains on it directly.
        if(HeaderLower == null)
            HeaderLower = string.Empty;
        // Hint is used when Description is null or empty.
        description = string.IsNullOrEmpty(item.Description) ? item.Hint : item.Description;
    }

}
