/*
 * Defines a tree-list band whose child bands are either declared in markup as content or generated
 * from the BandsSource enumerable. The base class supplies the plumbing; this type provides the
 * collection type and re-initializes generated bands whenever the source changes.
 */
using System.Collections;
using Avalonia;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
    public class TreeListBand : DataControlBandBase {
        #region dependency properties

        public static readonly DirectProperty<TreeListBand, IEnumerable> BandsSourceProperty = 
            AvaloniaProperty.RegisterDirect<TreeListBand, IEnumerable>(nameof(BandsSource),
                                                                   o => o.BandsSource,
                                                                   (o, v) => o.BandsSource = v);
        #endregion


        private IEnumerable bandsSource;
        public IEnumerable BandsSource {
            get => this.bandsSource;
            // SetAndRaise raises a change only when the value differs, so assigning the same
            // source does not rebuild the bands.
            set => this.SetAndRaise(BandsSourceProperty, ref this.bandsSource, value);
        }

        [Content]
        public TreeListBandCollection Bands => (TreeListBandCollection)this.BandsCore;
        protected internal override IEnumerable BandsSourceCore {
            get { return this.BandsSource; }
        }

        protected override IList CreateBands() {
            return new TreeListBandCollection(this);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // The base handler runs first; then the bands are rebuilt from the new source.
            if (change.Property == BandsSourceProperty)
                this.InitializeBandsSourceBands();
        }
    }
}
