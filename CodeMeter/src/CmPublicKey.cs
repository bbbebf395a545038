using System;
using System.Linq;
using static CodeMeter.Managing.Serializer;

namespace CodeMeter
{
    /// <summary>
    /// Base for public keys:  RSA and ECC
    /// </summary>
    public abstract class PublicKeyBase : ICmGetSet
    {
        protected readonly EccKeyTypes _keyType;

        /// <summary>
        /// Set public key value from byte[]
        /// </summary>
        /// <param name="b">Byte array public key</param>
        public abstract void Set(byte[] b);

        /// <summary>
        /// Get Public Key as byte[]
        /// </summary>
        /// <returns>Public key byte array</returns>
        public abstract byte[] Get();

        /// <summary>
        /// Get Object Size (expected size of byte array)
        /// </summary>
        /// <returns>Public Key Size</returns>
        public abstract int GetSize();

        public PublicKeyBase(EccKeyTypes keyType)
        {
            _keyType = keyType;
        }

        public EccKeyTypes KeyType

        {
            get { return _keyType; }
        }
    }

    /// <summary>
    /// Modulus Exponent:  Shared for RSA and ECC public keys.
    /// </summary>
    public class ModulusExponentBase : PublicKeyBase
    {
        private readonly byte[] _exponent;
        private readonly byte[] _modulus;

        /// <summary>
        /// Accepts only the three RSA types; any other type throws ArgumentException. Modulus and
        /// exponent both get ArrayLength bytes.
        /// </summary>
        public ModulusExponentBase(EccKeyTypes keyType) : base(keyType)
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

            _modulus = new byte[ArrayLength];
            _exponent = new byte[ArrayLength];
        }

        public int ArrayLength { get; }

        /// <summary>
        /// Get a new instance of the modulus public key
        /// </summary>
        public byte[] Modulus
        {
            get { return _modulus.ToArray(); }
            // Copies at most ArrayLength bytes into the start of the array. Longer input is cut
            // off and null throws.
            set { Array.Copy(value, 0, _modulus, 0, Math.Min(ArrayLength, value.Length)); }
        }

        /// <summary>
        /// Get a new instance of the exponent public key
        /// </summary>
        public byte[] Exponent
        {
            get { return _exponent.ToArray(); }
            // The exponent buffer is as long as the modulus, so a short exponent fills only its
            // start. A three-byte exponent lands in positions 0 to 2, and the rest stays as it
            // was, which is zero on a new instance.
            set { Array.Copy(value, 0, _exponent, 0, Math.Min(ArrayLength, value.Length)); }
        }

        public override void Set(byte[] b)
        {
            var inPos = 0;
            // Modulus first, then exponent. b needs at least 2 * ArrayLength bytes; extra bytes
            // are ignored.
            Array.Copy(b, inPos, _modulus, 0, ArrayLength);
            inPos += ArrayLength;
            Array.Copy(b, inPos, _exponent, 0, ArrayLength);
        }

        public override byte[] Get()
        {
            var bpub = new byte[GetSize()];
            var outPos = 0;
            CopyToByteArray(Modulus, bpub, ref outPos);
            CopyToByteArray(Exponent, bpub, ref outPos);
            return bpub;
        }

