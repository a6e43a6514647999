using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons {
    /// <summary>
    /// Only static members, read as Painting.Circle and so on.
    /// </summary>
    public class Painting {
        /// <summary>
        /// Initialized before the first static member is used, so every getter below finds it set.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();
        public static Avalonia.Media.IImage Attribute  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Attribute.svg"); } }
        /// <summary>
        /// Lowercase words in the file name, as in 'Change the origin.svg', are kept in the
        /// property name, with only spaces turned into underscores.
        /// </summary>
        public static Avalonia.Media.IImage Change_the_origin  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Change the origin.svg"); } }
        public static Avalonia.Media.IImage Circle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Circle.svg"); } }
        public static Avalonia.Media.IImage Ellipse  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Ellipse.svg"); } }
        /// <summary>
        /// Image_Export comes before Image because a space sorts before the dot in the file names.
        /// </summary>
        public static Avalonia.Media.IImage Image_Export  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Image Export.svg"); } }
        public static Avalonia.Media.IImage Image  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Image.svg"); } }
        public static Avalonia.Media.IImage Move  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Move.svg"); } }
        /// <summary>
        /// Polygon_Eye precedes Polygon for the same reason, and Polyline follows both since g
        /// sorts before l.
        /// </summary>
        public static Avalonia.Media.IImage Polygon_Eye  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Polygon Eye.svg"); } }
        public static Avalonia.Media.IImage Polygon  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Polygon.svg"); } }
        public static Avalonia.Media.IImage Polyline  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Polyline.svg"); } }
        public static Avalonia.Media.IImage Rectangle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Rectangle.svg"); } }
        public static Avalonia.Media.IImage Report_text_column  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Report text column.svg"); } }
        /// <summary>
        /// Reads Painting/Rounding.svg; PCB.Rounding has the same name but reads a different folder
        /// through a different cache.
        /// </summary>
        public static Avalonia.Media.IImage Rounding  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Rounding.svg"); } }
        public static Avalonia.Media.IImage Ruler  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Ruler.svg"); } }
        public static Avalonia.Media.IImage Select  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Select.svg"); } }
        public static Avalonia.Media.IImage Symbol  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Symbol.svg"); } }
        /// <summary>
        /// Last entry; a new one goes where its file name sorts, ignoring case, with its URI
        /// matching the resource path exactly.
        /// </summary>
        public static Avalonia.Media.IImage Text  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Painting/Text.svg"); } }
    }
}
