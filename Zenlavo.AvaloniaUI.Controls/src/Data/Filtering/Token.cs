/*
 * Immutable record of one lexical token: a kind code, its start and end line and column, and an
 * optional literal value or identifier name.
 */
using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	public class Token {
		public readonly int kind;
		public readonly int line;
		public readonly int col;
		public readonly int endLine;
		public readonly int endCol;

		/// <summary>
		/// Write-only, and any assignment throws; the attributes hide it from designers and code
		/// completion.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal string val { set { throw new NotSupportedException(); } }

		public readonly string IdentName;
		public readonly object LiteralValue;

		public Token() { }
		public Token(int kind, int line, int col, int endLine, int endCol, object literalValue, string identName) {
			this.kind=kind;
			this.line=line;
			this.col=col;
			this.endLine=endLine;
			this.endCol=endCol;
			IdentName=identName;
			LiteralValue=literalValue;
		}
	}
}
