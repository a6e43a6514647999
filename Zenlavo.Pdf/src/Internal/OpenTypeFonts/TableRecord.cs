/*
 * A 16-byte table record of tag, checksum, offset and length, read from or written to a big-endian
 * stream in that field order.
 */
namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public class TableRecord {
		/// <summary>
		/// Four 32-bit fields; the font writer uses this size to reserve room for all records
		/// before any table data.
		/// </summary>
		public const int SIZE = 16;

		public Tag Tag { get; }
		public uint Checksum { get; }
		public uint Offset { get; }
		public uint Length { get; }

		public TableRecord(BigEndianBinaryReader reader) {
			Tag = reader.ReadTag();
			Checksum = reader.ReadUInt32();
			Offset = reader.ReadUInt32();
			Length = reader.ReadUInt32();
		}
		public TableRecord(Tag tag, uint checksum, uint offset, uint length) {
			Tag = tag;
			Checksum = checksum;
			Offset = offset;
			Length = length;
		}
		public void Write(BigEndianBinaryWriter writer) {
			writer.WriteTag(Tag);
			writer.WriteUInt32(Checksum);
			writer.WriteUInt32(Offset);
			writer.WriteUInt32(Length);
		}
	}
}
