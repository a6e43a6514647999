/*
 * Exposes the icons stored in the SimPCB asset folder as static IImage properties. Each getter
 * sends its fixed avares URI to the class's own static SvgImageCache and returns the IImage it
 * gives back. No state besides that cache is kept, and the runtime creates the cache before any
 * getter body runs.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using System;

namespace Zenlavo.AvaloniaUI.Icons
{
    public class SimPCB
    {

        /// <summary>
        /// This cache is separate from those of the other icon classes; it is created once and
        /// never reassigned.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();
        public static IImage Doc_Model => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Doc Model.svg");
        public static IImage Field_distribution => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Field distribution.svg");
        public static IImage Folder_Group => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Folder Group.svg");
        /// <summary>
        /// Multiple and Single variants are separate files, such as "Frequency Crosstalk
        /// Multiple.svg" and "Frequency Crosstalk Single.svg", so each gets its own property and
        /// URI.
        /// </summary>
        public static IImage Frequency_Crosstalk_Multiple => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Frequency Crosstalk Multiple.svg");
        public static IImage Frequency_Crosstalk_Single => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Frequency Crosstalk Single.svg");
        public static IImage Frequency_General_Multiple => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Frequency General Multiple.svg");
        public static IImage Frequency_General_Single => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Frequency General Single.svg");
        /// <summary>
        /// The hyphen in "S-parameters" cannot appear in an identifier, so it becomes an underscore
        /// just as the spaces do.
        /// </summary>
        public static IImage Frequency_S_parameters_Multiple => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Frequency S-parameters Multiple.svg");
        public static IImage Frequency_S_parameters_Single => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Frequency S-parameters Single.svg");
        public static IImage Multiple_calculation => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Multiple calculation.svg");
        public static IImage SimPCB_Project => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/SimPCB Project.svg");
        /// <summary>
        /// C# forbids a member named SimPCB inside class SimPCB, so SimPCB.svg is exposed as
        /// SimPCBIcon. "SimPCB Project.svg" keeps the plain underscore form SimPCB_Project.
        /// </summary>
        public static IImage SimPCBIcon => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/SimPCB.svg");
        public static IImage Timing_Crosstalk_Multiple => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Timing Crosstalk Multiple.svg");
        public static IImage Timing_Crosstalk_Single => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Timing Crosstalk Single.svg");
        public static IImage Timing_S_parameters_Multiple => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Timing S-parameters Multiple.svg");
        public static IImage Timing_S_parameters_Single => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Timing S-parameters Single.svg");
        public static IImage Timing_Voltage_Multiple => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Timing Voltage Multiple.svg");
        public static IImage Timing_Voltage_Single => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Timing Voltage Single.svg");
        public static IImage Unfrequency_Analysis_Single => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Unfrequency Analysis Single.svg");
        /// <summary>
        /// Each read of this or any other property calls GetSvgImage afresh. Whether repeated reads
        /// yield the same IImage depends on SvgImageCache, not on this class.
        /// </summary>
        public static IImage Unfrequency_Multiple => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimPCB/Unfrequency Multiple.svg");
    }
}
