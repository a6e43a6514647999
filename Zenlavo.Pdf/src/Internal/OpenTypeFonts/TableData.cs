/*
 * Holds one table's tag, stored checksum and raw bytes, copied from the record's offset, and
 * writes them back at a 4-byte aligned position.
 */
namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public class TableData {
		public Tag Tag { get; }
		public uint Checksum { get; }
		public byte[] Data { get; }
		public TableData(TableRecord record, BigEndianBinaryReader reader) {
			Tag = record.Tag;
			Checksum = record.Checksum;
			// Seeking here moves the shared reader, so every record must already have been read.
			reader.Seek(record.Offset);
			Data = reader.ReadBytes((int)record.Length);
		}
		public TableRecord Write(BigEndianBinaryWriter writer) {
			writer.PadTo4BytesBoundary();
			long offsetPos = writer.Position;
			writer.WriteBytes(Data);
			// The checksum is reused unchanged, and the checked cast throws OverflowException for
			// a position beyond uint range.
			return new TableRecord(this.Tag, this.Checksum, checked((uint)offsetPos), (uint)Data.Length);
		}
		public override string ToString() {
			return this.Tag.ToString();
		}
	}
}
