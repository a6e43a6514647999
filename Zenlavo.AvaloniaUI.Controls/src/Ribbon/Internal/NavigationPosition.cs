/*
 * Immutable value identifying a navigation cell by column and row, where two positions are equal
 * only when both coordinates match and hash the same way.
 */
#nullable enable
using System;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;

public readonly struct NavigationPosition : IEquatable<NavigationPosition> {
    /// <summary>
    /// The arguments take the column first and then the row.
    /// </summary>
    public NavigationPosition(int column, int row) {
        Row = row;
        Column = column;
    }
    public int Row { get; }
    public int Column { get; }

    public bool Equals(NavigationPosition other) {
        return Row == other.Row && Column == other.Column;
    }

    public override bool Equals(object? obj) {
        if(obj is NavigationPosition navigationInfo) {
            return Equals(navigationInfo);
        }
        return false;
    }

    public override int GetHashCode() {
        return HashCode.Combine(Row, Column);
    }

    public static bool operator ==(NavigationPosition left, NavigationPosition right) {
        return left.Equals(right);
    }

    public static bool operator !=(NavigationPosition left, NavigationPosition right) {
        return !(left == right);
    }
}
