using System;
using System.Linq;
using CodeMeter;
using Xunit;
using static GALRALIX.Tests.CodeMeter.SerializerTests;

namespace GALRALIX.Tests.CodeMeter
{
    public class KeyTests
    {
        [Fact]
        public void RsaPublicKeyComesBackFromTheBlob()
        {
            var key = new CmPublicKey
            {
                PublicKey = new PublicKeyRsa3072 { Modulus = Filled(384, 1), Exponent = new byte[] { 1, 0, 1 } }
            };

            var readBack = new CmPublicKey();
            readBack.Set(key.Get());

            var rsa = (PublicKeyRsa3072) readBack.PublicKey;
            Assert.Equal(EccKeyTypes.Rsa3072, readBack.KeyType);
            Assert.Equal(Filled(384, 1), rsa.Modulus);
            // The exponent read back may be longer than the three bytes set, so only those are
            // compared.
            Assert.Equal(new byte[] { 1, 0, 1 }, rsa.Exponent.Take(3));
        }

        [Fact]
        public void EccPrivateKeyComesBackFromTheBlob()
        {
            var key = new CmPrivateKey { PrivateKey = new PrivateKeyEcc521 { PrivateKey = Filled(136, 9) } };

            var readBack = new CmPrivateKey();
            readBack.Set(key.Get());

            // For this key the blob is expected to be 2 bytes longer than PrivateKeyMaxLength, not
            // sized to the key.
            Assert.Equal(2 + CmPrivateKey.PrivateKeyMaxLength, key.Get().Length);
            Assert.Equal(EccKeyTypes.SecP521R1, readBack.KeyType);
            Assert.Equal(Filled(136, 9), ((PrivateKeyEcc521) readBack.PrivateKey).PrivateKey);
        }

        [Fact]
        public void RsaPrivateKeyKeepsExponentAndPrimes()
        {
            var key = new CmPrivateKey
            {
                PrivateKey = new PrivateKeyRsa4096 { Exponent = Filled(512, 1), PrimeP = Filled(512, 2), PrimeQ = Filled(512, 3) }
            };

            var readBack = new CmPrivateKey();
            readBack.Set(key.Get());

            var rsa = (PrivateKeyRsa4096) readBack.PrivateKey;
            Assert.Equal(Filled(512, 1), rsa.Exponent);
            Assert.Equal(Filled(512, 2), rsa.PrimeP);
            Assert.Equal(Filled(512, 3), rsa.PrimeQ);
        }

        [Fact]
        public void WrongKeyTypeIsRefused()
        {
            // Each base class refuses a key type of the other family, RSA against ECC.
            Assert.Throws<ArgumentException>(() => new PublicEccKeyBase(EccKeyTypes.Rsa2048));
            Assert.Throws<ArgumentException>(() => new ModulusExponentBase(EccKeyTypes.SecP256R1));
            Assert.Throws<ArgumentException>(() => new PrivateEccKeyBase(EccKeyTypes.Rsa4096));
            Assert.Throws<ArgumentException>(() => new ExponentPQBase(EccKeyTypes.SecP224R1));
        }
    }
}
