namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	/// <summary>
	/// Value of a "##tag#data#" literal that no UserValueParse handler claimed; keeps tag and data
	/// so the literal is written back unchanged.
	/// </summary>
	public sealed record UserValueParseFailure(string Tag, string Data);
}
