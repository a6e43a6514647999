/*
 * Recognises a font collection by its leading tag, parses the header and every font directory
 * eagerly, and rebuilds any one of them as a standalone font file.
 */
using System;

namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public class OpenTypeFontCollection {
		public static OpenTypeFontCollection TryRead(byte[] data) {
			var reader = new BigEndianBinaryReader(data);
			// Data that does not start with the collection tag yields null rather than an
			// exception, but data shorter than four bytes still throws from the reader.
			if(reader.ReadTag() != Tag.TTC) {
				return null;
			}
			return new OpenTypeFontCollection(new TTCHeader(reader));
		}

		public TTCHeader Header { get; }
		OpenTypeFontCollection(TTCHeader header) {
			Header = header;
		}
		public byte[] BuildOTFFile(int index) {
			if(index >= Header.NumFonts) {
				throw new ArgumentOutOfRangeException(nameof(index));
			}
			return OpenTypeFontWriter.WriteOTF(Header.Directories[index]);
		}
	}
}
