/*
 * Exposes the Status folder icons as static IImage properties, each getter passing its avares URI
 * to the class's own static SvgImageCache.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons
{
    public class Status
    {

        static readonly SvgImageCache cache = new SvgImageCache();
        /// <summary>
        /// An apostrophe cannot appear in an identifier, so "Don't Import.svg" becomes
        /// Don_t_Import, while the URI keeps the apostrophe.
        /// </summary>
        public static IImage Don_t_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Status/Don't Import.svg");
        public static IImage Import_All => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Status/Import All.svg");
        public static IImage Import_Partially => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Status/Import Partially.svg");
        public static IImage Swap => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Status/Swap.svg");
        public static IImage Warning => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Status/Warning.svg");
    }
}
