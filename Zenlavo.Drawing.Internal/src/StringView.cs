/*
 * A window into a source string by offset and length, so sub-views share one string and text is
 * copied out only by GetText.
 */
namespace Zenlavo.Drawing.Internal;

public class StringView {
	public string SourceString { get; }
	public int Offset { get; }
	public int Length { get; }
	/// <summary>
	/// EndOffset is inclusive: offset 2 with length 3 gives 4, and an empty view gives Offset - 1.
	/// </summary>
	public int EndOffset => Offset + Length - 1;
	/// <summary>
	/// Indexes relative to the view's start, not the source string's.
	/// </summary>
	public char this[int index] => SourceString[Offset + index];
	public StringView(string source) : this(source, 0, source.Length) { }
	StringView(string source, int offset, int length) {
		SourceString = source;
		Offset = offset;
		Length = length;
	}
	/// <summary>
	/// Takes the rest of the view from offset onward.
	/// </summary>
	public StringView SubView(int offset) => SubView(offset, Length - offset);
	public StringView SubView(int offset, int length) => new StringView(SourceString, Offset + offset, length);
	public string GetText() => SourceString.Substring(Offset, Length);
}
