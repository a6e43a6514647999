/*
 * Exposes the SimOne icon set as static IImage properties. Each getter passes a fixed avares URI
 * from the SimOne folder to one class-wide SvgImageCache and returns its result. That static cache
 * is the only shared state and exists before any getter runs, so the properties can be read in any
 * order.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons
{
    public class SimOne

    {

        /// <summary>
        /// The static initializer builds this cache once per type. It is not shared with Scheme,
        /// SimPCB, Simtera or Status, which each create their own.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();
        /// <summary>
        /// Short uppercase names such as AC come letter for letter from file names like "AC.svg".
        /// Multi-word files map spaces to underscores, as "Component Model.svg" does to
        /// Component_Model.
        /// </summary>
        public static IImage AC => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/AC.svg"); 
        public static IImage ACP => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/ACP.svg"); 
        public static IImage Component_Model => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Component Model.svg"); 
        public static IImage DC => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/DC.svg"); 
        public static IImage DCS => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/DCS.svg"); 
        public static IImage Doc_Model => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Doc Model.svg"); 
        public static IImage Folder_Model => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Folder Model.svg"); 
        public static IImage Folder_Oscilloscope => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Folder Oscilloscope.svg");
        public static IImage MC => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/MC.svg");
        public static IImage Model_Cloud_Add_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model Cloud Add Copy.svg"); 
        public static IImage Model_Cloud_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model Cloud Add.svg"); 
        public static IImage Model_Cloud_Change => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model Cloud Change.svg"); 
        public static IImage Model_Cloud_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model Cloud Copy.svg"); 
        public static IImage Model_Cloud_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model Cloud Import.svg"); 
        public static IImage Model_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model Cloud.svg"); 
        public static IImage Model_Settings => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model Settings.svg"); 
        public static IImage Model => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Model.svg"); 
        public static IImage OP => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/OP.svg"); 
        public static IImage OPT => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/OPT.svg"); 
        public static IImage PSS => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/PSS.svg"); 
        /// <summary>
        /// Named SimOneIcon because C# rejects a member named like its enclosing type SimOne; the
        /// asset itself is SimOne.svg.
        /// </summary>
        public static IImage SimOneIcon => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/SimOne.svg"); 
        public static IImage SNS => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/SNS.svg"); 
        public static IImage ST => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/ST.svg"); 
        public static IImage Text_Model => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/Text Model.svg"); 
        /// <summary>
        /// A new icon here needs a matching SVG embedded under the SimOne folder of the assembly
        /// named in the URI; otherwise its URI points at no asset.
        /// </summary>
        public static IImage TR => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/SimOne/TR.svg"); 

    }

}
