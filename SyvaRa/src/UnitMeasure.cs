using Avalonia.Controls;
using Avalonia.Data;
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SyvaRa
{
    /// <summary>
    /// Модель представления единици измерения
    /// </summary>
    public partial class UnitMeasure : ObservableObject
    {

        /// <summary>
        /// Тип единици измерения
        /// </summary>
        public Types Type;
        /// <summary>
        /// Members carry explicit numbers. Anything that stores or casts them as integers keeps its
        /// meaning only while these numbers stay unchanged.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// дБ (мВт)
            /// </summary>
            dB_mW = 0,
            /// <summary>
            /// мВт
            /// </summary>
            mW = 1,
            /// <summary>
            /// дБ(мкВ)
            /// </summary>
            dB_mkV = 2,
            /// <summary>
            /// мкВ
            /// </summary>
            mkV = 3,
            /// <summary>
            /// дБ(мВ)
            /// </summary>
            dB_mV = 4,
            /// <summary>
            /// дБ(В)
            /// </summary>
            dB_V = 5,
            /// <summary>
            /// мВ
            /// </summary>
            mV = 6,
            /// <summary>
            /// В
            /// </summary>
            V = 7,
            /// <summary>
            /// Па
            /// </summary>
            Pa = 8,
            /// <summary>
            /// дБ (20 мкПа)
            /// </summary>
            dB_Pa = 9,
            /// <summary>
            /// м/с^2
            /// </summary>
            m_c2 = 10,
            /// <summary>
            /// дБ(μ м/с^2)
            /// </summary>
            dB_m_c2 = 11,
        }

        /// <summary>
        /// Названия единици измерения
        /// </summary>
        [ObservableProperty]
        private string _name;

        /// <summary>
        /// These are shared objects, not copies. Setting Name on UnitMeasure.mV raises
        /// PropertyChanged and updates every view bound to that same instance.
        /// </summary>
        public static UnitMeasure dB_mW = new UnitMeasure(Types.dB_mW, "дБ(мВт)");
        public static UnitMeasure mW = new UnitMeasure(Types.mW, "мВт");
        public static UnitMeasure dB_mkV = new UnitMeasure(Types.dB_mkV, "дБ(мкВ)");
        public static UnitMeasure mkV = new UnitMeasure(Types.mkV, "мкВ");
        public static UnitMeasure dB_mV = new UnitMeasure(Types.dB_mV, "дБ(мВ)");
        public static UnitMeasure mV = new UnitMeasure(Types.mV, "мВ");
        public static UnitMeasure V = new UnitMeasure(Types.V, "В");
        public static UnitMeasure Pa = new UnitMeasure(Types.Pa, "Па");
        public static UnitMeasure dB_Pa = new UnitMeasure(Types.dB_Pa, "дБ(20 мкПа)");
        public static UnitMeasure m_c2 = new UnitMeasure(Types.m_c2, "м/с^2");
        public static UnitMeasure dB_m_c2 = new UnitMeasure(Types.dB_m_c2, "дБ(10^-6 м/с^2)");

        /// <summary>
        /// Name is set through the generated property, which raises PropertyChanged. Type is a
        /// plain field, so later changes to it notify nobody.
        /// </summary>
        public UnitMeasure(Types type, string name)
        {
            Type = type;
            Name = name;
        }


    }


}
