/*
 * Parses a collection header: version, font count and one 32-bit offset per font, followed by a
 * table directory at each offset.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public class TTCHeader {
		public ushort MajorVersion { get; }
		public ushort MinorVersion { get; }
		public uint NumFonts { get; }
		public IReadOnlyList<TableDirectory> Directories { get; }

		// https://www.microsoft.com/typography/otspec/ttch.htm

		public TTCHeader(BigEndianBinaryReader reader) {
			MajorVersion = reader.ReadUInt16();
			MinorVersion = reader.ReadUInt16();
			NumFonts = reader.ReadUInt32();
			// A font count larger than the remaining bytes could hold as 4-byte offsets is
			// rejected before it sizes the lists.
			if(NumFonts > (uint)(reader.Length - reader.Position) / sizeof(uint)) {
				throw new InvalidOperationException("Attempted to read beyond end of buffer.");
			}

			var offsets = new List<uint>((int)NumFonts);
			for(int i = 0; i < NumFonts; ++i) {
				offsets.Add(reader.ReadUInt32());
			}

			var directories = new List<TableDirectory>((int)NumFonts);

			// All offsets are read first, because each directory parse moves the shared reader
			// elsewhere.
			for(int i = 0; i < NumFonts; ++i) {
				reader.Seek(offsets[i]);

				directories.Add(new TableDirectory(reader));
			}
			Directories = directories;
		}
	}
}
