/*
 * Holds fixed values only: key lengths in bytes, small cipher-type codes and a run of 32-bit
 * identifiers, each named for a property of a UVD entry. The class has no state or methods.
 */
namespace CodeMeter
{
  static class UvdConstants
  {
    /// <summary>
    /// RSA lengths are the bit size divided by 8, for example 2048 / 8 = 256 bytes and 4096 / 8 =
    /// 512 bytes.
    /// </summary>
    internal const int CmRsa1024KeyLen = 128;
    internal const int CmRsa2048KeyLen = 256;
    internal const int CmRsa3072KeyLen = 384;
    internal const int CmRsa4096KeyLen = 512;
    /// <summary>
    /// secp224R1 and secp256R1 share the value 64, so a length alone cannot tell these two curves
    /// apart.
    /// </summary>
    internal const int CmEccsecp224R1KeyLen = 64;
    internal const int CmEccsecp256R1KeyLen = 64;
    internal const int CmEccsecp384R1KeyLen = 96;
    internal const int CmEccsecp521R1KeyLen = 136;
    internal const int CmUvdPublicKeyLen = 1044;
    /// <summary>
    /// In these codes a larger RSA key gets a smaller number: 4096 is 1 and 2048 is 3. No name here
    /// uses the value 4.
    /// </summary>
    internal const int CmUvdSctRsa4096 = 1;
    internal const int CmUvdSctRsa3072 = 2;
    internal const int CmUvdSctRsa2048 = 3;
    internal const int CmUvdSctAes256 = 5;
    internal const int CmUvdSctAes128 = 6;
    /// <summary>
    /// Identifiers rise from 0xFFFF0010 in steps of 0x10, up to 0xFFFF01F0, so no two of them are
    /// equal. For example, CmUvdIsGenerated is 0xFFFF0010 + 0x10.
    /// </summary>
    internal const uint CmUvdIsActive = 0xFFFF0010;
    internal const uint CmUvdIsGenerated = 0xFFFF0020;
    internal const uint CmUvdReadRight = 0xFFFF0030;
    internal const uint CmUvdWriteRights = 0xFFFF0040;
    internal const uint CmUvdUseRights = 0xFFFF0050;
    internal const uint CmUvdNoUpdate = 0xFFFF0060;
    internal const uint CmUvdNoRead = 0xFFFF0070;
    internal const uint CmUvdIntegrity = 0xFFFF0080;
    internal const uint CmUvdReadPw1 = 0xFFFF0090;
    internal const uint CmUvdReadPw2 = 0xFFFF00A0;
    internal const uint CmUvdWritePw1 = 0xFFFF00B0;
    internal const uint CmUvdWritePw2 = 0xFFFF00C0;
    internal const uint CmUvdUsePw1 = 0xFFFF00D0;
    internal const uint CmUvdUsePw2 = 0xFFFF00E0;
    internal const uint CmUvdContentType = 0xFFFF00F0;
    internal const uint CmUvdSubContentType = 0xFFFF0100;
    internal const uint CmUvdDataLen = 0xFFFF0110;
    internal const uint CmUvdData = 0xFFFF0120;
    internal const uint CmUvdIsKey = 0xFFFF0130;
    internal const uint CmUvdIsPassword = 0xFFFF0140;
    internal const uint CmUvdIsBlockcipher = 0xFFFF0150;
    internal const uint CmUvdAlgoType = 0xFFFF0160;
    internal const uint CmUvdIsPkCipher = 0xFFFF0170;
    internal const uint CmUvdBlockLen = 0xFFFF0180;
    internal const uint CmUvdKeyLen = 0xFFFF0190;
    internal const uint CmUvdMessageLen = 0xFFFF01A0;
    internal const uint CmUvdModulusLen = 0xFFFF01B0;
    internal const uint CmUvdExponentLen = 0xFFFF01C0;
    internal const uint CmUvdModulus = 0xFFFF01D0;
    internal const uint CmUvdExponent = 0xFFFF01E0;
    internal const uint CmUvdPassword = 0xFFFF01F0;
  }
}