        public override int GetSize()
        {
            // Two equal parts, e.g. 512 bytes for an ArrayLength of 256.
            return (ArrayLength * 2);
        }
    }

    /// <summary>
    /// Public Key of 2048 Bits
    /// </summary>
    public class PublicKeyRsa2048 : ModulusExponentBase
    {
        public PublicKeyRsa2048() : base(EccKeyTypes.Rsa2048)
        {
        }
    }

    /// <summary>
    /// Public Key of 3072 Bits
    /// </summary>
    public class PublicKeyRsa3072 : ModulusExponentBase
    {
        public PublicKeyRsa3072() : base(EccKeyTypes.Rsa3072)
        {
        }
    }

    /// <summary>
    /// Public Key of 4096 Bits
    /// </summary>
    public class PublicKeyRsa4096 : ModulusExponentBase
    {
        public PublicKeyRsa4096() : base(EccKeyTypes.Rsa4096)
        {
        }
    }

    public class PublicEccKeyBase : PublicKeyBase
    {
        private readonly byte[] _publicKey;

        public PublicEccKeyBase(EccKeyTypes keyType) : base(keyType)
        {
            switch (_keyType)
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

            _publicKey = new byte[ArrayLength];
        }

        public int ArrayLength { get; }

        /// <summary>
        /// Get a new instance of the public key
        /// </summary>
        public byte[] PublicKey
        {
            get { return _publicKey.ToArray(); }
            set { Array.Copy(value, 0, _publicKey, 0, Math.Min(ArrayLength, value.Length)); }
        }

        /// <summary>
        /// Takes input of any length: the setter truncates it to ArrayLength or leaves the tail
        /// unchanged.
        /// </summary>
        public override void Set(byte[] b)
        {
            PublicKey = b;
        }

        public override byte[] Get()
        {
            return PublicKey;
        }

        public override int GetSize()
        {
            return ArrayLength;
        }
    }

    /// <summary>
    /// ECC Public Key of 224 Bits
    /// </summary>
    public class PublicKeyEcc224 : PublicEccKeyBase
    {
        public PublicKeyEcc224() : base( EccKeyTypes.SecP224R1)
        {
        }
    }

    /// <summary>
    /// ECC Public Key of 256 Bits
    /// </summary>
    public class PublicKeyEcc256 : PublicEccKeyBase
    {
        public PublicKeyEcc256() : base(EccKeyTypes.SecP256R1)
        {
        }
    }

    /// <summary>
    /// ECC Public Key of 384 Bits
    /// </summary>
    public class PublicKeyEcc384 : PublicEccKeyBase
    {
        public PublicKeyEcc384() : base(EccKeyTypes.SecP384R1)
        {
        }
    }

    /// <summary>
    /// ECC Public Key of 521 Bits
    /// </summary>
    public class PublicKeyEcc521 : PublicEccKeyBase
    {
        public PublicKeyEcc521() : base(EccKeyTypes.SecP521R1)
        {
        }
    }

    /// <summary>
    /// CodeMeter Public Key Object
    /// </summary>
    public class CmPublicKey : ICmGetSet
    {
        /// <summary>
        /// Static fields are initialised before instance fields, so this buffer gets 1024 bytes
        /// even though the length is declared below it.
        /// </summary>
        private readonly byte[] _publicKey = new byte[PublicKeyMaxLength];
        /// <summary>
        /// Not readonly. A new value changes GetSize for every instance, while buffers that already
        /// exist keep their length.
        /// </summary>
        public static int PublicKeyMaxLength = 1024;

        /// <summary>
        /// Get Key Type RSA or ECC
        /// </summary>
        /// <returns>Key Type</returns>
        public EccKeyTypes KeyType { get; private set; }

        public PublicKeyBase PublicKey
        {
            get { return GetPublicKeyByType(KeyType); }
            set { SetPublicKeyByType(value); }
        }

        /// <summary>
        /// Set Object from Byte Array
        /// </summary>
        /// <param name="b">Byte Array Object</param>
        public void Set(byte[] b)
        {
            // The first two bytes hold the key type in machine byte order. Exactly
            // PublicKeyMaxLength bytes follow, so with the default length b needs at least 1026
            // bytes.
            KeyType = (EccKeyTypes)BitConverter.ToInt16(b, 0);
            Array.Copy(b, UInt16Size, _publicKey, 0, _publicKey.Length);
        }

        /// <summary>
        /// Get Byte array Representation
        /// </summary>
        /// <returns>Byte arrray</returns>
        public byte[] Get()
        {
            var outPos = 0;
            var b = new byte[GetSize()];
            // Written as UInt16 and read back as Int16 with the same bits.
            CopyToByteArray((UInt16)KeyType, b, ref outPos);
            CopyToByteArray(_publicKey, b, ref outPos);
            return b;
        }

        /// <summary>
        /// Object Size for Serialization
        /// </summary>
        /// <returns>Byte array size</returns>
        public int GetSize()
        {
            return UInt16Size + PublicKeyMaxLength;
        }

        /// <summary>
        /// Each call builds a new key object from the buffer; edits to it are kept only after
        /// assigning it back through PublicKey. An unknown KeyType gives null. RSA types need 2 *
        /// ArrayLength to fit within the buffer, or Set throws.
        /// </summary>
        private PublicKeyBase GetPublicKeyByType(EccKeyTypes keyType)
        {
            switch (keyType)
            {
                case EccKeyTypes.Rsa2048:
                    var rk1 = new PublicKeyRsa2048();
                    rk1.Set(_publicKey);
                    return rk1;
                case EccKeyTypes.Rsa3072:
                    var rk2 = new PublicKeyRsa3072();
                    rk2.Set(_publicKey);
                    return rk2;
                case EccKeyTypes.Rsa4096:
                    var rk3 = new PublicKeyRsa4096();
                    rk3.Set(_publicKey);
                    return rk3;
                case EccKeyTypes.SecP224R1:
                    var ek1 = new PublicKeyEcc224();
                    ek1.Set(_publicKey);
                    return ek1;
                case EccKeyTypes.SecP256R1:
                    var ek2 = new PublicKeyEcc256();
                    ek2.Set(_publicKey);
                    return ek2;
                case EccKeyTypes.SecP384R1:
                    var ek3 = new PublicKeyEcc384();
                    ek3.Set(_publicKey);
                    return ek3;
                case EccKeyTypes.SecP521R1:
                    var ek4 = new PublicKeyEcc521();
                    ek4.Set(_publicKey);
                    return ek4;
                default:
                    return null;
            }
        }

        private void SetPublicKeyByType(PublicKeyBase pkb)
        {
            KeyType = pkb.KeyType;
            // Copies at most the buffer length. Bytes past the new key's size keep their earlier
            // content. A null argument throws.
            Array.Copy(pkb.Get(), 0, _publicKey, 0, Math.Min(pkb.GetSize(), _publicKey.Length));
        }
    }
}
