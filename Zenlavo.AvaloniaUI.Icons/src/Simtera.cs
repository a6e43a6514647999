/*
 * Exposes the Simtera icon set as static IImage properties, with each getter handing a fixed
 * avares URI from the Simtera folder to a single static SvgImageCache. Data flows one way:
 * property read, then cache lookup by URI, then the IImage back to the caller. The cache is the
 * only state the class holds. The runtime initializes it before the first getter body, so no
 * member has to be touched before another.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Icons
{
    /// <summary>
    /// All members are static, so icons are read as Simtera.Chip and the like, with no instance
    /// needed.
    /// </summary>
    public class Simtera
    {

        /// <summary>
        /// The static initializer creates this cache once. It serves only the properties of this
        /// class and is never reassigned.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();
        /// <summary>
        /// The property name is the file name with spaces replaced by underscores, so "Call
        /// Stack.svg" becomes Call_Stack; the URI must keep the spaces exactly as the asset's file
        /// name has them.
        /// </summary>
        public static IImage Call_Stack => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Call Stack.svg"); 
        public static IImage Chip_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Add.svg"); 
        /// <summary>
        /// "Chip Cloud Add Copy.svg" is its own file, distinct from "Chip Cloud Add.svg" and "Chip
        /// Cloud Copy.svg", so the three properties load three different assets.
        /// </summary>
        public static IImage Chip_Cloud_Add_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Cloud Add Copy.svg"); 
        public static IImage Chip_Cloud_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Cloud Add.svg"); 
        public static IImage Chip_Cloud_Change => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Cloud Change.svg"); 
        public static IImage Chip_Cloud_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Cloud Copy.svg"); 
        public static IImage Chip_Cloud_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Cloud Import.svg"); 
        public static IImage Chip_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Cloud.svg"); 
        public static IImage Chip_Curve => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Curve.svg"); 
        public static IImage Chip_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip Import.svg"); 
        public static IImage Chip => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Chip.svg"); 
        public static IImage Cursor_Next => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Cursor Next.svg"); 
        public static IImage Cursor_Previous => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Cursor Previous.svg"); 
        public static IImage Cursor_Set_Zero => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Cursor Set Zero.svg"); 
        /// <summary>
        /// The plural Cursors in this name comes from the file "Cursors Remove.svg", unlike the
        /// singular Cursor in the three properties above it.
        /// </summary>
        public static IImage Cursors_Remove => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Cursors Remove.svg"); 
        public static IImage Oscilloscope => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Oscilloscope.svg"); 
        public static IImage Simulation_Data_Latest => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Simulation Data Latest.svg"); 
        public static IImage Simulation_Data => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Simulation Data.svg"); 
        public static IImage Step_Detour => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Step Detour.svg"); 
        public static IImage Step_Input => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Step Input.svg"); 
        public static IImage Step_Out => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Step Out.svg"); 
        /// <summary>
        /// Singular and plural families point at distinct files. Stopping_Point_Remove reads
        /// "Stopping Point Remove.svg", while Stopping_Points_Remove_All reads "Stopping Points
        /// Remove All.svg".
        /// </summary>
        public static IImage Stopping_Point_Grid => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Point Grid.svg");
        public static IImage Stopping_Point_Off => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Point Off.svg"); 
        public static IImage Stopping_Point_On => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Point On.svg"); 
        public static IImage Stopping_Point_Remove => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Point Remove.svg");
        public static IImage Stopping_Point_Tree => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Point Tree.svg"); 
        public static IImage Stopping_Points_All => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Points All.svg"); 
        public static IImage Stopping_Points_Remove_All => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Points Remove All.svg");
        public static IImage Stopping_Points => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Stopping Points.svg"); 
        public static IImage Synthesis_AIG => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Synthesis AIG.svg"); 
        public static IImage Synthesis_Behavioral => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Synthesis Behavioral.svg"); 
        public static IImage Synthesis_Check => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Synthesis Check.svg"); 
        public static IImage Synthesis_Logic => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Synthesis Logic.svg"); 
        public static IImage Synthesis_Optimized => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Synthesis Optimized.svg"); 
        public static IImage Synthesis_Yosys => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Synthesis Yosys.svg"); 
        /// <summary>
        /// The base Synthesis icon follows its variants only by declaration order, which has no
        /// effect on lookup.
        /// </summary>
        public static IImage Synthesis => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Synthesis.svg"); 
        public static IImage Value_Next => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Value Next.svg"); 
        /// <summary>
        /// Adding an icon takes a property here plus an SVG embedded under the Simtera folder of
        /// the assembly the URI names.
        /// </summary>
        public static IImage Value_Previous => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Simtera/Value Previous.svg");
    }

}
