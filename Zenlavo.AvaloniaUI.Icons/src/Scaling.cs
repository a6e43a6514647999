using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons {
    public class Scaling {
        static readonly SvgImageCache cache = new SvgImageCache();
        public static Avalonia.Media.IImage Zoom_Frame  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scaling/Zoom Frame.svg"); } }
        public static Avalonia.Media.IImage Zoom_In  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scaling/Zoom In.svg"); } }
        public static Avalonia.Media.IImage Zoom_Out  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scaling/Zoom Out.svg"); } }
        public static Avalonia.Media.IImage Zoom_Selected  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scaling/Zoom Selected.svg"); } }
        /// <summary>
        /// The lowercase 'to' in 'Zoom to Fit.svg' is kept, and the entry sorts last after 'Zoom
        /// Selected'.
        /// </summary>
        public static Avalonia.Media.IImage Zoom_to_Fit  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Scaling/Zoom to Fit.svg"); } }
    }
}
