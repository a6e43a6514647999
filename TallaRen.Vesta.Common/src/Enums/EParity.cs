/*
 * Gives each parity setting a number; None is the default value 0.
 */
namespace TallaRen.Vesta.Common.Enums;

public enum EParity
{
    None = 0,
    Odd = 1,
    Even = 2
}
