/*
 * Base of the report component tree. Each node exposes its children, and generation walks them
 * through interface methods that route to overridable core methods. A style is created on demand
 * and registered with resource storage once per component.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Zenlavo.Drawing.Internal;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Reports.Interfaces;

namespace Zenlavo.DocumentProcessing.Reports {
	public class MxComponent : IMxComponent {
		int? styleId;

		public RemStyle Style { get; set; }

		IEnumerable<IMxComponent> IMxComponent.Components => Components;
		protected virtual IEnumerable<IMxComponent> Components => Enumerable.Empty<IMxComponent>();

		void IMxComponent.BeforeGenerate(IList<IMxComponent> parents) => BeforeGenerateCore(parents);
		void IMxComponent.AfterGenerate() => AfterGenerateCore();
		void IMxComponent.EnsureStyle() => EnsureStyleCore();

		protected virtual void BeforeGenerateCore(IList<IMxComponent> parents) {
			// Pushing before the children and popping after keeps parents as the ancestor chain
			// for each child, so the Add and RemoveAt must stay paired.
			parents.Add(this);
			foreach (IMxComponent child in Components)
				child.BeforeGenerate(parents);
			parents.RemoveAt(parents.Count - 1);
		}

		protected virtual void AfterGenerateCore() {
			foreach (IMxComponent child in Components)
				child.AfterGenerate();
		}

		protected int GetStyleId(IResourceStorage resStorage) {
			// The id is cached after the first call, so later calls return it without adding the
			// style to resStorage again.
			if (!styleId.HasValue) {
				EnsureStyleCore();
				styleId = resStorage.AddStyle(Style);
			}
			return styleId.Value;
		}
		void EnsureStyleCore() {
			// A Style the caller has set is kept; the CreateStyle default fills in only when none
			// was set.
			if (Style == null)
				Style = CreateStyle();
		}

		protected virtual RemStyle CreateStyle() {
			return new RemStyle() {
				FontDescriptor = new FontDescriptor("Arial", GraphicsFontStyle.Regular, FontWeight.FW_NORMAL, FontStretch.Normal),
				TextDecorations = TextDecorations.Default,
				FontSize = 12,
				ForeColor = Color.Black,
				WordWrapping = WordWrapping.Wrap
			};
		}
	}
}
