/*
 * Describes a tree of report components, each with a style and child components, plus generation
 * hooks; BeforeGenerate receives the list of parents.
 */
using System.Collections.Generic;
using Zenlavo.DocumentProcessing.Pagination.Generating;

namespace Zenlavo.DocumentProcessing.Reports.Interfaces;
public interface IMxComponent {
	Pagination.RemObjects.RemStyle Style { get; }
	IEnumerable<IMxComponent> Components { get; }
	void BeforeGenerate(IList<IMxComponent> parents);
	void AfterGenerate();
	void EnsureStyle();
}
