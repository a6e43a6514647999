using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons {
    /// <summary>
    /// The underscore in the class name stands in for the dot in the file name, since a C#
    /// identifier cannot contain a dot.
    /// </summary>
    public class Pads_Direction {
        /// <summary>
        /// A separate cache instance from the one in PCB and the other icon classes, created once
        /// by the static initializer before any getter runs.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();
        /// <summary>
        /// The folder name 'Pads Direction' contains a space, so the space appears inside the URI
        /// path here as well as in the file name, and every URI in this class must repeat it
        /// exactly.
        /// </summary>
        public static Avalonia.Media.IImage First_Left_Bottom_Dir_Bottom_To_Top  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Bottom Dir Bottom To Top.svg"); } }
        public static Avalonia.Media.IImage First_Left_Bottom_Dir_Left_To_Right  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Bottom Dir Left To Right.svg"); } }
        /// <summary>
        /// For each corner the two 'Dir' files come first, then Horizontal and Vertical, as the
        /// file names sort; this holds for all four corners down to the end of the class.
        /// </summary>
        public static Avalonia.Media.IImage First_Left_Bottom_Horizontal  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Bottom Horizontal.svg"); } }
        public static Avalonia.Media.IImage First_Left_Bottom_Vertical  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Bottom Vertical.svg"); } }
        public static Avalonia.Media.IImage First_Left_Top_Dir_Left_To_Right  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Top Dir Left To Right.svg"); } }
        public static Avalonia.Media.IImage First_Left_Top_Dir_Top_To_Bottom  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Top Dir Top To Bottom.svg"); } }
        public static Avalonia.Media.IImage First_Left_Top_Horizontal  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Top Horizontal.svg"); } }
        public static Avalonia.Media.IImage First_Left_Top_Vertical  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Left Top Vertical.svg"); } }
        /// <summary>
        /// The Right corners follow the two Left ones; each of the four corner groups has exactly
        /// four entries, two 'Dir' files and the Horizontal and Vertical ones.
        /// </summary>
        public static Avalonia.Media.IImage First_Right_Bottom_Dir_Bottom_To_Top  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Bottom Dir Bottom To Top.svg"); } }
        public static Avalonia.Media.IImage First_Right_Bottom_Dir_Right_To_Left  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Bottom Dir Right To Left.svg"); } }
        public static Avalonia.Media.IImage First_Right_Bottom_Horizontal  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Bottom Horizontal.svg"); } }
        public static Avalonia.Media.IImage First_Right_Bottom_Vertical  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Bottom Vertical.svg"); } }
        public static Avalonia.Media.IImage First_Right_Top_Dir_Right_To_Left  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Top Dir Right To Left.svg"); } }
        public static Avalonia.Media.IImage First_Right_Top_Dir_Top_To_Bottom  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Top Dir Top To Bottom.svg"); } }
        public static Avalonia.Media.IImage First_Right_Top_Horizontal  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Top Horizontal.svg"); } }
        /// <summary>
        /// Last of the sixteen entries: four corners, each with four files.
        /// </summary>
        public static Avalonia.Media.IImage First_Right_Top_Vertical  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Pads Direction/First Right Top Vertical.svg"); } }
    }
}
