/*
 * Turns a filter-expression string into tokens, one for each Scan call. Scan skips blanks and
 * comments, records where the token starts, and dispatches on its first character to a helper that
 * reads the rest and yields a token type plus an optional literal value or identifier name. All
 * helpers share the read position, the 1-based line and column counters and the end-of-line state
 * kept by Read, so characters are consumed through Read to keep positions right. Whether the
 * previous token carried a name decides how a '[' is read. LexerHelper supplies the identifier
 * character classes and the case-insensitive keyword table.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering;

public partial class Scanner {
	/// <summary>
	/// Line and column start at 1. pos is the index of the next unread character in Buffer.
	/// </summary>
	int col = 1;
	int line = 1;
	int pos;
	/// <summary>
	/// Holds the last end-of-line character read, so that the '\n' of a "\r\n" pair does not count
	/// as a second line break.
	/// </summary>
	char pendingEOLToSkip;
	/// <summary>
	/// Set by Scan when the last token carried a name; ScanCore uses it to tell an index bracket
	/// from a bracketed identifier.
	/// </summary>
	bool afterIdent;
	string Buffer { get; }

	public Scanner(string source)
	{
		Buffer = source;
	}

	bool Peek(out char peekChar) => _Peek_Exact_Pos(pos, out peekChar);

	/// <summary>
	/// Looks at any index without consuming it, and gives '\0' and false past the end.
	/// </summary>
	bool _Peek_Exact_Pos(int posInBuffer, out char peekChar)
	{
		if (posInBuffer >= Buffer.Length) { peekChar = '\0'; return false; }

		peekChar = Buffer[posInBuffer]; return true;
	}

	/// <summary>
	/// Past the end this returns '\0'. That character is in the Control category, so the
	/// identifier-continuation loops stop there.
	/// </summary>
	char Peek(char failValue = '\0')
	{ if(Peek(out char chr)) return chr; return failValue; }

	bool Read() => Read(out _);

	bool Read(out char nextChar)
	{
		if (pos >= Buffer.Length) { nextChar = '\0'; return false; }

		nextChar = Buffer[pos]; pos++;
		if (nextChar is '\n' or '\r') // found eol (\r, \n or \r\n)
		{
			if (pendingEOLToSkip == '\r' && nextChar == '\n') pendingEOLToSkip = '\0';
			else
			{
				pendingEOLToSkip = nextChar;
				col = 1; line++;
			}
		} else
		{ pendingEOLToSkip = '\0'; col++; }
		return true;
	}

	bool YieldCommentTokens => false;

	/// <summary>
	/// Returns the next token, including its start and end line and column. At the end of input
	/// ScanCore yields End.
	/// </summary>
	public Token Scan()
	{
		TokenType type;
		object litVal; string ident;
		int startLine, startCol;
		do
		{
			SkipBlanks();
			// The start is taken after blanks are skipped, so the token position points at its
			// first real character.
			startLine = line; startCol = col;
			type = ScanCore(out litVal, out ident);
		} while (type == TokenType.Comment); // comments are skipped
		afterIdent = ident is not null;  // keywords are not idents
		return new Token((int)type, startLine, startCol, line, col, litVal, ident);
	}

	/// <summary>
	/// The first character is consumed before the switch, so each helper starts just past it and
	/// reads the remainder.
	/// </summary>
	TokenType ScanCore(out object literalValue, out string identifier)
	{
		TokenType ReadAndReturn(TokenType rv)
		{ _ = Read(); return rv; }
		literalValue = null;
		identifier = null;
		if (!Read(out char peekCh)) return TokenType.End;
		switch (peekCh)
		{
			case '\'': // singleQuote character state
				return CoreDoStringOrCharLiteral(out literalValue);
			case '#': // start of a date, time or datetime literal, or '##'
				// "##" starts a typed literal whose type name and value are separate; a single '#'
				// starts a date or time literal.
				if (Peek('\0') == '#')
				{ Read(); return CoreDoOtherSharpLiteral(out literalValue); }
				return CoreDoDateTimeLiteral(out literalValue);
			case '?': // parameter with name possibly or '??'
				if (Peek('\0') == '?')
				{  Read(); return TokenType.MissingValueBinaryOperator; }
				// A lone '?' becomes a parameter token, with a name if identifier characters
				// follow.
				return CoreDoParam(out identifier);
			case '{': // guid literal
				return CoreDoGuidLiteral(out literalValue);
			case '0': // digit
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				return CoreDoNumber(out literalValue);
			case '.': // decimal separator or start of a decimal literal
				// A dot followed by a digit starts a number, so ".5" becomes the double 0.5;
				// otherwise it is a member-access dot.
				char nextCh = Peek('\0');
				if (nextCh >= '0' && nextCh <= '9') return CoreDoNumber(out literalValue);
				return TokenType.Dot;
			case '+': // plus operator
				return TokenType.Add;
			case '-': // minus operator
				return TokenType.Subtract;
			case '*': // star operator
				return TokenType.Multiply;
			case '/': // slash operator or comment start
				nextCh = Peek('\0');
				// The slash is already read, and the '*' or '/' is still pending for the comment
				// reader.
				if (nextCh == '*' || nextCh == '/') return CoreDoComments();
				return TokenType.Divide;
			case '%': // percent operator
				return TokenType.Remainder;
			case '&': // ampersand operator or '&&'
				if (Peek('\0') == '&')
				{ return ReadAndReturn(TokenType.LogicalAnd); }
				return TokenType.BitwiseAnd;
			case '|': // pipe operator or '||'
				if (Peek('\0') == '|')
				{ return ReadAndReturn(TokenType.LogicalOr); }
				return TokenType.BitwiseOr;
			case '~': // tilde operator
				return TokenType.BitwiseNot;
			case '[': // Compound Ident
				// After a named token such as "x", '[' opens an index. Elsewhere it starts a
				// bracketed identifier.
				if (afterIdent) return TokenType.OpenSquareBracket;
				return CoreDoBrEnclosedIdent(out identifier);
			case ']': // Compound Ident end
				return TokenType.CloseSquareBracket;
			case '^': // Xor
				return TokenType.BitwiseXor;
			case '!': // exclamation operator or '!='
				if (Peek('\0') == '=') { Read(); return TokenType.NotEqual; }
				return TokenType.LogicalNot;
			case '=': // equal operator
				// '=' and '==' both give Equal; '!=' and '<>' both give NotEqual.
				if (Peek('\0') == '=') Read();
				return TokenType.Equal; // or '=='
			case '<': // less-than operator, '<>', '<=' and '<<'
				nextCh = Peek('\0');
				switch (nextCh)
				{
					case '>': return ReadAndReturn(TokenType.NotEqual);
					case '=': return ReadAndReturn(TokenType.LessOrEqual);
					case '<': return ReadAndReturn(TokenType.ShiftLeft);
					default:return TokenType.Less;
				}
			case '>': // greater-than operator
				nextCh = Peek('\0');
				if (nextCh == '=') return ReadAndReturn(TokenType.GreaterOrEqual);
				if (nextCh == '>') return ReadAndReturn(TokenType.ShiftRight);
				return TokenType.Greater;
			case '@': // at-prefixed identifier
				return CoreDoAtIdent(out identifier);
			case '(': // Group Start
				return TokenType.OpenBracket;
			case ')': // Group End
				return TokenType.CloseBracket;
			case ',': // param sep
				return TokenType.Comma;
			default:
				// Any other character goes to identifier and keyword reading, which yields Illegal
				// if it cannot start an identifier.
				return CoreDoIdentOrKeyword(peekCh, out identifier);
		}
	}// ScanCore

	/// <summary>
	/// Reads an identifier whose first character ScanCore has already consumed. The keyword check
	/// ignores case.
	/// </summary>
	TokenType CoreDoIdentOrKeyword(char start, out string name)
	{
		name = null;
		// Steps back one position to include the already-read first character.
		int sponPos = pos - 1;
		if (!LexerHelper.CanStartUnicodeIdentifier(start))
		{ return TokenType.Illegal; }

		while ( LexerHelper.CanContinueUnicodeIdentifier( Peek('\0')) )
		{ Read(); }

		int identLen = pos - sponPos;

		TokenType keywordType = LexerHelper.DecideKeywords( Buffer.AsSpan( sponPos, identLen ));
		// Only plain identifiers get a name, so keywords leave afterIdent false.
		if (keywordType == TokenType.Identifier) name = Buffer.Substring(sponPos, identLen);
		return keywordType;
	}

	/// <summary>
	/// Reads the name after '@', which must begin with an identifier start character. The returned
	/// name does not include the '@'.
	/// </summary>
	TokenType CoreDoAtIdent(out string ident)
	{
		ident = null;
		int identStart = pos;
		if (!Read(out char startChar)) return TokenType.Illegal;

		if (!LexerHelper.CanStartUnicodeIdentifier( startChar )) return TokenType.Illegal;

		while (LexerHelper.CanContinueUnicodeIdentifier(Peek('\0')))
			Read();
		ident = Buffer.Substring(identStart, pos - identStart);
		return TokenType.At;
	}

	/// <summary>
	/// Reads up to the closing ']'. A backslash makes the next character literal, and \n, \r and \t
	/// become control characters. For "[a\]b]" the raw text is "a\]b" and the name is "a]b". An end
	/// of input inside the brackets yields Illegal.
	/// </summary>
	TokenType CoreDoBrEnclosedIdent(out string ident)
	{
		ident = null;
		bool foundCL = false;
		int encodedCharCntr = 0;
		int identStart = pos;
		while (true)
		{
			if (!Read(out char chr)) return TokenType.Illegal;
			if (chr == ']')
			{ if (foundCL) break; else return TokenType.Illegal; }
			// Set once any character has been read, so an empty "[]" is Illegal.
			foundCL = true;
			if (chr == '\\') // escaped char possibly so
			{
				encodedCharCntr++;
				if (!Read()) return TokenType.Illegal;
			}
		}
		// this means there is no '\\' between identStart and pos(exc. the '[' start and ']' end)
		int identLength = pos - identStart - 1;
		if (encodedCharCntr == 0)
		{
			ident = Buffer.Substring(identStart, identLength);
		}
		else
		{
			StringBuilder sb = new StringBuilder();
			// forEnd is the last character before the closing bracket. Escapes are decoded by
			// walking the raw text again.
			int forStart = identStart, forEnd = pos - 2;
			for (int walk = forStart; walk <= forEnd; walk++ )
			{
				char chr = Buffer[walk];
				if (chr == '\\')
				{
					walk++; char nextChr = Buffer[walk];
					char trChar = nextChr switch { 'n' => '\n', 'r'=>'\r', 't'=> '\t', _=>nextChr};
					sb.Append( trChar );
				}
				else sb.Append(chr);
			}
			ident = sb.ToString();
		}
		return TokenType.QuotedIdentifier;
	}

	/**
	 * Numeric literals: digits with an optional dot and exponent, followed by an optional suffix.
	 * B = byte, BS = sbyte, SB = sbyte, S = short, SU = ushort, US = ushort, I = int, IU = uint,
	 * U = uint, UI = uint, L = long, LU = ulong, UL = ulong (integer suffixes only without dot and exponent),
	 * F = float, D = double, M = decimal (not after an exponent).
	 * Without a suffix: int, long or decimal for integers, double otherwise.
	 */
	TokenType CoreDoNumber(out object value)
	{
		// Consumes the current character and returns the one after it.
		char ReadPeek() { _ = Read(); return Peek('\0'); }

		TypeCode ReadRet(TypeCode rv)
		{ _ = Read(); return rv; }

		// Consumes any suffix found, so the suffix is not part of the number text passed to the
		// parser. With no suffix, a literal that has a dot or an exponent is a double, and any
		// other literal gets Object so that the parser picks its type.
		TypeCode ReadTypeCodeSuffix(bool dotProcessed, bool eProcessed)
		{
			TypeCode typeCode;
			switch (Peek())
			{
				case 'b' or 'B' when !dotProcessed && !eProcessed:   // suffixes: B=byte, BS=sbyte
					char ch = ReadPeek(); typeCode = ch is 'S' or 's' ? ReadRet(TypeCode.SByte) : TypeCode.Byte; break;
				case 'u' or 'U' when !dotProcessed && !eProcessed:  // suffixes: U=unsigned, S=Short, L=Long 
					// After 'U', an unknown next character is left unread and the type is uint.
					// "UL" gives ulong and "US" gives ushort.
					typeCode = ReadPeek() switch { 'I' or 'i' => ReadRet(TypeCode.UInt32), 'S' or 's' => ReadRet(TypeCode.UInt16), 'L' or 'l' => ReadRet(TypeCode.UInt64), _ => TypeCode.UInt32 }; break;
				case 'i' or 'I' when !dotProcessed && !eProcessed:  // suffixes: I, IU
					typeCode = ReadPeek() is 'U' or 'u' ? ReadRet(TypeCode.UInt32) : TypeCode.Int32; break;
				case 'l' or 'L' when !dotProcessed && !eProcessed:  // suffixes: L, LU
					typeCode = ReadPeek() is 'U' or 'u' ? ReadRet(TypeCode.UInt64) : TypeCode.Int64; break;
				case 's' or 'S' when !dotProcessed && !eProcessed:  // suffixes: SB = sbyte, SU = ushort, S = short
					typeCode = ReadPeek() switch { 'B' or 'b' => ReadRet(TypeCode.SByte), 'U' or 'u' => ReadRet(TypeCode.UInt16), _ => TypeCode.Int16 }; break;
				case 'd' or 'D':                         // suffixes: D=double
					typeCode = ReadRet(TypeCode.Double); break;
				case 'f' or 'F':                         // suffixes: F=float
					typeCode = ReadRet(TypeCode.Single); break;
				// After an exponent 'M' is not taken. The default branch then makes the literal a
				// double and leaves the 'm' for the next token.
				case 'm' or 'M' when !eProcessed:        // suffixes: M=decimal
					typeCode = ReadRet(TypeCode.Decimal); break;
				default:
					if (dotProcessed || eProcessed) return TypeCode.Double;
					typeCode = TypeCode.Object; break;
			}
			return typeCode;
		}

		value = null;
		// The first digit or dot was already read by ScanCore. No sign is read here, because '-'
		// is scanned as Subtract.
		int numberStartPos = pos - 1;
		bool containsDot = Buffer[numberStartPos] == '.';
		bool containsExpE = false;
		bool reading = true;
		while(reading)
		{
			char chr = Peek('\0');
			switch (chr)
			{
				case >= '0' and <= '9':
					Read();
					break;
				// A second dot, or a dot after the exponent, ends the number.
				case '.' when !containsDot && !containsExpE:
					containsDot = true;
					Read(); break;
				case 'e' or 'E' when !containsExpE:
					containsExpE = true;
					// The exponent needs at least one digit after an optional sign. "1e" and "1e+"
					// are Illegal.
					chr = ReadPeek();
					if (chr == '+' || chr == '-') chr = ReadPeek();
					if(chr >= '0' && chr <= '9') Read();
					else return TokenType.Illegal;
					break;
				default:
					reading = false;
					break;
			}
		}
		int numberEndPos = pos;

		TypeCode typeCode = ReadTypeCodeSuffix(containsDot, containsExpE);

		// The span covers digits, dot and exponent only. For "12LU" it is "12", which parses as
		// ulong 12.
		ReadOnlySpan<char> numSpan = Buffer.AsSpan(numberStartPos, numberEndPos - numberStartPos);

		// A value that does not fit the suffix type, such as "300B", fails to parse and gives
		// Illegal.
		if (TryParseNumberLiteral(numSpan, typeCode, out value)) return TokenType.Literal;

		return TokenType.Illegal;
	}

	/// <summary>
	/// Reads to the first '}' and parses only the text between the braces. Unparsable text or a
	/// missing '}' gives Illegal.
	/// </summary>
	TokenType CoreDoGuidLiteral(out object value)
	{
		int guidStart = pos; value = null;
		char endCh;
		do
		{ if (!Read(out endCh)) return TokenType.Illegal; } while (endCh != '}');
		if (Guid.TryParse( Buffer.AsSpan( guidStart, pos - guidStart -1), out Guid gu)) 
		{ value = gu; return TokenType.Literal; }
		return TokenType.Illegal;
	}

	/// <summary>
	/// Reads up to a single closing '#'. A doubled "##" stands for one '#' and does not end the
	/// literal.
	/// </summary>
	TokenType CoreDoDateTimeLiteral(out object value)
	{
		value = null;
		int litStart = pos;
		char chr;
		bool isDoubleDelim = false;
		while (true)
		{
			if (!Read(out chr)) return TokenType.Illegal;
			if (chr is '#')
			{
				if(Peek('\0') != '#') break;
				isDoubleDelim = true;
				Read();
			}
		}
		string bufLoc = Buffer; int litLength = pos - litStart - 1; bool bang=false;
		if (litLength >= 2 ) // check for exclamations
		{
			// Text wrapped as "!...!" is stripped of the marks and parsed as a date-only or
			// time-only value.
			bang = bufLoc[litStart] is '!' && bufLoc[litStart + litLength - 1]is '!';
			if(bang) { litStart++; litLength -=2; }
		}
		// A copy is needed only when "##" pairs have to collapse; otherwise the buffer is sliced
		// directly.
		ReadOnlySpan<char> literalTextSpan = isDoubleDelim ?
			bufLoc.Substring(litStart, litLength).Replace( "##", "#").AsSpan() 
			: bufLoc.AsSpan( litStart, litLength );
		value = TryParseDateTimeLiteral(literalTextSpan, bang);
		if(value is not null) return TokenType.Literal;
		return TokenType.Illegal;
	}

	/// <summary>
	/// Reads "##type#value#". The type name runs to the first '#', and the value ends at a single
	/// '#', with "##" standing for '#'.
	/// </summary>
	TokenType CoreDoOtherSharpLiteral(out object value)
	{
		value = null;
		int userTypeStart = pos;
		char stChr;
		do{ if (!Read(out stChr)) return TokenType.Illegal; } while (stChr != '#');
		int userValueStart = pos;
		bool isUserValueDoubleDelim = false;
		while (true)
		{
			if (!Read(out char chr)) return TokenType.Illegal;
			if (chr is '#')
			{
				if(Peek('\0') != '#') break;
				isUserValueDoubleDelim = true;
				Read();
			}
		}
		var bufLoc = Buffer; int typeLen = userValueStart - userTypeStart -1;
		// Reached only after the whole literal was consumed, so scanning resumes after it.
		if (typeLen < 1) return TokenType.Illegal; // a type name of at least one character is required
		string originalType = bufLoc.Substring(userTypeStart, typeLen);
		int userValueLength = pos - userValueStart - 1;
		string originalValue = bufLoc.Substring(userValueStart, userValueLength);
		if (isUserValueDoubleDelim)
			value = Expr.DoUserValueParseCore( originalType, originalValue.Replace( "##", "#" ));
		else value = Expr.DoUserValueParseCore( originalType, originalValue );
		// The token is a literal whatever value the parse call returns.
		return TokenType.Literal;
	}

	/// <summary>
	/// Reads a single-quoted literal in which '' stands for one quote. A missing closing quote
	/// gives Illegal.
	/// </summary>
	TokenType CoreDoStringOrCharLiteral(out object value)
	{
		int contentLen = 0, contentStart = pos;
		bool foundDoubleEscapes = false;
		while (true)
		{
			if (!Read(out char chr)) { value = null; return TokenType.Illegal; }
			if(chr is '\'')
			{
				if (Peek('\0') == '\'')
				{
					Read(); foundDoubleEscapes = true;
				}
				else break;
			}
			contentLen++;
		}
		// One content character followed by 'c' or 'C', as in 'x'c, gives a char instead of a
		// string.
		bool isCharS = contentLen == 1 && Peek('\0') is 'C' or 'c';
		if (isCharS)
		{ Read(); value = Buffer[contentStart]; }
		else
		{
			// The length excludes the closing quote; the ''-pairs are then collapsed.
			value = Buffer.Substring(contentStart, pos-contentStart-1);
			if (foundDoubleEscapes) value = ((string)value).Replace( "''", "'");
		}
		return TokenType.Literal;
	}

	/// <summary>
	/// Uses continuation characters from the first position, so "?1" gets the name "1". A bare '?'
	/// has a null name.
	/// </summary>
	TokenType CoreDoParam(out string paramName)
	{
		int identStart = pos;
		while (LexerHelper.CanContinueUnicodeIdentifier(Peek()) )
		{ Read(); }
		paramName = identStart == pos ? null : Buffer.Substring(identStart, pos - identStart);
		return TokenType.Param;
	}



	/// <summary>
	/// Control covers tab, CR and LF, and SpaceSeparator covers spaces. Reading through Read keeps
	/// line counting right.
	/// </summary>
	void SkipBlanks()
	{
		while (Peek(out char ch) &&
			CharUnicodeInfo.GetUnicodeCategory(ch) is UnicodeCategory.Control or UnicodeCategory.SpaceSeparator)
			Read(out _);
	}

	/// <summary>
	/// Parses with the invariant culture into the type the suffix picked. A failed parse gives
	/// false and a null value.
	/// </summary>
	internal static bool TryParseNumberLiteral(ReadOnlySpan<char> span, TypeCode tc, [MaybeNullWhen(false)] out object value)
	{
		object parsedOb;
		switch (tc)
		{
			case TypeCode.Byte:
				parsedOb = byte.TryParse(span, CultureInfo.InvariantCulture, out byte bVal) ? bVal : null;
				break;
			case TypeCode.SByte:
				parsedOb = sbyte.TryParse(span, CultureInfo.InvariantCulture, out sbyte sBVal) ? sBVal : null;
				break;
			case TypeCode.Int16:
				parsedOb = short.TryParse(span, CultureInfo.InvariantCulture, out short iSVal) ? iSVal : null;
				break;
			case TypeCode.UInt16:
				parsedOb = ushort.TryParse(span, CultureInfo.InvariantCulture, out ushort uSVal) ? uSVal : null;
				break;
			case TypeCode.Int32:
				parsedOb = int.TryParse(span, CultureInfo.InvariantCulture, out int iVal) ? iVal : null;
				break;
			case TypeCode.UInt32:
				parsedOb = uint.TryParse(span, CultureInfo.InvariantCulture, out uint uVal) ? uVal : null;
				break;
			case TypeCode.Int64:
				parsedOb = long.TryParse(span, CultureInfo.InvariantCulture, out long iLVal) ? iLVal : null;
				break;
			case TypeCode.UInt64:
				parsedOb = ulong.TryParse(span, CultureInfo.InvariantCulture, out ulong uLVal) ? uLVal : null;
				break;
			case TypeCode.Decimal:
				parsedOb = decimal.TryParse(span, CultureInfo.InvariantCulture, out decimal dMVal) ? dMVal: null;
				break;
			case TypeCode.Double:
				parsedOb = double.TryParse(span, CultureInfo.InvariantCulture, out double dVal) ?dVal: null;
				break;
			case TypeCode.Single:
				parsedOb = float.TryParse(span, CultureInfo.InvariantCulture, out float fVal) ? fVal : null;
				break;
			// With no suffix the narrowest fit wins: "5" is an int, "3000000000" is a long, and a
			// twenty-digit value falls through to decimal.
			case TypeCode.Object: // any numeric without declared
				if(int.TryParse(span, CultureInfo.InvariantCulture, out int ooVal))
				{ parsedOb = ooVal; break;}
				if(long.TryParse(span, CultureInfo.InvariantCulture, out long ooLVal))
				{ parsedOb = ooLVal; break;}
				if(decimal.TryParse(span, CultureInfo.InvariantCulture, out decimal ooDMVal))
				{parsedOb = ooDMVal; break;}
				parsedOb = null; break;
			default:
				// Only the type codes chosen by the number reader are expected here.
				throw new ArgumentException($"unexpected type code '{tc}'");
		}
		value = parsedOb;
		return  parsedOb is not null;
	}

	/// <summary>
	/// Returns the parsed boxed value, or null when no form matches.
	/// </summary>
	internal static object TryParseDateTimeLiteral(ReadOnlySpan<char> span, bool bangs)
	{
		if(bangs)
		{
			if (DateOnly.TryParse(span, CultureInfo.InvariantCulture, out DateOnly cOnly)) { return cOnly; }
			if (TimeOnly.TryParse(span, CultureInfo.InvariantCulture, out TimeOnly dOnly)) { return dOnly; }
			return null;
		}
		// TimeSpan is tried first, so a plain time such as "1:30" without the marks becomes a
		// TimeSpan.
		if (TimeSpan.TryParse(span, CultureInfo.InvariantCulture, out TimeSpan spanOf)) { return spanOf; }
		// Text ending in a zone shape like "+02:00" is parsed only as a DateTimeOffset, and a
		// failure there returns null instead of trying DateTime.
		if (span.Length >= 10 && span[^6] is '+' or '-' && span[^5] is >='0' and <='1' 
			&& span[^4] is >= '0' and <= '9' && span[^3] is ':' && span[^2] is >= '0' and <='9'
			&& span[^1] is >= '0' and <= '9')
		{
			if (DateTimeOffset.TryParse(span, CultureInfo.InvariantCulture, out DateTimeOffset dOffset)) { return dOffset; }
			else return null;
		} else
		if (DateTime.TryParse(span, CultureInfo.InvariantCulture, out DateTime dtime)) { return dtime; }
		return null;
	}

}

