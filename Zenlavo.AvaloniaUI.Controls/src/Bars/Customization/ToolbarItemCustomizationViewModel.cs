/*
 * Wraps a ToolbarItem for display in the customization lists. The constructor derives, once, a
 * display header, its lowercase form for searching, and a description.
 */
using System;
using Avalonia;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public class ToolbarItemCustomizationViewModel : ViewModelBase {
        [ObservableProperty]
        ToolbarItem item;

        [ObservableProperty]
        string header;

        [ObservableProperty]
        string description;
        public string HeaderLower { get; private set; }

        public ToolbarItemCustomizationViewModel(ToolbarItem item) {
            this.item = item;
            // With a customization name, the header is that name followed by the quoted item
            // header. For example, CustomizationName Open and Header File give: Open "File".
            if(!string.IsNullOrEmpty(item.CustomizationName))
                this.header = item.CustomizationName + " \"" + Convert.ToString(item.Header) + "\"";
            else
                this.header = Convert.ToString(item.Header);
            // An empty or null header falls back to item.Name.
            if(string.IsNullOrEmpty(header))
                header = item.Name;
            // HeaderLower is computed only here and is never null, so the command search filter
            // can call Contains on it. Assigning Header later does not update it.
            HeaderLower = header?.ToLowerInvariant();
            if(HeaderLower == null)
                HeaderLower = string.Empty;
            // Description falls back to Hint when the item's Description is null or empty.
            description = string.IsNullOrEmpty(item.Description) ? item.Hint : item.Description;
        }

        [ExcludeFromCodeCoverage]
        public ToolbarItem Item {
            get => item;
            set {
                if(!ReferenceEquals(item, value)) {
                    item = value;
                    OnPropertyChanged(nameof(Item));
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public string Header {
            get => header;
            set {
                if(header != value) {
                    header = value;
                    OnPropertyChanged(nameof(Header));
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public string Description {
            get => description;
            set {
                if(description != value) {
                    description = value;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }
    }
}
