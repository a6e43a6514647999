/*
 * Parses one font's table directory: it checks the sfnt version, keeps the header fields, reads
 * every table record and then loads each table's bytes.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public class TableDirectory {
		const uint TrueTypeOutlinesTag = 0x00010000;
		const uint CFFOutlinesTag = 0x4F54544F;

		public uint SfntVersion { get; }
		public ushort NumTables { get; }
		public ushort SearchRange { get; }
		public ushort EntrySelector { get; }
		public ushort RangeShift { get; }
		public IReadOnlyList<TableData> Tables { get; }

		// https://www.microsoft.com/typography/otspec/otff.htm

		public TableDirectory(BigEndianBinaryReader reader) {
			SfntVersion = reader.ReadUInt32();
			// Only the two version values defined above are accepted; any other value throws
			// ArgumentException with the value shown in hex.
			if(SfntVersion != TrueTypeOutlinesTag && SfntVersion != CFFOutlinesTag) {
				throw new ArgumentException("Invalid SfntVersion: " + SfntVersion.ToString("X"));
			}
			NumTables = reader.ReadUInt16();
			// These three fields are kept as read and copied into the rebuilt font without being
			// recomputed.
			SearchRange = reader.ReadUInt16();
			EntrySelector = reader.ReadUInt16();
			RangeShift = reader.ReadUInt16();

			var records = new List<TableRecord>(NumTables);
			for(int i = 0; i < NumTables; ++i) {
				records.Add(new TableRecord(reader));
			}
			var tables = new List<TableData>(NumTables);
			// Table bytes are loaded only after all records have been read, since each TableData
			// seeks the reader to its table's offset.
			foreach(var record in records) {
				tables.Add(new TableData(record, reader));
			}
			Tables = tables;
		}
	}
}
