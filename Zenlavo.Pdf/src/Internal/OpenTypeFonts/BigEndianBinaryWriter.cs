/*
 * Writes big-endian integers, tags and raw bytes to a caller-supplied stream, formatting each
 * integer into a small stack buffer first. Position and Seek move the underlying stream so table
 * data and its directory can be written out of order, and PadTo4BytesBoundary aligns the next
 * write. Disposing closes the stream unless leaveOpen was set.
 */
using System;
using System.Buffers.Binary;
using System.IO;

namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public class BigEndianBinaryWriter : IDisposable {
		readonly Stream outStream;
		readonly bool leaveOpen;
		public long Length => outStream.Length;
		public long Position {
			get => outStream.Position;
			set => outStream.Position = value;
		}
		public BigEndianBinaryWriter(Stream outStream, bool leaveOpen = false) {
			this.outStream = outStream;
			this.leaveOpen = leaveOpen;
		}
		/// <summary>
		/// Rejects offsets above int.MaxValue, then sets the stream position directly.
		/// </summary>
		public void Seek(uint value) {
			if(value > int.MaxValue) {
				throw new ArgumentOutOfRangeException(nameof(value));
			}
			Position = (int)value;
		}
		public void WriteByte(byte value) {
			outStream.WriteByte(value);
		}
		public void WriteSByte(sbyte value) {
			outStream.WriteByte((byte)value);
		}
		public void WriteInt16(short value) {
			Span<byte> tmp = stackalloc byte[2];
			BinaryPrimitives.WriteInt16BigEndian(tmp, value);
			outStream.Write(tmp);
		}
		public void WriteUInt16(ushort value) {
			Span<byte> tmp = stackalloc byte[2];
			BinaryPrimitives.WriteUInt16BigEndian(tmp, value);
			outStream.Write(tmp);
		}
		public void WriteInt32(int value) {
			Span<byte> tmp = stackalloc byte[4];
			BinaryPrimitives.WriteInt32BigEndian(tmp, value);
			outStream.Write(tmp);
		}
		public void WriteUInt32(uint value) {
			Span<byte> tmp = stackalloc byte[4];
			BinaryPrimitives.WriteUInt32BigEndian(tmp, value);
			outStream.Write(tmp);
		}
		public void WriteInt64(long value) {
			Span<byte> tmp = stackalloc byte[8];
			BinaryPrimitives.WriteInt64BigEndian(tmp, value);
			outStream.Write(tmp);
		}
		public void WriteUInt64(ulong value) {
			Span<byte> tmp = stackalloc byte[8];
			BinaryPrimitives.WriteUInt64BigEndian(tmp, value);
			outStream.Write(tmp);
		}
		public void WriteTag(Tag tag) {
			WriteUInt32(tag.InternalValue);
		}
		public void WriteBytes(byte[] data) {
			outStream.Write(data);
		}
		/// <summary>
		/// This only moves the position forward to the next multiple of four and writes no bytes
		/// itself. For example, 173 becomes 176, and 176 stays put; with a MemoryStream, the
		/// skipped bytes read back as zeros once something is written after them.
		/// </summary>
		public void PadTo4BytesBoundary() {
			var remainder = Position % 4;
			if(remainder != 0) {
				Position += (4 - remainder);
			}
		}
		/// <summary>
		/// With leaveOpen false, the stream's lifetime belongs to this writer.
		/// </summary>
		public void Dispose() {
			if(!leaveOpen) {
				outStream.Dispose();
			}
		}
	}
}
