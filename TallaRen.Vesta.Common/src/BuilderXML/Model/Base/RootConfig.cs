/*
 * Holds the header fields shared by root configurations and a reflection-based check that reports
 * which set properties a given numeric format cannot hold. GetIncorrectFormat walks the public
 * instance properties that carry FormatAttribute and compares each attribute's level with the
 * requested format. It collects the display names of offending properties into one set and checks
 * list items that implement IXmlFormatElement recursively with the same format. A subclass moves
 * the byte-array probe by overriding GetIndexPassword.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.BuilderXML.Model;

namespace TallaRen.Vesta.Common.BuilderXML.Model.Base
{
    /// <summary>
    /// Корневая конфигурация.
    /// </summary>
    public abstract class RootConfig : XmlFormatElement
    {
        /// <summary>
        /// The header fields are level 1, so they are never reported: format 0 returns early, and
        /// only levels above the requested format are flagged.
        /// </summary>
        [Format(Format = 1)]
        public string Format { get; set; }

        /// <summary> Серийный номер.</summary>
        [Format(Format = 1)]
        public string Serial { get; set; }

        /// <summary>Тип панели, приписанный при создании.</summary>
        [Format(Format = 1)]
        public string Type { get; set; }

        /// <summary>Идентификатор панели, построившей xml.</summary>
        [Format(Format = 1)]
        public string PanelId { get; set; }

        /// <summary>
        /// Статус связи на первом порту.
        /// 0 - связь установлена.
        /// 1 - связь отсутствует.
        /// 2 - связь не была установлена ни разу.
        /// </summary>
        [Format(Format = 1)]
        public string CheckConnectRs1 { get; set; }

        /// <summary>
        /// Статус связи на втором порту. - если 2 порта
        /// 0 - связь установлена.
        /// 1 - связь отсутствует.
        /// 2 - связь не была установлена ни разу.
        /// </summary>
        [Format(Format = 1)]
        public string CheckConnectRs2 { get; set; }
    }

    /// <summary>
    /// Конфигурация сборки.
    /// </summary>
    public abstract class XmlFormatElement : IXmlFormatElement
    {
        /// <summary>
        /// Метод для получения несоответствий объекта с форматом.
        /// </summary>
        public HashSet<string> GetIncorrectFormat(uint format)
        {
            // Because this is a set, a name reported by several nested items appears only once,
            // for example the same field in two zones.
            var errors = new HashSet<string>();
            // For format 0 nothing is checked, including nested lists, and an empty set is
            // returned.
            if (format == 0)
            {
                return errors;
            }

            // GetType() makes the scan cover the runtime subclass, such as PanelConfig, and not
            // only the properties declared here.
            foreach (var pi in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Properties without FormatAttribute, such as PanelConfig.Flags or KeepBadMsg, are
                // never reported.
                if (pi.GetCustomAttribute(typeof(FormatAttribute), false) is not FormatAttribute attribute)
                {
                    continue;
                }

                if (pi.PropertyType == typeof(string))
                {
                    var value = Convert.ToString(pi.GetValue(this));
                    // A string counts only when it is non-empty. For example, with format 7 a
                    // LedFireMode (level 8) of "1" is reported, while a set Script (level 5) is
                    // not.
                    if (attribute.Format > format && !string.IsNullOrEmpty(value))
                    {
                        var defaultValue = pi.GetCustomAttribute(typeof(DefaultValueAttribute), false) as DefaultValueAttribute;
                        // A value equal to the text of the property's DefaultValue counts as
                        // unset. Without that attribute the comparison is with null, which a
                        // non-empty value never matches.
                        if (value == defaultValue?.Value?.ToString())
                        {
                            continue;
                        }

                        errors.Add(GetDisplayValue(pi));
                    }
                }
                else if (pi.PropertyType.Name == typeof(byte[]).Name)
                {
                    var value = pi.GetValue(this) as byte[] ?? new List<byte>().ToArray();
                    // The whole array is judged by two bytes. For PanelConfig these are
                    // AuxDate[1022] and AuxDate[1023], so it is reported only when either byte is
                    // nonzero and the format is below 3.
                    if (attribute.Format > format && (value[GetIndexPassword()] != 0 || value[GetIndexPassword() + 1] != 0))
                    {
                        // A fixed ResManager text is reported here instead of the property's
                        // display name.
                        errors.Add(ResManager.PasswordConfig);
                    }
                }
                else if (pi.PropertyType.Name == typeof(List<>).Name)
                {
                    // The match is on the type name "List`1", so it accepts a generic List of any
                    // element type. A null value is skipped by the IList pattern.
                    if (pi.GetValue(this) is System.Collections.IList list)
                    {
                        if (attribute.Format > format && list.Count != 0)
                        {
                            errors.Add(GetDisplayValue(pi));
                        }

                        // The recursion runs whether or not the list itself is flagged. Items that
                        // are not IXmlFormatElement, such as XmlLink, are passed over.
                        foreach (var item in list)
                        {
                            if (item is IXmlFormatElement element)
                            {
                                element.GetIncorrectFormat(format).ForEachM(i => errors.Add(i));
                            }
                        }
                    }
                }
                else if (pi.PropertyType == typeof(long))
                {
                    // This branch serves long properties such as ZKPS.FlgIfAlarm, where zero
                    // counts as unset.
                    var value = Convert.ToUInt32(pi.GetValue(this));
                    if (attribute.Format > format && value != 0)
                    {
                        errors.Add(GetDisplayValue(pi));
                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// Gives the offset of the two-byte probe in byte-array properties. PanelConfig overrides
        /// it with 1022.
        /// </summary>
        protected virtual int GetIndexPassword()
        {
            return 0;
        }

        /// <summary>
        /// Prefers the Display name, resolved through ResourceType when one is given. Otherwise it
        /// falls back to the member's ToString(), for example "System.String Serial".
        /// </summary>
        private static string GetDisplayValue(MemberInfo pi)
        {
            if (pi.GetCustomAttribute(typeof(DisplayAttribute), false) is DisplayAttribute display)
                return display.ResourceType is not null ? LookupResource(display.ResourceType, display.Name) : display.Name;

            return pi.ToString();
        }
        private static string LookupResource(IReflect resourceManagerProvider, string resourceKey)
        {
            // Looks for a public static string property named by the key with no parameters. If
            // that property or its getter is missing, the raw key is returned instead.
            var property = resourceManagerProvider.GetProperty(resourceKey, BindingFlags.Static | BindingFlags.Public, null, typeof(string), new Type[0], null);
            if (property == null)
            {
                return resourceKey;
            }

            return property.GetMethod is null ? resourceKey : (string)property.GetMethod.Invoke(null, null);
        }
    }
}
