/*
 * A laid-out block of text with settable width, alignment and wrapping. It reports metrics and
 * per-line lengths, hit-tests from position to point and from point to position, and renders
 * through an ITextRenderer.
 */
using System;

namespace Zenlavo.Drawing.Internal {
	public interface ITextLayout : IDisposable
	{
		float MaxWidth { get; set; }
		float FontSize { get; }
		GraphicsFontStyle FontStyle { get; }
		TextAlignment TextAlignment { get; set; }
		WordWrapping WordWrapping { get; set; }
		TextMetrics Metrics { get; }
		OverhangMetrics OverhangMetrics { get; }
		IFontInfo Font { get; }
		void SetFontSize(int fitFontSize);
		void HitTestTextPosition(int textPosition, bool isTrailingHit, out float x, out float y);
		float GetFontSize(int currentPosition);
		HitTestMetrics HitTestPoint(float x, float y);
		LineMetrics[] GetLineMetrics();
		void RenderText(ITextRenderer renderer);
	}
}
