/*
 * Exposes alignment, distribution and stacking-order icons as static IImage properties for
 * Avalonia code. Each property is expression-bodied, so every read calls GetSvgImage on the
 * class's one static SvgImageCache with a hardcoded avares URI. Any reuse of an already built
 * image is left to that method. The class holds no other state and needs no setup or call order,
 * because the static field is initialized before any property can use it.
 */
using System.Collections.Concurrent;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons;
	public class Alignment {
		/// <summary>
		/// Being static and readonly, this single instance serves every property in the class and
		/// is created during type initialization, before the first property read. It is a separate
		/// instance from the one in ThreeDIcons, so the two classes share nothing through it.
		/// </summary>
		static readonly SvgImageCache cache = new SvgImageCache();
		/// <summary>
		/// The avares scheme addresses Avalonia resources embedded in an assembly. The segment
		/// right after the scheme, Zenlavo.Avalonia.Icons, names that assembly and need not match
		/// this namespace. The rest of the URI is the file path inside the assembly, spaces
		/// included.
		/// </summary>
		public static IImage Align_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Bottom.svg");
		public static IImage Align_Horizontal_Centers_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Horizontal Centers Bottom.svg");
		public static IImage Align_Horizontal_Centers_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Horizontal Centers Top.svg");
		public static IImage Align_Horizontal_Centers =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Horizontal Centers.svg");
		public static IImage Align_Left_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Left Bottom.svg");
		public static IImage Align_Left_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Left Top.svg");
		public static IImage Align_Left =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Left.svg");
		public static IImage Align_Right_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Right Bottom.svg");
		public static IImage Align_Right_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Right Top.svg");
		public static IImage Align_Right =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Right.svg");
		public static IImage Align_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Top.svg");
		public static IImage Align_Vertical_Centers =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Align Vertical Centers.svg");
		public static IImage Alignment_Point_Center_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Center Bottom.svg");
		public static IImage Alignment_Point_Center_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Center Top.svg");
		public static IImage Alignment_Point_Center =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Center.svg");
		public static IImage Alignment_Point_Left_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Left Bottom.svg");
		public static IImage Alignment_Point_Left_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Left Top.svg");
		public static IImage Alignment_Point_Left =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Left.svg");
		public static IImage Alignment_Point_Right_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Right Bottom.svg");
		public static IImage Alignment_Point_Right_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Right Top.svg");
		public static IImage Alignment_Point_Right =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Alignment Point Right.svg");
		public static IImage Distribute_Horizontal_Spacing =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Distribute Horizontal Spacing.svg");
		public static IImage Distribute_Vertical_Spacing =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Distribute Vertical Spacing.svg");
		/// <summary>
		/// Property names follow the SVG file names with spaces replaced by underscores, so Move to
		/// Back.svg becomes Move_to_Back. Renaming a property leaves its URI untouched, and
		/// renaming a file means editing the URI string by hand.
		/// </summary>
		public static IImage Move_to_Back =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Move to Back.svg");
		public static IImage Move_to_Front =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Alignment/Move to Front.svg");
	}
