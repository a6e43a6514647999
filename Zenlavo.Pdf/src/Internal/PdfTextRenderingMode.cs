namespace Zenlavo.Pdf.Internal {
	/// <summary>
	/// Defines how to render text to PDF documents.
	/// </summary>
	public enum PdfTextRenderingMode {
		/// <summary>
		/// Fill text.
		/// </summary>
		Fill,
		/// <summary>
		/// Stroke text.
		/// </summary>
		Stroke,
		/// <summary>
		/// Fill, then stroke text.
		/// </summary>
		FillAndStroke,
		/// <summary>
		/// Do not render visible text.
		/// </summary>
		Invisible,
		/// <summary>
		/// Values from here on add the text outline to the clipping path.
		/// </summary>
		FillAndClip,
		StrokeAndClip,
		FillStrkoeAndClip,
		Clip,
	}
}
