using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace TallaRen.Vesta.Common.UI.Icons
{
    public static class Application
    {
        /// <summary>
        /// Created once, on first use of Application; it is a separate instance from the one
        /// Command holds.
        /// </summary>
        private static readonly SvgImageCache Cache = new();

        public static IImage LogoVesta => Cache.GetSvgImage("avares://Common.UI/Resources/LogoVesta.svg");

        public static IImage Vesta => Cache.GetSvgImage("avares://Common.UI/Resources/Vesta.svg");

        public static IImage Iridan => Cache.GetSvgImage("avares://Common.UI/Resources/Iridan.svg");

        public static IImage Poller => Cache.GetSvgImage("avares://Common.UI/Resources/Poller.svg");

        public static IImage PollerModbus => Cache.GetSvgImage("avares://Common.UI/Resources/PollerModbus.svg");

        public static IImage Smartec => Cache.GetSvgImage("avares://Common.UI/Resources/Smartec.svg");

        public static IImage LogoSmartec => Cache.GetSvgImage("avares://Common.UI/Resources/LogoSmartec.svg");

        public static IImage LogoMelradex => Cache.GetSvgImage("avares://Common.UI/Resources/LogoMelradex.svg");

        /// <summary>
        /// Points to ICConfig.svg, a different file from the ICCFG.svg that Command.ICCFG loads.
        /// </summary>
        public static IImage ICConfig => Cache.GetSvgImage("avares://Common.UI/Resources/ICConfig.svg");
    }
}
