/*
 * Holds a single process-wide table that turns an EDeviceType value into the IDeviceInfo object
 * describing that kind of device. The table is built once, before DeviceInfoHelper is first used,
 * by constructing one instance of each listed IDeviceInfo implementation, and callers look objects
 * up by type rather than creating them. The same instance is handed to every caller for a given
 * key, so any state kept on an IDeviceInfo object is shared by all code that reads it from here.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Autogenerate;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using System.Text.Json;

namespace TallaRen.Vesta.Common.Helpers
{
    /// <summary>
    /// Static holder with the lookup table below as its only member, so there is nothing to
    /// instantiate. Reading with the dictionary indexer throws KeyNotFoundException for an
    /// EDeviceType that has no entry, so code that may receive an unlisted type should use
    /// TryGetValue or ContainsKey. The field is readonly only as a reference: the Dictionary itself
    /// can still be changed with Add, Remove or the indexer, and such a change is seen by every
    /// reader in the process.
    /// </summary>
    public static class DeviceInfoHelper
    {
        /// <summary>
        /// Filled with index initializers ([key] = value), which call the indexer setter rather
        /// than Add. If the same EDeviceType were listed twice, the later line would silently
        /// replace the earlier one instead of throwing at startup, so check that a key is new when
        /// adding a device type. Every value is created with a parameterless constructor during
        /// type initialization. An exception from any of these constructors surfaces as a
        /// TypeInitializationException on first use of DeviceInfoHelper, leaving the whole table
        /// unusable.
        /// </summary>
        public static readonly Dictionary<EDeviceType, IDeviceInfo> DeviceInfos = new()
        {
            [EDeviceType.FP_01D]                     = new FP_01_D(),
            [EDeviceType.Vesta_T]                    = new Vesta_T(),
            [EDeviceType.Vesta_FDM]                  = new Vesta_FDM(),
            [EDeviceType.Vesta_ST]                   = new Vesta_ST(),
            [EDeviceType.Vesta_S]					 = new Vesta_S(),
			[EDeviceType.PS]						 = new PS(),
			[EDeviceType.CM_1]                       = new CM_1(),
			[EDeviceType.AM_NC]						 = new AM_NC(),
			[EDeviceType.AM_NO]						 = new AM_NO(),
			[EDeviceType.AMZ_1_NC]                   = new AMZ_1_NC(),
			[EDeviceType.AMZ_1_NO]                   = new AMZ_1_NO(),
			[EDeviceType.AMR_1]                      = new AMR_1(),
			[EDeviceType.AMS_1]                      = new AMS_1(),
			[EDeviceType.AMC_22_A]                   = new AMC_22_A(),
			[EDeviceType.AMC_11_3]                   = new AMC_11_3(),
			[EDeviceType.AVO]                        = new AVO(),
			[EDeviceType.AMZ1_80]                    = new AMZ1_80(),
			[EDeviceType.AMR1_04]                    = new AMR1_04(),
			[EDeviceType.AMC1_42]                    = new AMC1_42(),
			[EDeviceType.AMZ1_44]                    = new AMZ1_44(),
			[EDeviceType.AMZ1_80Entry1]              = new AMZ1_80Entry1(),
			[EDeviceType.AMZ1_80Entry2]              = new AMZ1_80Entry2(),
			[EDeviceType.AMZ1_80Entry3]              = new AMZ1_80Entry3(),
			[EDeviceType.AMZ1_80Entry4]              = new AMZ1_80Entry4(),
			[EDeviceType.AMZ1_80Entry5]              = new AMZ1_80Entry5(),
			[EDeviceType.AMZ1_80Entry6]              = new AMZ1_80Entry6(),
			[EDeviceType.AMZ1_80Entry7]              = new AMZ1_80Entry7(),
			[EDeviceType.AMZ1_80Entry8]              = new AMZ1_80Entry8(),
			[EDeviceType.AMR1_04Exit1]               = new AMR1_04Exit1(),
			[EDeviceType.AMR1_04Exit2]               = new AMR1_04Exit2(),
			[EDeviceType.AMR1_04Exit3]               = new AMR1_04Exit3(),
			[EDeviceType.AMR1_04Exit4]               = new AMR1_04Exit4(),
			[EDeviceType.AMC1_42Entry1]              = new AMC1_42Entry1(),
			[EDeviceType.AMC1_42Entry2]              = new AMC1_42Entry2(),
			[EDeviceType.AMC1_42Entry3]              = new AMC1_42Entry3(),
			[EDeviceType.AMC1_42Entry4]              = new AMC1_42Entry4(),
			[EDeviceType.AMC1_42Exit1]               = new AMC1_42Exit1(),
			[EDeviceType.AMC1_42Exit2]               = new AMC1_42Exit2(),
			[EDeviceType.AMZ1_44Entry1]              = new AMZ1_44Entry1(),
			[EDeviceType.AMZ1_44Entry2]              = new AMZ1_44Entry2(),
			[EDeviceType.AMZ1_44Entry3]              = new AMZ1_44Entry3(),
			[EDeviceType.AMZ1_44Entry4]              = new AMZ1_44Entry4(),
			[EDeviceType.AMZ1_44Exit1]               = new AMZ1_44Exit1(),
			[EDeviceType.AMZ1_44Exit2]               = new AMZ1_44Exit2(),
			[EDeviceType.AMZ1_44Exit3]               = new AMZ1_44Exit3(),
			[EDeviceType.AMZ1_44Exit4]               = new AMZ1_44Exit4(),
			[EDeviceType.IPDA]                       = new IPDA(),
			[EDeviceType.LPDI]                       = new LPDI(),
			[EDeviceType.SHUK]                       = new SHUK(),
			[EDeviceType.DC3232]					 = new DC3232(),
			[EDeviceType.D64]						 = new D64(),
			[EDeviceType.DCF]                        = new DCF(),
			[EDeviceType.DCWF]						 = new DCWF(),
			[EDeviceType.FDMSHA]                     = new FDMSHA(),
			[EDeviceType.RSDSHA]					 = new RSDSHA(),
			[EDeviceType.PS_220]                     = new PS_220(),
			[EDeviceType.PS_AKB]                     = new PS_AKB(),
			[EDeviceType.PS_Out]                     = new PS_Out(),
			[EDeviceType.PS_General]                 = new PS_General(),
			[EDeviceType.PS_Vzlom]					 = new PS_Vzlom(),
			[EDeviceType.AM_PC]                      = new AM_PC(),
			[EDeviceType.AM_PC_220]                  = new AM_PC_220(),
			[EDeviceType.AM_PC_Out]                  = new AM_PC_Out(),
			[EDeviceType.AM_PC_General]              = new AM_PC_General(),
			[EDeviceType.AMK_DC]                     = new AMK_DC(),
			[EDeviceType.FDMSHA_Ex]                  = new FDMSHA_Ex(),
			[EDeviceType.RSDSHA_Ex]					 = new RSDSHA_Ex(),
			[EDeviceType.IO102]                      = new IO102(),
			[EDeviceType.IPT]                        = new IPT(),
			[EDeviceType.IP_Temp]                    = new IP_Temp(),
			[EDeviceType.IP_Fire]                    = new IP_Fire(),
			[EDeviceType.IP_Fire_IR_UV]              = new IP_Fire_IR_UV(),
			[EDeviceType.PS12]                       = new PS12(),
			[EDeviceType.BC_07]                      = new BC_07(),
			[EDeviceType.BC_07_Ex]                   = new BC_07_Ex(),
			[EDeviceType.BC_07S_Ex]                  = new BC_07S_Ex(),
			[EDeviceType.Display]                    = new Display(),
			[EDeviceType.Display_Combo]              = new Display_Combo(),
			[EDeviceType.Display_Ex]                 = new Display_Ex(),
			[EDeviceType.Display_Combo_Ex]           = new Display_Combo_Ex(),
			[EDeviceType.DisplayLight]               = new DisplayLight(),
			[EDeviceType.DisplaySound]               = new DisplaySound(),
			[EDeviceType.DisplaySection]             = new DisplaySection(),
			[EDeviceType.Display_RGB]                = new Display_RGB(),
			[EDeviceType.Display_RGB_Ex]             = new Display_RGB_Ex(),
			[EDeviceType.DisplayScript1]             = new DisplayScript1(),
			[EDeviceType.DisplayScript2]             = new DisplayScript2(),
			[EDeviceType.DisplayScript3]             = new DisplayScript3(),
			[EDeviceType.DisplayScript4]             = new DisplayScript4(),
			[EDeviceType.DisplayScript5]             = new DisplayScript5(),
			[EDeviceType.DisplayScript6]             = new DisplayScript6(),
			[EDeviceType.DisplayScript7]             = new DisplayScript7(),
			[EDeviceType.DisplayScript8]             = new DisplayScript8(),
			[EDeviceType.DisplayScript9]             = new DisplayScript9(),
			[EDeviceType.DisplayScript10]            = new DisplayScript10(),
			[EDeviceType.FP_01]                      = new FP_01(),
			[EDeviceType.IPD]                        = new IPD(),
			[EDeviceType.IC_MB]                      = new IC_MB(),
			[EDeviceType.IO102_Ex]                   = new IO102_Ex(),
			[EDeviceType.BC_07S]                     = new BC_07S(),
			[EDeviceType.RSDSHA_Eridan]              = new RSDSHA_Eridan(),
			[EDeviceType.FDMSHA_Eridan]              = new FDMSHA_Eridan(),
			[EDeviceType.IPDL]                       = new IPDL(),
			[EDeviceType.POO_SPI]                    = new POO_SPI(),
			[EDeviceType.SHU]                        = new SHU(),
			[EDeviceType.SHU_IN]                     = new SHU_IN(),
			[EDeviceType.SHU_OUT]                    = new SHU_OUT(),
		};
	}
}
