/*
 * Reads big-endian integers, raw bytes and four-byte tags from an in-memory byte array, moving one
 * shared cursor forward after each read. Every read passes a bounds check that throws
 * InvalidOperationException instead of reading past the end. Seek and Position move the cursor so
 * the table parsers can jump between offsets.
 */
using System;
using System.Buffers.Binary;

namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public class BigEndianBinaryReader {
		readonly byte[] buffer;
		int bufferOffset;

		public int Length => buffer.Length;

		/// <summary>
		/// Setting the cursor directly accepts only 0 to Length minus one, so an empty buffer
		/// rejects every position.
		/// </summary>
		public int Position {
			get => bufferOffset;
			set {
				if(value < 0 || value >= Length) {
					throw new ArgumentOutOfRangeException(nameof(value));
				}
				bufferOffset = value;
			}
		}
		public BigEndianBinaryReader(byte[] data) {
			this.buffer = data;
		}
		/// <summary>
		/// Offsets above int.MaxValue are rejected before the cast, and smaller ones still go
		/// through the Position range check.
		/// </summary>
		public void Seek(uint value) {
			if(value > int.MaxValue) {
				throw new ArgumentOutOfRangeException(nameof(value));
			}
			Position = (int)value;
		}
		public byte ReadByte() {
			return InternalReadByte();
		}
		public sbyte ReadSByte() {
			return (sbyte)InternalReadByte();
		}
		public short ReadInt16() {
			return BinaryPrimitives.ReadInt16BigEndian(InternalRead(2));
		}
		public ushort ReadUInt16() {
			return BinaryPrimitives.ReadUInt16BigEndian(InternalRead(2));
		}
		public int ReadInt32() {
			return BinaryPrimitives.ReadInt32BigEndian(InternalRead(4));
		}
		public uint ReadUInt32() {
			return BinaryPrimitives.ReadUInt32BigEndian(InternalRead(4));
		}
		public long ReadInt64() {
			return BinaryPrimitives.ReadInt64BigEndian(InternalRead(8));
		}
		public ulong ReadUInt64() {
			return BinaryPrimitives.ReadUInt64BigEndian(InternalRead(8));
		}
		public Tag ReadTag() {
			return new Tag(ReadUInt32());
		}
		public byte[] ReadBytes(int count) {
			return InternalRead(count).ToArray();
		}
		void AssertBufferSize(int size) {
			// A negative size, such as a uint length that wrapped when cast to int, fails here the
			// same way as a read that runs past the end.
			if(size < 0 || size > buffer.Length - this.bufferOffset) {
				throw new InvalidOperationException("Attempted to read beyond end of buffer.");
			}
		}
		byte InternalReadByte() {
			AssertBufferSize(1);
			return buffer[this.bufferOffset++];
		}
		ReadOnlySpan<byte> InternalRead(int numBytes) {
			AssertBufferSize(numBytes);
			int curOffset = this.bufferOffset;
			this.bufferOffset += numBytes;
			// The span views the original array rather than a copy, so ReadBytes calls ToArray to
			// hand out separate bytes.
			return new ReadOnlySpan<byte>(this.buffer, curOffset, numBytes);
		}
	}
}
