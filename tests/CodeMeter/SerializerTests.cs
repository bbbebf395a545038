/*
 * Checks the CodeMeter Serializer. Values are turned into bytes and back for a struct, an enum and
 * a key read from an offset. Input that is too short gives null. CopyToByteArray moves an address
 * forward by what it wrote. The tests also cover lookups in ValueTypeSizeDictionary and when a
 * CmUvdLogin counts as valid.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using CodeMeter;
using CodeMeter.Managing;
using Xunit;

namespace GALRALIX.Tests.CodeMeter
{
    public class SerializerTests
    {
        /// <summary>
        /// Sequential layout keeps the declared field order. The int takes bytes 0–3, the short
        /// bytes 4–5, padding bytes 6–7, and the long bytes 8–15, for 16 bytes in all. This matches
        /// the 16 given for Sample further down.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Sample
        {
            public int Number;
            public short Small;
            public long Large;
        }

        [Fact]
        public void StructRoundTripKeepsEveryField()
        {
            // The values are chosen to catch truncation: a negative int, a short that uses both of
            // its bytes, and a long above 32 bits.
            var sample = new Sample { Number = -7, Small = 513, Large = 1L << 40 };

            var bytes = Serializer.ToByteArray(sample);

            Assert.Equal(Serializer.SizeOf(typeof(Sample)), bytes.Length);
            Assert.Equal(sample, (Sample) Serializer.FromByteArray(typeof(Sample), bytes));
        }

        [Fact]
        public void EnumRoundTripUsesTheUnderlyingSize()
        {
            var bytes = Serializer.ToByteArray(EccKeyTypes.SecP384R1);

            // The enum is written as four little-endian bytes, which shows that its 4-byte
            // underlying type sets the size.
            Assert.Equal(new byte[] { 9, 0, 0, 0 }, bytes);
            Assert.Equal(EccKeyTypes.SecP384R1, Serializer.FromByteArray(typeof(EccKeyTypes), bytes));
        }

        [Fact]
        public void GetSetObjectGoesThroughGetAndSetFromAnIndex()
        {
            var key = new CmPublicKey { PublicKey = new PublicKeyEcc256 { PublicKey = Filled(64, 3) } };
            var bytes = Serializer.ToByteArray(key);
            var shifted = new byte[bytes.Length + 5];
            // The bytes are copied to start at index 5, so reading from index 5 must skip the five
            // leading zero bytes.
            Array.Copy(bytes, 0, shifted, 5, bytes.Length);

            var readBack = (CmPublicKey) Serializer.FromByteArray(typeof(CmPublicKey), shifted, 5);

            Assert.Equal(key.GetSize(), Serializer.SizeOf(key));
            // KeyType is never set on the written key, yet it is expected back as SecP256R1
            // because of the 256-bit key object.
            Assert.Equal(EccKeyTypes.SecP256R1, readBack.KeyType);
            Assert.Equal(Filled(64, 3), ((PublicKeyEcc256) readBack.PublicKey).PublicKey);
        }

        [Fact]
        public void TooShortByteArrayGivesNull()
        {
            // 3 bytes is less than Sample's 16. The second call has 4 bytes but starts at index 1,
            // which leaves 3, fewer than an int needs.
            Assert.Null(Serializer.FromByteArray(typeof(Sample), new byte[3]));
            Assert.Null(Serializer.FromByteArray(typeof(int), new byte[4], 1));
        }

        [Fact]
        public void CopyToByteArrayAdvancesByTheElementSize()
        {
            var target = new byte[32];
            var address = 2;

            // Address 2 plus two ushorts of 2 bytes each gives 6, and one long of 8 bytes then
            // gives 14. The bytes are written little-endian, so 0x0201 and 0x0403 become 1, 2, 3,
            // 4, followed by the low byte 5 of the long.
            Assert.True(Serializer.CopyToByteArray(new ushort[] { 0x0201, 0x0403 }, target, ref address));
            Assert.Equal(6, address);
            Assert.True(Serializer.CopyToByteArray(new long[] { 5 }, target, ref address));
            Assert.Equal(14, address);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, new[] { target[2], target[3], target[4], target[5], target[6] });
            // An int[8] needs 32 bytes, but only 32 − 14 = 18 are left. The call fails and the
            // address stays at 14.
            Assert.False(Serializer.CopyToByteArray(new int[8], target, ref address));
            Assert.Equal(14, address);
            Assert.True(Serializer.CopyToByteArray(new[] { 1.5 }, target, ref address));
            Assert.True(Serializer.CopyToByteArray(new[] { 'A' }, target, ref address));
            // The double adds 8 bytes (14 to 22) and the char adds 2 bytes (22 to 24).
            Assert.Equal(24, address);
            Assert.Equal(1.5, BitConverter.ToDouble(target, 14));
            Assert.Equal('A', BitConverter.ToChar(target, 22));
        }

        [Fact]
        public void ValueTypeSizeDictionaryFindsTheSizesGivenAtConstruction()
        {
            var sizes = new ValueTypeSizeDictionary(new[]
            {
                new DictionaryEntry(typeof(int), 4),
                new DictionaryEntry(typeof(Sample), 16)
            });

            Assert.Equal(16, sizes[typeof(Sample)]);
            Assert.True(sizes.Contains(typeof(int)));
            Assert.False(sizes.Contains(typeof(byte)));
        }

        [Fact]
        public void UvdLoginIsValidOnlyWithALoginNumber()
        {
            Assert.False(new CmUvdLogin().IsValid());
            Assert.True(new CmUvdLogin(42).IsValid());
        }

        internal static byte[] Filled(int length, byte start)
        {
            var bytes = new byte[length];
            for (var i = 0; i < length; i++)
            {
                // The cast wraps past 255. For example, start 3 with i = 253 gives 0.
                bytes[i] = (byte) (start + i);
            }
            return bytes;
        }
    }
}
