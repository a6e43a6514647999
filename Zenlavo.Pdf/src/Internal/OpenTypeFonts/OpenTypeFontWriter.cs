/*
 * Serialises one table directory into a standalone font file, copying the header fields as they
 * were read. Table data is written first, and the table records are filled in afterwards with the
 * new offsets.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public static class OpenTypeFontWriter {
		public static byte[] WriteOTF(TableDirectory directory) {
			using var ms = new MemoryStream();
			using(var writer = new BigEndianBinaryWriter(ms)) {
				writer.WriteUInt32(directory.SfntVersion);
				writer.WriteUInt16(directory.NumTables);
				writer.WriteUInt16(directory.SearchRange);
				writer.WriteUInt16(directory.EntrySelector);
				writer.WriteUInt16(directory.RangeShift);

				long tableRecordsOffset = writer.Position;

				// Data starts after the 12-byte header and one 16-byte record per table. For
				// example, 10 tables put the first table at 12 + 160 = 172, before padding.
				long dataOffset = writer.Position + TableRecord.SIZE * directory.NumTables;
				var newRecords = new List<TableRecord>(directory.NumTables);

				// Write all table data
				writer.Position = dataOffset;
				// Tables are emitted in ascending numeric tag order, and each returns its record
				// with the offset where its data landed.
				foreach(var table in directory.Tables.OrderBy(x => x.Tag.InternalValue)) {
					newRecords.Add(table.Write(writer));
				}
				// Write fixed records
				writer.Position = tableRecordsOffset;
				// Records are written last because their offsets are known only after every table
				// has been placed.
				foreach(var record in newRecords) {
					record.Write(writer);
				}
				// The bytes are taken before the writer is disposed; disposing it also disposes
				// the stream, because leaveOpen is false.
				return ms.ToArray();
			}
		}
	}
}
