/*
 * Reads a licence key through the inherited ControlKey accessors; IsValidate requires IsInit.
 * IsValidate accepts a key if its program type contains the validate string, or else if an
 * 8-character hexadecimal serial can be parsed at address 0. Only that second path sets IsKTSP and
 * SerialNumberKTSP, so read them after IsValidate. GetMethods maps the one-character flags at
 * addresses 2 to 6 to the enabled measurement methods.
 */
using SyvaRa;
using System.Collections.Generic;

namespace SOLBELIA
{
    public class ControlKeySolbeLia : ControlKey
    {
        const string validate_string = "LF";
        const uint adrr_type_solbelia = 1;
        const uint adrr_method_pdu = 2;
        const uint adrr_method_aep = 3;
        const uint adrr_method_research_aep = 4;
        const uint adrr_method_research_lf_pemin = 5;
        const uint adrr_method_research_avak = 6;
        const uint adrr_serial_number_pelviza_ktsp = 0;

        public bool IsKTSP { get; private set; } = false;

        public bool IsValidate()
        {
            if (!IsInit)
                return false;

            if (GetTypeProgramm().Contains(validate_string))
                return true;

            // Check KTSP
            try
            {
                // The 8 characters are parsed as base 16 and stored in decimal: "0000001A" becomes
                // "26". Any exception skips both assignments and returns false.
                SerialNumberKTSP = (System.Convert.ToInt32(base.GetValue(adrr_serial_number_pelviza_ktsp, 8), 16)).ToString();
                IsKTSP = true;
                return true;
            } catch { }

            return false;
        }

        public string SerialNumberKTSP { get; private set; } = "";

        public List<TypeMethodLF> GetMethods()
        {
            List<TypeMethodLF> list = new();

            // Only a flag of exactly "1" enables a method. Any other value leaves it out, so the
            // list can be empty.
            if (GetValue(adrr_method_pdu, 1) == "1")
                list.Add(TypeMethodLF.PDU_Find);
            if (GetValue(adrr_method_aep, 1) == "1")
                list.Add(TypeMethodLF.AEP_Find);
            if (GetValue(adrr_method_research_aep, 1) == "1")
                list.Add(TypeMethodLF.AEP_Research);
            if (GetValue(adrr_method_research_lf_pemin, 1) == "1")
                list.Add(TypeMethodLF.LF_Pemin);
            if (GetValue(adrr_method_research_avak, 1) == "1")
                list.Add(TypeMethodLF.AVAK);

            return list;
        }
    }
}
