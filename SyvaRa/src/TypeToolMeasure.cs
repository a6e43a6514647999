/*
 * Describes a kind of measuring tool as an enum value plus a Russian display name, with one shared
 * instance per kind and a lookup from enum value to that instance.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SyvaRa
{
    /// <summary>
    /// Тип установки для изменения направленности антенны
    /// </summary>
    public struct TypeToolMeasure
    {
        public  Types Type;
        public string Name;
        public enum Types
        {
            Electric,
            Magnetic,
            CurrentCollector,
            Inductor,
        }
        /// <summary>
        /// These presets are public static fields that are not readonly, so any code may overwrite
        /// them, and GetType then returns the overwritten value.
        /// </summary>
        public static TypeToolMeasure Electric = new TypeToolMeasure(Types.Electric, "Электрическая антенна");
        public static TypeToolMeasure Magnetic = new TypeToolMeasure(Types.Magnetic, "Магнитная антенна");
        public static TypeToolMeasure CurrentCollector = new TypeToolMeasure(Types.CurrentCollector, "Токосъемник");
        public static TypeToolMeasure Inductor = new TypeToolMeasure(Types.Inductor, "Индуктор");

        public TypeToolMeasure(Types type, string name)
        {
            Type = type;
            Name = name;
        }
        /// <summary>
        /// Returning Name means any place that turns the value into text shows the Russian label
        /// instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return Name;    
        }

        /// <summary>
        /// Получить TypeToolMeasure по типу
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TypeToolMeasure GetType(Types type)
        {
            switch (type)
            {
                case Types.Electric:
                    return Electric;
                case Types.Magnetic:
                    return Magnetic;
                case Types.CurrentCollector:
                    return CurrentCollector;
                case Types.Inductor:
                    return Inductor;
                // Any value outside the four named members, such as (Types)7, falls back to the
                // Electric preset instead of throwing.
                default:
                    return Electric;
            }
        }
    }
}
