/*
 * Exposes 3D view and rendering icons as static IImage properties, following the same pattern as
 * Alignment. Each property read passes a fixed avares URI under the 3D folder to GetSvgImage on
 * this class's own static SvgImageCache. There is no other state and no required call order.
 */
using System.Collections.Concurrent;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons;
	public class ThreeDIcons {
		/// <summary>
		/// There is one instance for this class, created at type initialization. It is distinct
		/// from the instance in Alignment.
		/// </summary>
		static readonly SvgImageCache cache = new SvgImageCache();
		public static IImage Explode =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Explode.svg");
		public static IImage Flex =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Flex.svg");
		public static IImage Frame_Transparent =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Frame Transparent.svg");
		public static IImage Frame_with_Shadows =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Frame with Shadows.svg");
		public static IImage Frame =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Frame.svg");
		public static IImage Isometry =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Isometry.svg");
		public static IImage Perspective =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Perspective.svg");
		public static IImage Save =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Save.svg");
		public static IImage Shadows =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Shadows.svg");
		public static IImage Silk =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/Silk.svg");
		/// <summary>
		/// The six View properties each point at their own SVG file. A missing or misnamed file can
		/// only show up when the property is read, not when the class loads, because the lookup
		/// runs on each access.
		/// </summary>
		public static IImage View_Back =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/View Back.svg");
		public static IImage View_Bottom =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/View Bottom.svg");
		public static IImage View_Front =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/View Front.svg");
		public static IImage View_Left =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/View Left.svg");
		public static IImage View_Right =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/View Right.svg");
		public static IImage View_Top =>
            cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/3D/View Top.svg");
	}
