/*
 * Holds static tuples that pair each TypeFilterPlaybackdData value with a Russian display label,
 * so code and UI can share one fixed list.
 */
using System;

namespace PelriLix
{
    public struct TupleFilterPlaybackdData
    {
        /// <summary>
        /// Item1 is the filter value and Item2 is its label; the private setters stop code outside
        /// the struct from replacing either pair.
        /// </summary>
        public static Tuple<TypeFilterPlaybackdData, string>
            None { get; private set; } = new Tuple<TypeFilterPlaybackdData, string>(
                TypeFilterPlaybackdData.None, "Нет");

        public static Tuple<TypeFilterPlaybackdData, string>
            Butterworth { get; private set; } = new Tuple<TypeFilterPlaybackdData, string>(
                TypeFilterPlaybackdData.Butterworth, "Баттерворта");

    }
}
