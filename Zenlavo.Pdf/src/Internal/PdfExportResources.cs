using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace Zenlavo.Pdf.Internal {
	/// <summary>
	/// Names the resources a page's content stream uses (colour spaces, patterns, fonts, images,
	/// graphics states) in the page's resource dictionary; each object gets one name per page.
	/// </summary>
	public class PdfExportResources {
		readonly PdfResources resources;
		readonly Dictionary<PdfObject, string> names = new();
		int counter;

		public PdfExportResources(PdfResources resources) => this.resources = resources;

		public string AddColorSpace(PdfObject colorSpace) => Add("/ColorSpace", "CS", colorSpace);
		public string AddPattern(PdfTilingPattern pattern) => Add("/Pattern", "P", pattern);
		public string AddFont(PdfObject font) => Add("/Font", "F", font);
		public string AddImage(PdfObject image) => Add("/XObject", "Im", image);
		public string AddGraphicsState(PdfObject state) => Add("/ExtGState", "GS", state);

		string Add(string category, string prefix, PdfObject obj) {
			if(names.TryGetValue(obj, out var name))
				return name;
			var dictionary = resources.Elements.GetDictionary(category);
			if(dictionary == null) {
				dictionary = new PdfDictionary();
				resources.Elements[category] = dictionary;
			}
			do
				name = "/" + prefix + (counter++);
			while(dictionary.Elements.ContainsKey(name));
			if(obj.Reference != null)
				dictionary.Elements.SetReference(name, obj);
			else
				dictionary.Elements[name] = obj;
			names.Add(obj, name);
			return name;
		}
	}
}
