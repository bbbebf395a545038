/*
 * Holds RSA and ECC private keys as fixed-length byte buffers and converts them to and from byte
 * arrays. PrivateKeyBase records the key type. ExponentPQBase keeps exponent, P and Q as three
 * equal buffers stored back to back, and PrivateEccKeyBase keeps a single buffer. CmPrivateKey is
 * the serialized container: a 16-bit key type followed by a PrivateKeyMaxLength-byte buffer. Its
 * PrivateKey property builds a typed key from that buffer on each read, and copies a typed key's
 * Get() bytes into the buffer on write.
 */
using System;
using System.Linq;
using static CodeMeter.Managing.Serializer;

namespace CodeMeter
{
    public abstract class PrivateKeyBase : ICmGetSet
    {
        /// <summary>
        /// Set once by the constructor; the derived constructors switch on it to choose the buffer
        /// length, so the type also fixes the key's size.
        /// </summary>
        protected readonly EccKeyTypes _keyType;

        /// <summary>
        /// Set Private Key value from byte[]
        /// </summary>
        /// <param name="b">Byte array private key</param>
        public abstract void Set(byte[] b);

        /// <summary>
        /// Convert Private Key to Byte Array
        /// </summary>
        /// <returns>Private key byte array</returns>
        public abstract byte[] Get();

        /// <summary>
        /// Get Object Size (expected size of byte array)
        /// </summary>
        /// <returns>Private Key Size</returns>
        public abstract int GetSize();

        public PrivateKeyBase(EccKeyTypes keyType)
        {
            _keyType = keyType;
        }

        public EccKeyTypes KeyType
        {
            get { return _keyType; }
        }
    }

    /// <summary>
    /// Base for RSA Keys
    /// </summary>
    public class ExponentPQBase : PrivateKeyBase
    {
        private readonly byte[] _exponent;
        private readonly byte[] _primeP;
        private readonly byte[] _primeQ;
        /// <summary>
        /// Only the three RSA types are accepted; any other throws ArgumentException before a
        /// buffer is allocated. The three new buffers start zero-filled.
        /// </summary>
        public ExponentPQBase(EccKeyTypes keyType) : base(keyType)
        {
            switch (_keyType)
            {
                case EccKeyTypes.Rsa2048:
                    ArrayLength = UvdConstants.CmRsa2048KeyLen;
                    break;
                case EccKeyTypes.Rsa3072:
                    ArrayLength = UvdConstants.CmRsa3072KeyLen;
                    break;
                case EccKeyTypes.Rsa4096:
                    ArrayLength = UvdConstants.CmRsa4096KeyLen;
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid Keytype: {0}. Valid Key types are {1} {2} {3}",
                        keyType, EccKeyTypes.Rsa2048, EccKeyTypes.Rsa3072, EccKeyTypes.Rsa4096));
            }

