/*
 * Property-change event data that also carries the index of the collection item whose property
 * changed, fixed at construction.
 */
namespace Zenlavo.AvaloniaUI.Controls.Common
{
    using System.ComponentModel;

    public class CollectionItemPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public CollectionItemPropertyChangedEventArgs(int index, string propertyName) : base(propertyName)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
