/*
 * Holds a four-character table tag both as a packed 32-bit value and as text. Equality and hashing
 * use only the packed value.
 */
using System;

namespace Zenlavo.Pdf.Internal.OpenTypeFonts {
	public struct Tag : IEquatable<Tag> {
		/// <summary>
		/// The tag that TryRead compares against the first four bytes of the data.
		/// </summary>
		public static Tag TTC { get; } = new Tag("ttcf");
		public static bool operator ==(Tag left, Tag right) => left.Equals(right);
		public static bool operator !=(Tag left, Tag right) => !(left == right);
		internal uint InternalValue { get; }
		public string Value { get; }
		public Tag(uint value) {
			InternalValue = value;

			var chars = new char[4];
			for(int i = 0; i < chars.Length; ++i) {
				// Each character takes one byte, so the first character comes from the most
				// significant byte.
				chars[3 - i] = (char)(byte)(value & 0xFF);
				value >>= 8;
			}
			Value = new string(chars);
		}
		public Tag(string tag) {
			if(tag.Length != 4) {
				throw new ArgumentException("OTF Tag must be exactly four characters long");
			}
			InternalValue = 0;

			for(int i = 0; i < 4; ++i) {
				// Shifting before OR-ing packs the characters left to right, with the first one in
				// the high byte, matching the order of the uint constructor.
				InternalValue <<= 8;

				var ch = tag[i];
				// Characters above 127 are rejected, so each accepted character fits in a single
				// byte.
				if(ch > 127) {
					throw new ArgumentException("Only ASCII-7 characters are supported within OTF Tag");
				}

				InternalValue = InternalValue | (byte)ch;
			}
			Value = tag;
		}

		public override bool Equals(object obj) {
			if(obj is Tag) {
				var tag = (Tag)obj;
				return Equals(tag);
			}
			return false;
		}
		public bool Equals(Tag other) {
			return this.InternalValue == other.InternalValue;
		}
		public override int GetHashCode() {
			return (int)InternalValue;
		}
		public override string ToString() {
			return Value;
		}
	}
}
