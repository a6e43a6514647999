/*
 * Holds one auto-filter entry as an observable view model that pairs a display name, an image and
 * a filter condition. Equality and hashing cover all three values, so two separately built items
 * with the same content compare equal, and ToString returns the name for display.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModelBase = Zenlavo.Common.Contracts.Internal.Mvvm.ViewModelBase;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public partial class AutoFilterItem : ViewModelBase {
        [ObservableProperty] 
        string name;
        [ObservableProperty]
        IImage image;
        [ObservableProperty] 
        AutoFilterCondition condition;


        public AutoFilterItem(string name, AutoFilterCondition condition, IImage image) {
            Name = name;
            Condition = condition;
            Image = image;
        }
        /// <summary>
        /// Name is compared with string.Equals, Image through the static null-tolerant Equals, and
        /// Condition with ==, so two null names or two null images count as equal.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is not AutoFilterItem m)
                return false;
            return string.Equals(Name, m.Name) && Equals(Image, m.Image) && Condition == m.Condition;        
        }
        public override int GetHashCode() {
            // Hashes the same three values Equals compares, so equal items land in the same hash
            // bucket.
            return HashCode.Combine(Name, Image, Condition);
        }

        public override string ToString() {
            return Name ?? String.Empty;
        }
    }
}
