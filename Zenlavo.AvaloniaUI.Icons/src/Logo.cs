/*
 * Exposes each SVG in the Logo resource folder as a static IImage property of Logo. Each getter
 * passes a fixed avares URI to GetSvgImage on one static SvgImageCache private to Logo and returns
 * the result. That cache is the only shared state, and the getters can be read in any order. Every
 * logo except Delta_Design_Home has both a full-size file and a _Small file, and each has its own
 * property and URI. Unlike Library, the members are not in file-name order, so the list gives no
 * fixed slot for a new entry.
 */
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons {
    /// <summary>
    /// Logo has no instance members, so callers read Logo.Configurator and the other properties
    /// statically.
    /// </summary>
    public class Logo {
        /// <summary>
        /// The static field initializer creates this before any getter reads it. Library, Models
        /// and Office each build their own SvgImageCache, so nothing GetSvgImage keeps here is
        /// visible to them.
        /// </summary>
        static SvgImageCache cache = new SvgImageCache();
        public static Avalonia.Media.IImage Configurator {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Configurator.svg");
            }
        }
        /// <summary>
        /// Configurator_Small reads its own file rather than scaling Configurator.svg, so the two
        /// images come from separate resources and each must exist under its own path.
        /// </summary>
        public static Avalonia.Media.IImage Configurator_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Configurator_Small.svg");
            }
        }
        /// <summary>
        /// Delta_Design_Home is the only logo in this class without a _Small companion.
        /// </summary>
        public static Avalonia.Media.IImage Delta_Design_Home {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Delta Design Home.svg");
            }
        }
        /// <summary>
        /// The small form of this logo is DeltaDesignManufacture_Small, and its file name drops the
        /// spaces. The small path therefore cannot be built by appending _Small to Delta Design
        /// Manufacture. The same is true for Delta Design Services, Delta Design, Delta EKB,
        /// NORBETRA Controls, Enterprise Server, Integration API, SimPCB Lite and Simtera IC, whose
        /// small files all drop their spaces.
        /// </summary>
        public static Avalonia.Media.IImage Delta_Design_Manufacture {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Delta Design Manufacture.svg");
            }
        }
        public static Avalonia.Media.IImage Delta_Design_Services {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Delta Design Services.svg");
            }
        }
        public static Avalonia.Media.IImage Delta_Design {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Delta Design.svg");
            }
        }
        public static Avalonia.Media.IImage Delta_EKB {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Delta EKB.svg");
            }
        }
        /// <summary>
        /// DeltaCAM has no space in its name, so its small file is simply DeltaCAM_Small.svg, and
        /// the property and file names match exactly.
        /// </summary>
        public static Avalonia.Media.IImage DeltaCAM {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DeltaCAM.svg");
            }
        }
        public static Avalonia.Media.IImage DeltaCAM_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DeltaCAM_Small.svg");
            }
        }
        public static Avalonia.Media.IImage DeltaDesignManufacture_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DeltaDesignManufacture_Small.svg");
            }
        }
        public static Avalonia.Media.IImage DeltaDesignServices_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DeltaDesignServices_Small.svg");
            }
        }
        public static Avalonia.Media.IImage DeltaDesign_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DeltaDesign_Small.svg");
            }
        }
        public static Avalonia.Media.IImage DeltaEKB_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DeltaEKB_Small.svg");
            }
        }
        public static Avalonia.Media.IImage DRM {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DRM.svg");
            }
        }
        public static Avalonia.Media.IImage DRM_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/DRM_Small.svg");
            }
        }
        /// <summary>
        /// This reads NORBETRA Controls.svg. Its small form, NORBETRAControls_Small, also has no
        /// separator between the words in the property name, so the two names differ by more than a
        /// suffix.
        /// </summary>
        public static Avalonia.Media.IImage NORBETRA_Controls {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/NORBETRA Controls.svg");
            }
        }
        public static Avalonia.Media.IImage NORBETRAControls_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/NORBETRAControls_Small.svg");
            }
        }
        public static Avalonia.Media.IImage Enterprise_Server {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Enterprise Server.svg");
            }
        }
        public static Avalonia.Media.IImage EnterpriseServer_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/EnterpriseServer_Small.svg");
            }
        }
        /// <summary>
        /// A member named Zenlavo inside Logo hides the root namespace Zenlavo for unqualified
        /// lookups within this class. Any code added here that needs the namespace should use
        /// global::Zenlavo.
        /// </summary>
        public static Avalonia.Media.IImage Zenlavo {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Zenlavo.svg");
            }
        }
        /// <summary>
        /// Zenlavo_Small is a different identifier from the namespace, so only the Zenlavo property
        /// hides the root namespace Zenlavo.
        /// </summary>
        public static Avalonia.Media.IImage Zenlavo_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Zenlavo_Small.svg");
            }
        }
        /// <summary>
        /// ESKD comes after Zenlavo_Small, which comes after EnterpriseServer_Small, so a logo's
        /// position here says nothing about where to find it or where to add a new one.
        /// </summary>
        public static Avalonia.Media.IImage ESKD {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/ESKD.svg");
            }
        }
        public static Avalonia.Media.IImage ESKD_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/ESKD_Small.svg");
            }
        }
        public static Avalonia.Media.IImage FlexyS {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/FlexyS.svg");
            }
        }
        public static Avalonia.Media.IImage FlexyS_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/FlexyS_Small.svg");
            }
        }
        public static Avalonia.Media.IImage FX_Designer {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/FX Designer.svg");
            }
        }
        /// <summary>
        /// FX_Designer_Small is the only small variant whose file name keeps the space of its base
        /// name, so its path is FX Designer_Small.svg rather than a spaceless name.
        /// </summary>
        public static Avalonia.Media.IImage FX_Designer_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/FX Designer_Small.svg");
            }
        }
        public static Avalonia.Media.IImage Identity {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Identity.svg");
            }
        }
        public static Avalonia.Media.IImage Identity_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Identity_Small.svg");
            }
        }
        public static Avalonia.Media.IImage Integration_API {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Integration API.svg");
            }
        }
        public static Avalonia.Media.IImage IntegrationAPI_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/IntegrationAPI_Small.svg");
            }
        }
        public static Avalonia.Media.IImage IPR {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/IPR.svg");
            }
        }
        public static Avalonia.Media.IImage IPR_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/IPR_Small.svg");
            }
        }
        public static Avalonia.Media.IImage LIBerty {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/LIBerty.svg");
            }
        }
        public static Avalonia.Media.IImage LIBerty_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/LIBerty_Small.svg");
            }
        }
        public static Avalonia.Media.IImage RightPCB {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/RightPCB.svg");
            }
        }
        public static Avalonia.Media.IImage RightPCB_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/RightPCB_Small.svg");
            }
        }
        public static Avalonia.Media.IImage Salvatore {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Salvatore.svg");
            }
        }
        public static Avalonia.Media.IImage Salvatore_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Salvatore_Small.svg");
            }
        }
        public static Avalonia.Media.IImage SimOne {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/SimOne.svg");
            }
        }
        public static Avalonia.Media.IImage SimOne_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/SimOne_Small.svg");
            }
        }
        /// <summary>
        /// The small form of SimPCB_Lite is SsimPCBLite_Small, spelled that way in both the
        /// property and the path. A search for SimPCBLite_Small therefore finds nothing.
        /// </summary>
        public static Avalonia.Media.IImage SimPCB_Lite {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/SimPCB Lite.svg");
            }
        }
        public static Avalonia.Media.IImage SimPCB {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/SimPCB.svg");
            }
        }
        public static Avalonia.Media.IImage SimPCB_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/SimPCB_Small.svg");
            }
        }
        public static Avalonia.Media.IImage Simtera_IC {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Simtera IC.svg");
            }
        }
        public static Avalonia.Media.IImage Simtera {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Simtera.svg");
            }
        }
        /// <summary>
        /// SimteraIC_Small sits between Simtera and Simtera_Small, so a full-size logo and its
        /// small form are not always next to each other.
        /// </summary>
        public static Avalonia.Media.IImage SimteraIC_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/SimteraIC_Small.svg");
            }
        }
        public static Avalonia.Media.IImage Simtera_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/Simtera_Small.svg");
            }
        }
        public static Avalonia.Media.IImage SsimPCBLite_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/SsimPCBLite_Small.svg");
            }
        }
        /// <summary>
        /// This reads Logo/TopoR.svg, which is separate from Library.TopoR even though both use the
        /// same file name in different folders.
        /// </summary>
        public static Avalonia.Media.IImage TopoR {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/TopoR.svg");
            }
        }
        public static Avalonia.Media.IImage TopoR_Small {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Logo/TopoR_Small.svg");
            }
        }
    }
}
