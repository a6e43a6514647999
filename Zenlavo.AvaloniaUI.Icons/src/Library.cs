/*
 * Exposes each SVG icon in the Library resource folder as a static IImage property of Library.
 * Every getter passes a fixed avares URI to GetSvgImage on one static SvgImageCache that all of
 * Library's getters share, and returns whatever that call returns. That cache is the only shared
 * state, and the getters can be read in any order. Each property name is the file name with spaces
 * turned into underscores, except LibraryIcon. Members follow the ordinal order of the SVG file
 * names, so a new icon goes in by its file name.
 */
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons {
    /// <summary>
    /// Library has no instance members, so callers read its properties statically, for example
    /// Library.Body_3D, without creating a Library.
    /// </summary>
    public class Library {
        /// <summary>
        /// The static field initializer creates this before the first getter reads it. Logo, Models
        /// and Office each create their own SvgImageCache, so whatever GetSvgImage keeps here is
        /// not shared with those classes.
        /// </summary>
        static SvgImageCache cache = new SvgImageCache();
        /// <summary>
        /// The getter stores nothing itself and calls GetSvgImage again on every access, so any
        /// reuse of an already loaded image depends on SvgImageCache alone.
        /// </summary>
        public static Avalonia.Media.IImage Altium {
            get {
                // The avares authority is the assembly name Zenlavo.Avalonia.Icons, not the
                // namespace Zenlavo.AvaloniaUI.Icons. Changing the namespace alone leaves these
                // paths valid, while renaming the assembly breaks every one of them.
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Altium.svg");
            }
        }
        /// <summary>
        /// The URI keeps the literal space of Body 3D.svg and only the C# name uses an underscore.
        /// Renaming the SVG therefore means editing this string, while renaming the property breaks
        /// every caller that uses Body_3D.
        /// </summary>
        public static Avalonia.Media.IImage Body_3D {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body 3D.svg");
            }
        }
        public static Avalonia.Media.IImage Body_Add {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body Add.svg");
            }
        }
        public static Avalonia.Media.IImage Body_Error {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body Error.svg");
            }
        }
        public static Avalonia.Media.IImage Body_Export {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body Export.svg");
            }
        }
        public static Avalonia.Media.IImage Body_Import {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body Import.svg");
            }
        }
        public static Avalonia.Media.IImage Body_Lock {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body Lock.svg");
            }
        }
        public static Avalonia.Media.IImage Body_Magic {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body Magic.svg");
            }
        }
        /// <summary>
        /// Body.svg comes after Body Magic.svg because ordinal comparison puts a space (0x20)
        /// before a dot (0x2E). The same rule puts Colors after Colors Text and the Library.svg
        /// entry after Library Import.svg.
        /// </summary>
        public static Avalonia.Media.IImage Body {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Body.svg");
            }
        }
        public static Avalonia.Media.IImage Colors_Lock {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Colors Lock.svg");
            }
        }
        public static Avalonia.Media.IImage Colors_Text {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Colors Text.svg");
            }
        }
        public static Avalonia.Media.IImage Colors {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Colors.svg");
            }
        }
        public static Avalonia.Media.IImage Component_Altium {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Component Altium.svg");
            }
        }
        public static Avalonia.Media.IImage Component_PCAD {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Component PCAD.svg");
            }
        }
        public static Avalonia.Media.IImage Grids_PCB {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Grids PCB.svg");
            }
        }
        public static Avalonia.Media.IImage Grids_Ruler {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Grids Ruler.svg");
            }
        }
        public static Avalonia.Media.IImage Grids_Scheme {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Grids Scheme.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Add {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Add.svg");
            }
        }
        /// <summary>
        /// This maps to Library Cloud Add Copy.svg, which is a separate resource from Library Cloud
        /// Add.svg. It is listed first because of the same space-before-dot ordering.
        /// </summary>
        public static Avalonia.Media.IImage Library_Cloud_Add_Copy {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Cloud Add Copy.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Cloud_Add {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Cloud Add.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Cloud_Change {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Cloud Change.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Cloud_Copy {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Cloud Copy.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Cloud_Import {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Cloud Import.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Cloud {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Cloud.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Delta {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Delta.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Export {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Export.svg");
            }
        }
        public static Avalonia.Media.IImage Library_Import {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library Import.svg");
            }
        }
        /// <summary>
        /// The property is named LibraryIcon rather than Library because C# forbids a member with
        /// the same name as its enclosing type. The file it reads is still Library.svg.
        /// </summary>
        public static Avalonia.Media.IImage LibraryIcon {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Library.svg");
            }
        }
        public static Avalonia.Media.IImage PADS {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/PADS.svg");
            }
        }
        public static Avalonia.Media.IImage PCAD {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/PCAD.svg");
            }
        }
        public static Avalonia.Media.IImage PCB_Altium {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/PCB Altium.svg");
            }
        }
        public static Avalonia.Media.IImage PCB_Delta {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/PCB Delta.svg");
            }
        }
        public static Avalonia.Media.IImage PCB_PADS {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/PCB PADS.svg");
            }
        }
        public static Avalonia.Media.IImage PCB_PCAD {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/PCB PCAD.svg");
            }
        }
        public static Avalonia.Media.IImage Syntax {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/Syntax.svg");
            }
        }
        /// <summary>
        /// Library.TopoR and Logo.TopoR are different properties that read different folders,
        /// Library/TopoR.svg and Logo/TopoR.svg. The class a caller names decides which image it
        /// gets.
        /// </summary>
        public static Avalonia.Media.IImage TopoR {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Library/TopoR.svg");
            }
        }
    }
}