/// <summary>
/// Character classes for identifiers, plus a case-insensitive keyword table shared by the scanner.
/// </summary>
public static class LexerHelper
{
	/// <summary>
	/// Letters, letter numbers and '_' may begin an identifier; digits may not.
	/// </summary>
	public static bool CanStartUnicodeIdentifier(char value)
	{
		UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(value);
		switch (cat)
		{
			case UnicodeCategory.UppercaseLetter:
			case UnicodeCategory.LowercaseLetter:
			case UnicodeCategory.TitlecaseLetter:
			case UnicodeCategory.ModifierLetter:
			case UnicodeCategory.OtherLetter:
			case UnicodeCategory.LetterNumber: return true;
			default: return value is '_';
		}
	}

	/// <summary>
	/// Adds combining marks, decimal digits and connector punctuation such as '_' to the start set.
	/// </summary>
	public static bool CanContinueUnicodeIdentifier(char value)
	{
		UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(value);
		switch (cat)
		{
			case UnicodeCategory.UppercaseLetter:
			case UnicodeCategory.LowercaseLetter:
			case UnicodeCategory.TitlecaseLetter:
			case UnicodeCategory.ModifierLetter:
			case UnicodeCategory.OtherLetter:
			case UnicodeCategory.NonSpacingMark:
			case UnicodeCategory.SpacingCombiningMark:
			case UnicodeCategory.DecimalDigitNumber:
			case UnicodeCategory.LetterNumber:
			case UnicodeCategory.ConnectorPunctuation: return true;
			default: return false;
		}
	}

