/*
 * Keeps named color palettes, copying the given colors into a private list exposed only through a
 * read-only view.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
	public abstract class ColorPalette {
		public string? Name { get; init; }
		/// <summary>
		/// Each read wraps the same list anew, so callers can see but not add or remove colors.
		/// </summary>
		public IList<Color> Colors => colors.AsReadOnly();
		List<Color> colors = new List<Color>();

		public ColorPalette(string name, IEnumerable<Color> sourceColors) {
			Name = name;

			colors.Clear();
			sourceColors.ForEach(c => colors.Add(c));
		}
	}

	public class CustomPalette : ColorPalette {
		public CustomPalette(string name, IEnumerable<Color> sourceColors) : base(name, sourceColors) {
		}
	}
}
