/*
 * A min/max pair that can be compared for equality with other pairs.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IMinMaxValues : IEquatable<IMinMaxValues> {
    double Min { get; }
    double Max { get; }
}
