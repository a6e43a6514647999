/*
 * Adds behaviour settings to a zone and checks them in CheckSettings. For each field outside its
 * allowed set it adds one message, then joins the messages into a single ZoneHasErrors text, or
 * returns empty when every field passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums.Converter;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    public sealed class ZKPS : XmlZone
    {
        [Format(Format = 1)]
        public string Tactic { get; set; }

        [Format(Format = 1)]
        public string StateWhileReask { get; set; }

        [Format(Format = 1)]
        public string Blocked { get; set; }

        [Format(Format = 1)]
        public string ReaskTime { get; set; }

        [Format(Format = 1)]
        public string NextZoneInRoom { get; set; }
        
        [Format(Format = 1)]
        public long FlgIfAlarm { get; set; }
        
        [Format(Format = 1)]
        public long FlgIfAtten { get; set; }
        
        [Format(Format = 1)]
        public string ZoneIfAlarm { get; set; }

        [Format(Format = 1)]
        public string ZoneIfAtten { get; internal set; }

        public override string CheckSettings()
        {
            var errors = new List<string>();
            if (Tactic is not ("A" or "B" or "C"))
                errors.Add($"{ResManager.Algorithm} {ResManager.Value} {Tactic}");
            if (!EStateWhileReaskConverter.EStateWhileReasks.Contains(StateWhileReask))
                errors.Add($"{ResManager.StateWhileReask} {ResManager.Value} {StateWhileReask}");
            if (Blocked is not ("0" or "1"))
                errors.Add($"{ResManager.Blocked} {ResManager.Value} {Blocked}");

            // ReaskTime fails when it is missing or parses above 255. For example, "300" is
            // reported and "200" is not.
            if (ReaskTime == null || int.TryParse(ReaskTime, out var reaskTimeValue) && reaskTimeValue > 255)
                errors.Add($"{ResManager.ReaskTime} {ResManager.Value} {ReaskTime}");
            // For example, Tactic "D" and Blocked "2" give ZoneHasErrors filled with Id and the
            // two messages joined by ", ".
            return errors.Any() ? string.Format(ResManager.ZoneHasErrors, Id, string.Join(", ", errors)) : string.Empty;
        }
    }
}
