/*
 * Adds the device type, a loop-check value, panels and buttons to the root configuration header.
 * Every property here has format level 1, so GetIncorrectFormat never reports any of them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.BuilderXML.Model;

namespace TallaRen.Vesta.Common.BuilderXML.Model.Base
{
    /// <summary>
    /// Конфигурация линейного Корневой конфигурации.
    /// </summary>
    public abstract class LineRootConfig : RootConfig
    {
        [Format(Format = 1)]
        public EDeviceType DeviceType { get; set; }

        [Format(Format = 1)]
        public string CheckLoopRs { get; set; }

        /// <summary>
        /// XmlPanel and XmlButton do not implement IXmlFormatElement, so the format check does not
        /// inspect the items in these lists.
        /// </summary>
        [Format(Format = 1)]
        public List<XmlPanel> Panels { get; } = new();
        [Format(Format = 1)]
        public List<XmlButton> Buttons { get; } = new();

        protected LineRootConfig() { }

        public static readonly DateTime StartDate = new DateTime(2020, 1, 1);
    }
}
