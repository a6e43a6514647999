/*
 * Holds the report's pages and produces the paginated document. It prepares the whole component
 * tree, runs the generator, then lets every component finish up.
 */
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Reports.Interfaces;

namespace Zenlavo.DocumentProcessing.Reports {
	public class MxReport : MxComponent {
		public IList<MxPage> Pages { get; init; } = new List<MxPage>();
		protected override IEnumerable<IMxComponent> Components => Pages;

		public IRemDocument GenerateDocument() {
			BeforeGenerateCore(new List<IMxComponent>());
			try {
				using RemDocumentGenerator generator = new RemDocumentGenerator(this);
				return generator.Generate();
			}
			finally {
				// Runs even when generation throws, after the generator has already been disposed.
				AfterGenerateCore();
			}
		}
	}
}
