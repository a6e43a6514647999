/*
 * Supplies the system font collection.
 */
namespace Zenlavo.Drawing.Internal {
	public interface IFontProvider
	{
		IFontCollection SystemFontCollection { get; }
	}
}
