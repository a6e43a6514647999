/*
 * Defines a grid band whose child bands can be declared as content through Bands or supplied
 * through the bindable BandsSource. When BandsSource changes, the property-change handler calls
 * the base InitializeBandsSourceBands, which reads the source through BandsSourceCore.
 */
using System.Collections;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class GridBand : DataControlBandBase {
        public static readonly DirectProperty<GridBand, IEnumerable> BandsSourceProperty =
            AvaloniaProperty.RegisterDirect<GridBand, IEnumerable>(nameof(BandsSource), o => o.BandsSource, (o, v) => o.BandsSource = v);
        IEnumerable bandsSource;
        public IEnumerable BandsSource {
            get { return bandsSource; }
            set { SetAndRaise(BandsSourceProperty, ref bandsSource, value); }
        }
        [Avalonia.Metadata.Content]
        public GridBandCollection Bands { get { return (GridBandCollection)BandsCore; } }
        /// <summary>
        /// Lets the base class read the bound source without knowing this concrete property.
        /// </summary>
        protected internal override IEnumerable BandsSourceCore => BandsSource;
        protected override IList CreateBands() {
            // Bands casts BandsCore to GridBandCollection, so this factory must keep returning
            // that type.
            return new GridBandCollection(this);
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            // The base handling runs first, and only then are the bands rebuilt from the new
            // source.
            base.OnPropertyChanged(change);
            if(change.Property == BandsSourceProperty)
                InitializeBandsSourceBands();
        }
    }
    public class GridBandCollection : DataControlBandCollectionBase<GridBand> {
        public GridBandCollection(IBandsOwner owner) : base(owner) { }
    }
}
