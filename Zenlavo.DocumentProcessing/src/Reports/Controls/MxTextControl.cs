/*
 * A report text control that builds its output object through a creator chosen from its
 * Expression. BeforeGenerateCore must run before CreateObjectCore, because it stores the page's
 * first report band and the creator that CreateObjectCore uses. The band receives custom display
 * text events, and the output object gets a style, a keep-together flag and a rectangle.
 */
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Reports.Events;
using Zenlavo.DocumentProcessing.Reports.Interfaces;
using Zenlavo.DocumentProcessing.Reports.Internal;
using Zenlavo.Drawing;
using Zenlavo.Drawing.Internal;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Zenlavo.DocumentProcessing.Reports.Controls
{
	public class MxTextControl : MxControl
	{
		RemTextCreator creator;
		MxReportBand reportBand;
		public string Text { get; set; } = string.Empty;
		public TextAlignment VerticalTextAlignment { get; set; } = TextAlignment.Center;
		public bool CanShrink { get; set; }
		public bool CanGrow { get; set; }
		public bool KeepTogether { get; set; }
		public TextAlignment HorizontalTextAlignment { get; set; }
		protected override void BeforeGenerateCore(IList<IMxComponent> parents) {
			base.BeforeGenerateCore(parents);
			MxPage page = parents.OfType<MxPage>().FirstOrDefault();
			this.reportBand = page.Bands.OfType<MxReportBand>().First();
			creator = MakeCreator();
		}
		protected virtual RemTextCreator MakeCreator() {
			if(!string.IsNullOrEmpty(Expression)) {
				string format = ExpressionHelper.ConvertToFormat(Expression, out string[] expressions);
				// Variable names take precedence over the expression count: even a single variable
				// expression gets the variables creator.
				if(expressions.Any(x => VariableId.AllNames.Contains(x)))
					return new RemTextCreatorVariables(format, expressions);
				if(expressions.Length > 1)
					return new RemTextCreatorProperties(format, expressions);
				if(expressions.Length == 1)
					return new RemFormatCreatorProperty(format, expressions[0], RaiseCustomDisplayText);
				// Reached when the expression parses to zero expressions; no display text callback
				// is attached.
				return new RemFormatCreatorProperty(format, string.Empty, null);
			}
			// Without an Expression, the plain creator is used.
			return new RemTextCreator();
		}
		protected void RaiseCustomDisplayText(DisplayTextEventArgs e) {
			this.reportBand.RaiseControlDisplayText(this, e);
		}
		protected override RemObject CreateObjectCore(IResourceStorage resStorage, IStringMeasurer measurer, object dataRow) {
			var obj = creator.Create(dataRow, Text);
			obj.StyleId = GetStyleId(resStorage);
			obj.KeepTogether = KeepTogether;
			// With only CanGrow, the height is at least Height: a measured 40 with Height 25 gives
			// 40, and a measured 10 gives 25. With only CanShrink, the height is at most Height.
			// With both, the measured height is used unchanged.
			if(CanGrow || CanShrink) {
				RemStyle style = resStorage.GetStyle(obj.StyleId);
				// The text is measured at the control's Width, so wrapping decides the height.
				SizeF textSize = measurer.MeasureString(obj.Text, style.FontDescriptor, style.TextDecorations, style.FontSize, Width);
				float height = textSize.Height;
				if(!CanGrow)
					height = Math.Min(height, Height);
				if(!CanShrink)
					height = Math.Max(height, Height);
				obj.Rect = new RectangleF(Left, Top, Width, height);
			} else 
				obj.Rect = Bounds;
			return obj;
		}
		protected override RemStyle CreateStyle() {
			RemStyle result = base.CreateStyle();
			result.HorizontalTextAlignment = HorizontalTextAlignment;
			result.VerticalTextAlignment = VerticalTextAlignment;
			return result;
		}
		protected override string DebuggerDisplay() {
			return !string.IsNullOrEmpty(Text) ? base.DebuggerDisplay() + " '" + Text + "'" : base.DebuggerDisplay();
		}
	}
}
