/*
 * Caches one PdfImage per IRemImage and one solid brush per colour for a single PdfDocument. Each
 * is created lazily on first request and then reused. Because of this, repeated drawing of the
 * same image or colour embeds or allocates it only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;

using SD = System.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using PdfSharp.Pdf.Advanced;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.Pdf.Internal;

namespace Zenlavo.DocumentProcessing.Exports.Pdf {
	public class PdfPool {
		readonly PdfDocument document;
		readonly Dictionary<IRemImage, PdfImage> pdfImages = new Dictionary<IRemImage, PdfImage>();
		readonly Dictionary<SD.Color, PdfBrush> brushes = new Dictionary<SD.Color, PdfBrush>();

		public PdfPool(PdfDocument document) {
			this.document = document;
		}

		public PdfImage GetImage(IRemImage image) {
			PdfImage pdfImage;
			if (!pdfImages.TryGetValue(image, out pdfImage)) {
				// Wraps the first Bytes.Count bytes of a copy of the image bytes in a read-only
				// stream.
				XImage xImage = XImage.FromStream(new MemoryStream(image.Bytes.ToArray(), 0, image.Bytes.Count, false, true));
				pdfImage = new PdfImage(document, xImage);
				pdfImages.Add(image, pdfImage);
			}
			return pdfImage;
		}

		public PdfBrush GetBrush(SD.Color color) {
			PdfBrush brush;
			if (!brushes.TryGetValue(color, out brush)) {
				brush = new PdfSolidBrush(color);
				brushes.Add(color, brush);
			}
			return brush;
		}
	}
}
