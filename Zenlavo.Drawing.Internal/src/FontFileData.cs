/*
 * Holds a font file's bytes together with its TTCIndex, as returned by IFontInfo.GetFontFileData.
 */
namespace Zenlavo.Drawing.Internal {
	public class FontFileData
	{
		public byte[] Data { get; }
		public int TTCIndex { get; }

		public FontFileData(byte[] data, int tTCIndex) {
			Data = data;
			TTCIndex = tTCIndex;
		}
	}
}
