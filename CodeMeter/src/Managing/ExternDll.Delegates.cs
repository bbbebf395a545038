/*
 * Declares private delegate types that match native entry points of the partial ExternDll class.
 * Arguments are passed as uint, ushort and byte arrays, and every delegate except
 * dCmSetLastErrorCode returns an int.
 */
using System.Runtime.InteropServices;

namespace CodeMeter.Managing
{
    internal static partial class ExternDll
    {
        /// <summary>
        /// [Out] has the marshaler copy the bytes written by native code back into Dest. destLength
        /// goes with Dest.
        /// </summary>
        private delegate int dCmReadUvd(uint hcmse, uint ctrl, ushort usIndex, uint Login, uint ibPart, uint cbPart,
                                        [Out] byte[] Dest, uint destLength);

        private delegate int dCmRelease(uint hcmsysentry);

        private delegate int dCmReserveFirmItem(uint hcmse, uint firmCode, byte[] cmReserveFi);

        private delegate int dCmRevalidateBox(uint hcmse, uint ctrl);

        private delegate int dCmSetCertifiedTimeUpdate(uint hcmse, byte[] ctcsServer);

        private delegate void dCmSetLastErrorCode(int errorCode);

        /// <summary>
        /// validate is [In][Out], so its contents are passed in and any changes are copied back.
        /// boxInfo is input only.
        /// </summary>
        private delegate int dCmValidateEntry(uint hcmse, uint ctrl, [In] byte[] boxInfo,
                                              [In] [Out] byte[] validate, uint validateLength);

        private delegate int dCmValidateEntry2(uint hcmse, uint ctrl, [In] byte[] boxInfo,
                                               [In] [Out] byte[] validate, uint validateLength,
                                               [Out] byte[] cmSignedListKeyInfo);

        private delegate int dCmValidateSignature(byte[] cmAuth, byte[] signature, uint signatureLength, byte[] pubKey,
                                                  uint pubKeyLength);

        /// <summary>
        /// Unlike dCmValidateSignature, this signature passes no length for pubKey.
        /// </summary>
        private delegate int dCmValidateSignature2(byte[] cmAuth, byte[] signature, uint signatureLength, byte[] pubKey);

        private delegate int dCmWriteUvd(uint hcmse, uint ctrl, ushort usIndex, uint Login, ushort Subtype,
                                         byte[] Data, uint dataLength);
    }
}
