/*
 * Creates a 2048-bit RSA key and puts its public half into a CmPublicKey. It turns that object
 * into a byte blob with Serializer and rebuilds it from the blob. It then prints the key type, the
 * blob size and whether the modulus came back unchanged.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using CodeMeter;
using CodeMeter.Managing;

namespace CodeMeter.Example
{
    /// <summary>
    /// Puts a real RSA public key into a CodeMeter key blob and reads it back.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                // With false, only the public parts are exported: the modulus, which is 256 bytes
                // for a 2048-bit key, and the exponent.
                var parameters = rsa.ExportParameters(false);
                var key = new CmPublicKey
                {
                    PublicKey = new PublicKeyRsa2048 { Modulus = parameters.Modulus, Exponent = parameters.Exponent }
                };

                var blob = Serializer.ToByteArray(key);
                // FromByteArray takes the type to rebuild and returns an object, so the result
                // must be cast back.
                var readBack = (CmPublicKey) Serializer.FromByteArray(typeof(CmPublicKey), blob);
                var modulus = ((PublicKeyRsa2048) readBack.PublicKey).Modulus;

                Console.WriteLine("Key type:          {0}", readBack.KeyType);
                Console.WriteLine("Blob size:         {0} bytes", blob.Length);
                // SequenceEqual compares the two moduli byte by byte and in order.
                Console.WriteLine("Modulus unchanged: {0}", modulus.SequenceEqual(parameters.Modulus));
            }
        }
    }
}
