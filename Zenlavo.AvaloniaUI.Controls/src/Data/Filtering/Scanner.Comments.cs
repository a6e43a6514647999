namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering;

public partial class Scanner {
	/// <summary>
	/// Called with the '/' read and '*' or '/' next. "// ..." runs to the end of the line, "/* ... */"
	/// to its closing mark; an unclosed block comment is Illegal. Scan skips Comment tokens.
	/// </summary>
	TokenType CoreDoComments()
	{
		Read(out char kind);
		if (kind == '/')
		{
			while (Peek(out char chr) && chr is not ('\n' or '\r'))
				Read();
			return TokenType.Comment;
		}
		char prev = '\0';
		while (Read(out char chr))
		{
			if (prev == '*' && chr == '/')
				return TokenType.Comment;
			prev = chr;
		}
		return TokenType.Illegal;
	}
}
