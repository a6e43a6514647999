/*
 * Exposes each SVG in the Office resource folder as a static IImage property of Office. Every
 * getter passes a fixed avares URI to GetSvgImage on a static SvgImageCache private to Office and
 * returns the result. Property names are the file names with spaces turned into underscores, and
 * members follow the ordinal order of those names.
 */
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Icons {
    /// <summary>
    /// Office has no instance members, so its icons are reached statically, for example as
    /// Office.Bullets.
    /// </summary>
    public class Office {
        /// <summary>
        /// The static initializer sets this up before the first getter reads it, and it is separate
        /// from the caches of Library, Logo and Models.
        /// </summary>
        static SvgImageCache cache = new SvgImageCache();
        public static Avalonia.Media.IImage Apply_Style {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Apply Style.svg");
            }
        }
        public static Avalonia.Media.IImage Bullets {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Bullets.svg");
            }
        }
        public static Avalonia.Media.IImage Clear_Formatting {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Clear Formatting.svg");
            }
        }
        public static Avalonia.Media.IImage Create_Style {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Create Style.svg");
            }
        }
        public static Avalonia.Media.IImage Decrease_FontSize {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Decrease FontSize.svg");
            }
        }
        /// <summary>
        /// Fill comes before Font_Color because i (0x69) is less than o (0x6F). Font_Color comes
        /// before Format_Painter because n (0x6E) is less than r (0x72).
        /// </summary>
        public static Avalonia.Media.IImage Fill {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Fill.svg");
            }
        }
        public static Avalonia.Media.IImage Font_Color {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Font Color.svg");
            }
        }
        public static Avalonia.Media.IImage Format_Painter {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Format Painter.svg");
            }
        }
        public static Avalonia.Media.IImage Increase_FontSize {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Increase FontSize.svg");
            }
        }
        public static Avalonia.Media.IImage Keep_Source_Formatting {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Keep Source Formatting.svg");
            }
        }
        public static Avalonia.Media.IImage Line_Numbering {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Line Numbering.svg");
            }
        }
        public static Avalonia.Media.IImage Multilevel_List {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Multilevel List.svg");
            }
        }
        public static Avalonia.Media.IImage Paste_Picture {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Paste Picture.svg");
            }
        }
        public static Avalonia.Media.IImage Replace {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/Replace.svg");
            }
        }
        /// <summary>
        /// SubScript and UpperScript keep their inner capitals because their file names have no
        /// spaces, so each property name equals its file name exactly.
        /// </summary>
        public static Avalonia.Media.IImage SubScript {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/SubScript.svg");
            }
        }
        public static Avalonia.Media.IImage UpperScript {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Office/UpperScript.svg");
            }
        }
    }
}
