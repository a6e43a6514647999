using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	/// <summary>
	/// Provides functions to create and manipulate heatmap images.
	/// </summary>
	public class HeatmapSeriesInteraction : SeriesInteraction {
		private WriteableBitmap bitmap;

		/// <summary>
		/// Gets the view belonging to this Heatmap object.
		/// </summary>
		public HeatmapSeriesView HeatmapView => (HeatmapSeriesView)View;

		public HeatmapSeriesInteraction(SeriesViewBase view) : base(view) { }

		/// <summary>
		/// Clears the internal image buffer.
		/// </summary>
		public void ClearImage() {
			// The bitmap is rebuilt on the next GetImage call.
			bitmap?.Dispose();
			bitmap = null;
		}

		/// <summary>
		/// Creates BGRA32 pixel data for the given series and view. Data is in the format of "int32 per pixel", with R, G, B, A contributed 8 bits each.
		/// </summary>
		private static int[] GetBgraPixelData(HeatmapSeriesView view, HeatmapDataAdapter adapter) {
			// One int per cell, laid out row by row, matching the row-major framebuffer copy in
			// CreateBitmap.
			int[] argbData = new int[adapter.Values.Length];
			int rowsCount = adapter.Values.GetLength(0);
			int columnsCount = adapter.Values.GetLength(1);

			var provider = view.ActualColorProvider;
			if (provider is HeatmapGrayscaleColorProvider grayProvider) {
				Parallel.For(0, rowsCount, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount }, y => {
					// Row y is written to row rowsCount - y - 1, so the image is flipped
					// vertically. Each row writes its own slice, so the rows can run in parallel.
					int pos = (rowsCount - y - 1) * columnsCount;
					for (int x = 0; x < columnsCount; x++) {
						var color = grayProvider.GetColor(adapter.Values[y, x], adapter.ValueRange);
						argbData[pos + x] = (int)color.ToUInt32();
					}
				});
			}
			else if ((provider = view.ActualColorProvider) is HeatmapRangeColorProvider rangeProvider) {
				Parallel.For(0, rowsCount, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount }, y => {
					int pos = (rowsCount - y - 1) * columnsCount;
					for (int x = 0; x < columnsCount; x++) {
						var color = rangeProvider.GetColor(adapter.Values[y, x], adapter.ValueRange);
						argbData[pos + x] = (int)color.ToUInt32();
					}
				});
			}
			else {
				// Other providers run on a single thread, presumably because their GetColor may
				// not support concurrent calls; the same vertical flip is done by walking y
				// downward.
				int pos = 0;
				// Reverse vertically to make it consistent with the heatmap's coordinate system.
				for (int y = rowsCount - 1; y >= 0; y--) {
					for (int x = 0; x < columnsCount; x++) {
						var color = view.ActualColorProvider.GetColor(adapter.Values[y, x], adapter.ValueRange);
						argbData[pos] = (int)color.ToUInt32();
						pos++;
					}
				}
			}
			return argbData;
		}

		public WriteableBitmap CreateBitmap() {
			// Single throws unless exactly one series is assigned. The bitmap has one pixel per X
			// argument and one per Y argument.
			var adapter = (HeatmapDataAdapter)Series.Single().DataAdapter;
			WriteableBitmap newBitmap = new WriteableBitmap(new PixelSize(adapter.XArguments.Count, adapter.YArguments.Count), new Vector(96, 96),
				 PixelFormat.Bgra8888, AlphaFormat.Premul);
			var argbData = GetBgraPixelData(HeatmapView, adapter);

			using(ILockedFramebuffer frame = newBitmap.Lock()) {
				// This copies argbData.Length ints in one block, so it assumes the framebuffer has
				// no row padding.
				Marshal.Copy(argbData, 0, frame.Address, argbData.Length);
			}

			return newBitmap;
		}

		/// <summary>
		/// Returns an image representing the current heatmap.
		/// </summary>
		public WriteableBitmap GetImage() {
			// The bitmap is created on first request and cached until UpdateData clears it.
			return bitmap ?? (bitmap = CreateBitmap());
		}

		/// <summary>
		/// Clears the internal image buffer.
		/// </summary>
		public override void UpdateData() {
			ClearImage();
		}
	}
}