	public static bool IsKeyword(string name) => DecideKeywords(name) != TokenType.Identifier;

	/// <summary>
	/// Matches by length and then by characters, ignoring case. It covers the ten words in, is, or,
	/// not, and, true, null, like, false and between, and any other text is an Identifier.
	/// </summary>
	internal static TokenType DecideKeywords(ReadOnlySpan<char> str)
	{
		switch (str.Length)
		{
			case 2:
				return str[0] switch
				{
					'i' or 'I' => str[1] switch { 'n' or 'N' => TokenType.InComparisonBinaryOperator, 's' or 'S' => TokenType.IsUnaryPostfixOperator, _ => TokenType.Identifier },
					'o' or 'O' => str[1] switch { 'r' or 'R' => TokenType.Or, _ => TokenType.Identifier },
					_ => TokenType.Identifier
				};
			case 3:
				return str[0] switch
				{
					'n' or 'N' when str[1] is 'o' or 'O' => str[2] switch { 't' or 'T' => TokenType.Not, _ => TokenType.Identifier },
					'a' or 'A' when str[1] is 'n' or 'N' => str[2] switch { 'd' or 'D' => TokenType.And, _ => TokenType.Identifier },
					_ => TokenType.Identifier
				};
			case 4:
				return str[0] switch
				{
					't' or 'T' when str[1] is 'r' or 'R' && str[2] is 'u' or 'U' => str[3] switch { 'e' or 'E' => TokenType.BoolLiteralTrue, _ => TokenType.Identifier },
					'n' or 'N' when str[1] is 'u' or 'U' && str[2] is 'l' or 'L' => str[3] switch { 'l' or 'L' => TokenType.NullLiteral, _ => TokenType.Identifier },
					'l' or 'L' when str[1] is 'i' or 'I' && str[2] is 'k' or 'K' => str[3] switch { 'e' or 'E' => TokenType.CompareLikeBinaryOperator, _ => TokenType.Identifier },
					_ => TokenType.Identifier
				};
			case 5:
				return str[0] is 'f' or 'F' && str[1] is 'a' or 'A' && str[2] is 'l' or 'L' && str[3] is 's' or 'S' && str[4] is 'e' or 'E' ?
					TokenType.BoolLiteralFalse : TokenType.Identifier;
			case 7:
				return str[0] is 'b' or 'B' && str[1] is 'e' or 'E' && str[2] is 't' or 'T' && str[3] is 'w' or 'W' && str[4] is 'e' or 'E' && str[5] is 'e' or 'E' && str[6] is 'n' or 'N' ?
					TokenType.BetweenBinaryOperator : TokenType.Identifier;
			default:
				return TokenType.Identifier;
		}
	}
}
