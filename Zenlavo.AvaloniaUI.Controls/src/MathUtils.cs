// MathUtils.AreClose / IsZero are Avalonia's MathUtilities (same members, same tolerance), joined by an alias.
global using MathUtils = Avalonia.Utilities.MathUtilities;