            _exponent = new byte[ArrayLength];
            _primeP = new byte[ArrayLength];
            _primeQ = new byte[ArrayLength];
        }

        public int ArrayLength { get; }

        /// <summary>
        /// RSA Exponent
        /// </summary>
        public byte[] Exponent
        {
            // Returns a copy, so changing the returned array does not change the stored exponent.
            get { return _exponent.ToArray(); }
            // Copies at most ArrayLength bytes: a longer value is cut off, and a shorter one
            // overwrites only the leading bytes and leaves the rest as they were. A null value
            // throws on value.Length.
            set { Array.Copy(value, 0, _exponent, 0, Math.Min(ArrayLength, value.Length)); }
        }

        /// <summary>
        /// RSA Prime1 (P)
        /// </summary>
        public byte[] PrimeP
        {
            get { return _primeP.ToArray(); }
            set { Array.Copy(value, 0, _primeP, 0, Math.Min(ArrayLength, value.Length)); }
        }

        /// <summary>
        /// RSA Prime2 (Q)
        /// </summary>
        public byte[] PrimeQ
        {
            get { return _primeQ.ToArray(); }
            set { Array.Copy(value, 0, _primeQ, 0, Math.Min(ArrayLength, value.Length)); }
        }

        /// <summary>
        /// Reads exponent, then P, then Q, each ArrayLength bytes from consecutive offsets 0,
        /// ArrayLength and 2×ArrayLength. Unlike the property setters, Array.Copy throws if b holds
        /// fewer than GetSize() bytes; extra bytes after the third field are ignored.
        /// </summary>
        public override void Set(byte[] b)
        {
            var inPos = 0;
            Array.Copy(b, inPos, _exponent, 0, ArrayLength);
            inPos += ArrayLength;
            Array.Copy(b, inPos, _primeP, 0, ArrayLength);
            inPos += ArrayLength;
            Array.Copy(b, inPos, _primeQ, 0, ArrayLength);
        }

        /// <summary>
        /// Writes the three fields in the same order Set reads them, into an array of exactly
        /// GetSize() bytes, so Get followed by Set on another instance of the same type reproduces
        /// the key.
        /// </summary>
        public override byte[] Get()
        {
            var outPos = 0;
            var b = new byte[GetSize()];
            CopyToByteArray(Exponent, b, ref outPos);
            CopyToByteArray(PrimeP, b, ref outPos);
            CopyToByteArray(PrimeQ, b, ref outPos);
            return b;
        }

        public override int GetSize()
        {
            // Three fields of equal length, matching the layout used by Set and Get.
            return (ArrayLength * 3);
        }
    }

    /// <summary>
    /// RSA 2048 Private Key
    /// </summary>
    public class PrivateKeyRsa2048 : ExponentPQBase
    {
        public PrivateKeyRsa2048() : base(EccKeyTypes.Rsa2048)
        {
        }
    }

    /// <summary>
    /// RSA 3072 Private Key
    /// </summary>
    public class PrivateKeyRsa3072 : ExponentPQBase
    {
        public PrivateKeyRsa3072() : base(EccKeyTypes.Rsa3072)
        {
        }
    }

    /// <summary>
    /// RSA 4096 Private Key
    /// </summary>
    public class PrivateKeyRsa4096 : ExponentPQBase
    {
        public PrivateKeyRsa4096() : base(EccKeyTypes.Rsa4096)
        {
        }
    }

    public class PrivateEccKeyBase : PrivateKeyBase
    {
        private readonly byte[] _privateKey;

        /// <summary>
        /// Same pattern as the RSA base, but only the four curve types are accepted; any other
        /// type, including an RSA type, throws ArgumentException.
        /// </summary>
        public PrivateEccKeyBase(EccKeyTypes keyType) : base(keyType)
        {
            switch (keyType)
            {
                case EccKeyTypes.SecP224R1:
                    ArrayLength = UvdConstants.CmEccsecp224R1KeyLen;
                    break;
                case EccKeyTypes.SecP256R1:
                    ArrayLength = UvdConstants.CmEccsecp256R1KeyLen;
                    break;
                case EccKeyTypes.SecP384R1:
                    ArrayLength = UvdConstants.CmEccsecp384R1KeyLen;
                    break;
                case EccKeyTypes.SecP521R1:
                    ArrayLength = UvdConstants.CmEccsecp521R1KeyLen;
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid Keytype: {0}. Valid Key types are {1}, {2}, {3}, {4}",
                        keyType, EccKeyTypes.SecP224R1, EccKeyTypes.SecP256R1, EccKeyTypes.SecP384R1, EccKeyTypes.SecP521R1));
            }

            _privateKey = new byte[ArrayLength];
        }

        /// <summary>
        /// Private ECC Key length
        /// </summary>
        public int ArrayLength { get; }

        /// <summary>
        /// Get a new instance of the private key
        /// </summary>
        public byte[] PrivateKey
        {
            get { return _privateKey.ToArray(); }
            // Truncates or partially fills exactly like the RSA setters, so input of any length is
            // accepted without an exception unless it is null.
            set { Array.Copy(value, 0, _privateKey, 0, Math.Min(ArrayLength, value.Length)); }
        }

        /// <summary>
        /// Goes through the lenient setter rather than a strict copy. That matters because
        /// CmPrivateKey passes its whole PrivateKeyMaxLength buffer here, and only the first
        /// ArrayLength bytes are taken.
        /// </summary>
        public override void Set(byte[] b)
        {
            PrivateKey = b;
        }

        public override byte[] Get()
        {
            return PrivateKey;
        }

        public override int GetSize()
        {
            return ArrayLength;
        }
    }

    /// <summary>
    /// ECC Private Key of 224 Bits
    /// </summary>
    public class PrivateKeyEcc224 : PrivateEccKeyBase
    {
        public PrivateKeyEcc224() : base(EccKeyTypes.SecP224R1)
        {
        }
    }

    /// <summary>
    /// ECC Private Key of 256 Bits
    /// </summary>
    public class PrivateKeyEcc256 : PrivateEccKeyBase
    {
        public PrivateKeyEcc256() : base(EccKeyTypes.SecP256R1)
        {
        }
    }

    /// <summary>
    /// ECC Private Key of 384 Bits
    /// </summary>
    public class PrivateKeyEcc384 : PrivateEccKeyBase
    {
        public PrivateKeyEcc384() : base(EccKeyTypes.SecP384R1)
        {
        }
    }

    /// <summary>
    /// ECC Private Key of 521 Bits
    /// </summary>
    public class PrivateKeyEcc521 : PrivateEccKeyBase
    {
        public PrivateKeyEcc521() : base(EccKeyTypes.SecP521R1)
        {
        }
    }

    /// <summary>
    /// CodeMeter Private Key Object
    /// </summary>
    public class CmPrivateKey : ICmGetSet
    {
        /// <summary>
        /// Size of the key area in the serialized form, independent of the actual key type; smaller
        /// keys occupy only its start.
        /// </summary>
        public static readonly int PrivateKeyMaxLength = 1536;

        /// <summary>
        /// Raw key bytes at offset 0 in the layout the typed key's Get produces. Bytes past that
        /// key's size keep whatever was written earlier.
        /// </summary>
        private readonly byte[] _privateKey = new byte[PrivateKeyMaxLength];

        /// <summary>
        /// Get Key Type
        /// </summary>
        /// <returns>Key Type</returns>
        public EccKeyTypes KeyType { get; private set; }

        /// <summary>
        /// Each read builds a fresh object from the buffer, so changes made to the returned key are
        /// not stored back unless it is assigned to this property again.
        /// </summary>
        public PrivateKeyBase PrivateKey
        {
            get { return GetPrivateKeyByType(KeyType); }
            set { SetPrivateKeyByType(value); }
        }

        /// <summary>
        /// Set Object from Byte Array
        /// </summary>
        /// <param name="b">Byte Array Object</param>
        public void Set(byte[] b)
        {
            // The type is read as a signed 16-bit value in host byte order, matching how Get
            // writes it as UInt16 for any value within the enum range.
            KeyType = (EccKeyTypes)BitConverter.ToInt16(b, 0);
            // Requires b to hold at least UInt16Size + PrivateKeyMaxLength bytes, the length
            // GetSize reports; a shorter array makes Array.Copy throw, with KeyType already
            // changed.
            Array.Copy(b, UInt16Size, _privateKey, 0, _privateKey.Length);
        }

        /// <summary>
        /// Get Byte array Representation
        /// </summary>
        /// <returns>Byte arrray</returns>
        public byte[] Get()
        {
            var outPos = 0;
            var b = new byte[GetSize()];
            // The type is written first so that Set can read it back from offset 0 before copying
            // the key area.
            CopyToByteArray((UInt16)KeyType, b, ref outPos);
            CopyToByteArray(_privateKey, b, ref outPos);
            return b;
        }

        /// <summary>
        /// Object Size for Serialization
        /// </summary>
        /// <returns>Byte array size</returns>
        public int GetSize()
        {
            return UInt16Size + PrivateKeyMaxLength;
        }

        /// <summary>
        /// Maps the stored type to its concrete key class and fills it from the start of the shared
        /// buffer. Any value matching none of the seven cases, such as an unrecognised type read by
        /// Set, yields null instead of an exception.
        /// </summary>
        private PrivateKeyBase GetPrivateKeyByType(EccKeyTypes keyType)
        {
            switch (keyType)
            {
                case EccKeyTypes.Rsa2048:
                    var rk1 = new PrivateKeyRsa2048();
                    rk1.Set(_privateKey);
                    return rk1;
                case EccKeyTypes.Rsa3072:
                    var rk2 = new PrivateKeyRsa3072();
                    rk2.Set(_privateKey);
                    return rk2;
                case EccKeyTypes.Rsa4096:
                    var rk3 = new PrivateKeyRsa4096();
                    rk3.Set(_privateKey);
                    return rk3;
                case EccKeyTypes.SecP224R1:
                    var ek1 = new PrivateKeyEcc224();
                    ek1.Set(_privateKey);
                    return ek1;
                case EccKeyTypes.SecP256R1:
                    var ek2 = new PrivateKeyEcc256();
                    ek2.Set(_privateKey);
                    return ek2;
                case EccKeyTypes.SecP384R1:
                    var ek3 = new PrivateKeyEcc384();
                    ek3.Set(_privateKey);
                    return ek3;
                case EccKeyTypes.SecP521R1:
                    var ek4 = new PrivateKeyEcc521();
                    ek4.Set(_privateKey);
                    return ek4;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes the type from the key object and copies at most the buffer length of its Get()
        /// output. Example: assigning an ECC key after an RSA key overwrites only the first
        /// ArrayLength bytes and keeps the rest of the RSA bytes after them. A null argument throws
        /// on pkb.KeyType.
        /// </summary>
        private void SetPrivateKeyByType(PrivateKeyBase pkb)
        {
            KeyType = pkb.KeyType;
            Array.Copy(pkb.Get(), 0, _privateKey, 0, Math.Min(pkb.GetSize(), _privateKey.Length));
        }
    }
}
