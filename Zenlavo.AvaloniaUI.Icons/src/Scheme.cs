/*
 * Exposes the schematic icon set as static IImage properties. Reading a property passes a fixed
 * avares URI for one SVG in the Scheme folder to the class's single SvgImageCache, and returns
 * whatever IImage GetSvgImage gives back. The caller can then assign that image anywhere Avalonia
 * expects an IImage. The static cache field is the only shared state, and the runtime initializes
 * it before any property body runs, so the properties can be read in any order with nothing to set
 * up first.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons
{
    /// <summary>
    /// Every member is static, so callers read icons from the type itself, such as Scheme.Port in
    /// code or through x:Static in XAML, without creating an instance.
    /// </summary>
    public class Scheme
    {

        /// <summary>
        /// The static initializer creates this cache once per type, and every property below reuses
        /// it. Being readonly, it cannot be replaced. The other icon classes each hold their own
        /// separate SvgImageCache rather than this one.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        public static IImage Block_Port => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Block Port.svg");
        public static IImage Branch_Tree => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Branch Tree.svg");
        /// <summary>
        /// The letter after "Bus_" in this member and the next, and after "Bus " in both paths, is
        /// not the ASCII C. Code that types an ASCII C will not find these members, and the path
        /// must keep its own letter to match the asset's file name.
        /// </summary>
        public static IImage Bus_Сircuit_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Bus Сircuit Add.svg");
        public static IImage Bus_Сircuit => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Bus Сircuit.svg");
        public static IImage Bus => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Bus.svg");
        public static IImage Component_Eye => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Component Eye.svg"); 
        public static IImage Component_Number => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Component Number.svg"); 
        public static IImage Component_Search => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Component Search.svg");
        public static IImage Component_Update => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Component Update.svg");
        public static IImage Component => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Component.svg"); 
        public static IImage Conductor => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Conductor.svg"); 
        public static IImage Connecting_Port => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Connecting Port.svg");
        /// <summary>
        /// The property keeps the file name's casing, so "Differential pairs.svg" gives
        /// Differential_pairs with a lowercase second word; Signal_circuits and Spice_text follow
        /// the same rule.
        /// </summary>
        public static IImage Differential_pairs => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Differential pairs.svg");
        public static IImage Doc_Stamp_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Doc Stamp Add.svg");
        public static IImage Doc_Stamp_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Doc Stamp Copy.svg");
        public static IImage Doc_Stamp_Edit => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Doc Stamp Edit.svg");
        public static IImage Doc_Stamp_Lock => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Doc Stamp Lock.svg");
        public static IImage Doc_Stamp_Symbol => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Doc Stamp Symbol.svg"); 
        public static IImage Doc_Stamp => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Doc Stamp.svg");
        public static IImage Embedded_Block => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Embedded Block.svg");
        public static IImage Equalization_Groups => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Equalization Groups.svg");
        public static IImage File_Branch_Tree => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/File Branch Tree.svg");
        public static IImage GND => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/GND.svg"); 
        public static IImage Highlight_Conductor => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Highlight Conductor.svg");
        public static IImage NetClass => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/NetClass.svg"); 
        public static IImage Output_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Output Add.svg"); 
        public static IImage Output_Export => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Output Export.svg");
        public static IImage Output_Group_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Output Group Add.svg");
        public static IImage Output_Group => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Output Group.svg"); 
        public static IImage Output_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Output Import.svg");
        public static IImage Output_Link => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Output Link.svg");
        public static IImage Output => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Output.svg");
        public static IImage Port_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Port Add.svg");
        public static IImage Port_Lock => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Port Lock.svg");
        public static IImage Port => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Port.svg");
        public static IImage Ports => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Ports.svg");
        public static IImage Scheme_Settings => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Scheme Settings.svg");
        /// <summary>
        /// C# does not allow a member to share its enclosing type's name, so the Scheme.svg asset
        /// is exposed as SchemeIcon.
        /// </summary>
        public static IImage SchemeIcon => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Scheme.svg");
        public static IImage Signal_circuits => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Signal circuits.svg");
        public static IImage Signal => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Signal.svg"); 
        public static IImage Signals => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Signals.svg");
        /// <summary>
        /// A hyphen is not legal in an identifier, so "Spice-text.svg" maps to Spice_text.
        /// </summary>
        public static IImage Spice_text => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Spice-text.svg");
        public static IImage Subschems => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Subschems.svg");
        public static IImage Symbol_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Add.svg"); 
        public static IImage Symbol_Cloud_Add_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Cloud Add Copy.svg");
        public static IImage Symbol_Cloud_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Cloud Add.svg");
        public static IImage Symbol_Cloud_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Cloud Copy.svg");
        public static IImage Symbol_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Cloud.svg");
        public static IImage Symbol_Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Error.svg");
        public static IImage Symbol_Magic => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Magic.svg");
        public static IImage Symbol_Reference => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol Reference.svg");
        /// <summary>
        /// Declaration order has no effect, since each icon is reached only by its property name.
        /// Adding an icon takes both a property here and an SVG embedded under the Scheme folder of
        /// the assembly the URI names.
        /// </summary>
        public static IImage Symbol => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scheme/Symbol.svg"); 

    }
}
