/*
 * Turns a font name string such as "Example Sans Bold Italic" into a FontDescriptor. The static
 * constructor builds one case-insensitive regex from keyword groups and maps each generated group
 * name to a builder action. ParseFontName matches the regex, joins the family-name tokens and runs
 * the action of each keyword group that matched. The two public methods then merge in GDI style
 * flags or attributes reported by a font file before creating the descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Zenlavo.Drawing.Internal {
	public static class FontDescriptorParser {
		const string HEAD_GROUP_NAME = "familyNameHead";
		const string TAIL_GROUP_NAME = "familyNameTail";
		static readonly Regex nameRegex;
		/// <summary>
		/// Maps the generated group names "g0", "g1", … to the builder action of the entry at that
		/// index in the groups array.
		/// </summary>
		static readonly IDictionary<string, Action<FontDescriptorBuilder>> groupMapping;
		static FontDescriptorParser() {
			// Each entry pairs a builder action with its spellings. Regex alternation tries
			// entries in this order, so where two entries could match the same token, the earlier
			// one is used: "normal" sets Stretch, not Weight.
			var groups = new GroupInfo[] {
				new GroupInfo(builder => builder.Style = GraphicsFontStyle.Italic, new[] { "italic", "kursiv", "ital", "ita", "cursive" }),
				new GroupInfo(builder => builder.Style = GraphicsFontStyle.Oblique, new[] { "oblique", "inclined", "backslanted", "backslant", "slanted" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.UltraCondensed, new[] { "ultracondensed", "extra compressed", "ext compressed", "ultra compressed", "ultra condensed", "ultra cond" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.ExtraCondensed, new[] { "extracondensed", "compressed", "extra condensed", "ext condensed", "extra cond", "ext cond"}),
				new GroupInfo(builder => builder.Stretch = FontStretch.SemiCondensed, new[] { "semicondensed", "narrow", "compact", "semi condensed", "semi cond" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.Condensed, new[] { "condensed", "cond" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.Normal, new[] { "normal" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.SemiExpanded, new[] { "semiexpanded", "wide", "semi expanded", "semi extended" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.UltraExpanded, new[] { "ultraexpanded", "ultra expanded", "ultra extended" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.Expanded, new[] { "expanded", "extended" }),
				new GroupInfo(builder => builder.Stretch = FontStretch.ExtraExpanded, new[] { "extraexpanded", "extra expanded", "ext expanded", "extra extended", "ext extended" }),
				new GroupInfo(builder => builder.Weight = FontWeight.Thin, new[] { "thin", "extra thin", "ext thin", "ultra thin" }),
				new GroupInfo(builder => builder.Weight = FontWeight.ExtraLight, new[] { "extralight", "ultralight", "extra light", "ext light", "ultra light" }),
				new GroupInfo(builder => builder.Weight = FontWeight.Light, new[] { "light" }),
				new GroupInfo(builder => builder.Weight = FontWeight.SemiLight, new[] { "semilight" }),
				new GroupInfo(builder => builder.Weight = FontWeight.Normal, new[] { "book", "regular", "normal", "upright" }),
				new GroupInfo(builder => builder.Weight = FontWeight.Medium, new[] { "medium" }),
				new GroupInfo(builder => builder.Weight = FontWeight.DemiBold, new[] { "demibold", "demi bold", "demi", "semibold", "semi bold" }),
				new GroupInfo(builder => builder.Weight = FontWeight.Bold, new[] { "bold" }),
				new GroupInfo(builder => builder.Weight = FontWeight.ExtraBlack, new[] { "ultrablack", "superblack", "extrablack", "extra black", "ext black", "ultra black" }),
				new GroupInfo(builder => builder.Weight = FontWeight.Black, new[] { "black", "heavy", "nord" }),
				new GroupInfo(builder => builder.Weight = FontWeight.ExtraBold, new[] { "extrabold", "superbold", "ultrabold", "extra bold", "ext bold", "ultra bold", "ultra" }),
			};
			groupMapping = new Dictionary<string, Action<FontDescriptorBuilder>>();
			var builder = new StringBuilder();
			// The head is the first run of non-separator characters after any leading separators
			// (whitespace, hyphen, underscore or comma), so the first token is always family name,
			// even a keyword: "Bold" alone gives family "Bold".
			builder.Append(@"(?i)^[\s\-_,]*(?'" + HEAD_GROUP_NAME + @"'[^\s\-_,]+)([\s\-_,]+(");
			for(int i = 0; i < groups.Length; i++) {
				if(i > 0)
					builder.Append("|");
				string name = "g" + i.ToString();
				builder.Append(@"(?'" + name + @"'(");
				var patterns = groups[i].Patterns;
				for(int j = 0; j < patterns.Count; j++) {
					if(j > 0)
						builder.Append('|');
					builder.Append("(");
					// A space inside a spelling becomes one or more separators, so "semi bold"
					// also matches "Semi-Bold" or "semi_bold".
					builder.Append(patterns[j].Replace(" ", @"[\s\-_,]+"));
					builder.Append(")");
				}
				builder.Append("))");
				groupMapping.Add(name, groups[i].Action);
			}
			// Any token that matches no keyword falls into the tail group. The repeated token
			// sequence, plus any trailing separators, must reach the end of the string.
			builder.Append(@"|(?'" + TAIL_GROUP_NAME + @"'[^\s\-_,]+)))*[\s\-_,]*$");
			nameRegex = new Regex(builder.ToString(), RegexOptions.Compiled);
		}
		static void ParseFontName(string gdiFontName, FontDescriptorBuilder builder) {
			var match = nameRegex.Match(gdiFontName);
			// When there is no match or no head, for example an empty or separator-only name, the
			// whole input becomes the family name unchanged.
			if(match.Success && match.Groups.TryGetValue(HEAD_GROUP_NAME, out var familyNameHead) && familyNameHead.Success) {
				// Tail captures hold one entry per non-keyword token and are joined with single
				// spaces, so "Example-Sans_Bold" gives family "Example Sans" and weight Bold.
				if(match.Groups.TryGetValue(TAIL_GROUP_NAME, out var familyNameTail))
					builder.FamilyName = string.Join(' ', new[] { familyNameHead.Value }.Concat(familyNameTail.Captures.Select(c => c.Value)));
				else
					builder.FamilyName = familyNameHead.Value;
				// Named groups come after the head in pattern order, so when two keywords set the
				// same property the later array entry wins: "X Light Bold" and "X Bold Light" both
				// give Bold.
				foreach(Group group in match.Groups) {
					if(group.Success && groupMapping.TryGetValue(group.Name, out var action))
						action(builder);
				}
			}
			else {
				builder.FamilyName = gdiFontName;
			}
		}
		/// <summary>
		/// Italic in the flags forces Italic even when the name said Oblique. Bold only raises the
		/// weight, so "X Black" with the Bold flag stays Black (900).
		/// </summary>
		public static FontDescriptor ParseDescriptor(string gdiFontName, FontStyle style) {
			var builder = new FontDescriptorBuilder();
			ParseFontName(gdiFontName, builder);
			if((style & FontStyle.Italic) != 0)
				builder.Style = GraphicsFontStyle.Italic;
			if((style & FontStyle.Bold) != 0 && builder.Weight < FontWeight.Bold)
				builder.Weight = FontWeight.Bold;
			return builder.CreateFontDescriptor();
		}
		/// <summary>
		/// File values fill in only where the parsed name left the Normal default. An explicit
		/// "Regular" in the name looks the same as no keyword, so the file weight still replaces
		/// it.
		/// </summary>
		public static FontDescriptor ParseFontConfigDescriptor(string fontName, FontWeight fileWeight, GraphicsFontStyle fileStyle, FontStretch fileStretch) {
			var builder = new FontDescriptorBuilder();
			ParseFontName(fontName, builder);
			if(builder.Weight == FontWeight.Normal)
				builder.Weight = fileWeight;
			if(builder.Style == GraphicsFontStyle.Normal)
				builder.Style = fileStyle;
			if(builder.Stretch == FontStretch.Normal)
				builder.Stretch = fileStretch;
			return builder.CreateFontDescriptor();
		}
		class FontDescriptorBuilder {
			/// <summary>
			/// Always assigned by ParseFontName before CreateFontDescriptor is called. Style starts
			/// at its zero value, Normal.
			/// </summary>
			public string FamilyName { get; set; }
			public GraphicsFontStyle Style { get; set; }
			public FontWeight Weight { get; set; } = FontWeight.Normal;
			public FontStretch Stretch { get; set; } = FontStretch.Normal;
			public FontDescriptor CreateFontDescriptor() {
				return new FontDescriptor(FamilyName, Style, Weight, Stretch);
			}
		}

		readonly struct GroupInfo {
			public Action<FontDescriptorBuilder> Action { get; }
			public IList<string> Patterns { get; }
			public GroupInfo(Action<FontDescriptorBuilder> action, IList<string> patterns) {
				Action = action;
				Patterns = patterns;
			}
		}
	}
}
