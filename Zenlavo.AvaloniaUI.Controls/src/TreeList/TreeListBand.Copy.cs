/*
 * Defines a tree list band whose nested bands come either from its Bands content collection or
 * from the bindable BandsSource enumerable. BandsSource is a direct property that the base reads
 * through BandsSourceCore, and each change to it calls InitializeBandsSourceBands. CreateBands
 * supplies the TreeListBandCollection that Bands exposes.
 */
using System.Collections;
using Avalonia;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
	public class TreeListBand : DataControlBandBase {
		public static readonly DirectProperty<TreeListBand, IEnumerable?> BandsSourceProperty = AvaloniaProperty.RegisterDirect<TreeListBand, IEnumerable?>(nameof(BandsSource), o => o.BandsSource, (o, v) => o.BandsSource = v);
		IEnumerable? bandsSource;
		public IEnumerable? BandsSource {
			get {
				return bandsSource;
			}
			set {
				// SetAndRaise stores the value and raises a change only when the value differs,
				// which is what reaches OnPropertyChanged below.
				SetAndRaise(BandsSourceProperty, ref bandsSource, value); 
			}
		}
		[Content]
		public TreeListBandCollection Bands {
			get { return (TreeListBandCollection)BandsCore; }
		}
		protected internal override IEnumerable? BandsSourceCore {
			get { return BandsSource; }
		}
		protected override IList? CreateBands() {
			return new TreeListBandCollection(this);
		}
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			// The base handling runs before the bands are rebuilt from the new source.
			base.OnPropertyChanged(change);
			if(change.Property == BandsSourceProperty) {
				InitializeBandsSourceBands();
			}
		}
	}
	public class TreeListBandCollection : DataControlBandCollectionBase<TreeListBand> {
		public TreeListBandCollection(IBandsOwner owner) : base(owner) { }
	}
}
