using System;
using System.Runtime.InteropServices;
using System.Security;

using CodeMeter.Internal;
using CodeMeter.InternalApi;
using CodeMeter.Communication;

namespace CodeMeter.Managing
{
    internal static partial class ExternDll
    {

        /*!
          \brief  Execute a remote update for given firm items

          \remarks Managing API:InternalApi

          \note To use the CmExecuteRemoteUpdate function properly, the following steps must be done:
          - determine a list of all firm items to update through CmGetBoxContents2() or the configuration tool;
          - choose the CMFAS_ALL_FIRMITEMS flag and call CmExecuteRemoteUpdate with all firm items to discover the updates present in the RAU file;
          - consolidate the CmFAS entries to select from the list of available updates from the RAU file and call CmExecuteRemoteUpdate with all firm items and memory for all results; and
          - change the state of the license entries for which the remote update was successful

          The purpose of the three steps is to avoid a bad user experience in case the RAU file contains only a subset of updates for the firm items. Upon a user request, only these items should be updated and the others should be retained. To that end, one first probes which updates exist for which firm items. Afterwards, one knows which firm items actually update and know which firm items need updated through different means (derived from backup, network, etc.). In this way, a subsequent execution of the remote update will only change information for these known entries. If one applies the remote update directly after the first check, the other firm items might be overwritten with older license information once the license information is regenerated through CmAct in the actual firm.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for remote update from the CmExecuteRemoteUpdateOption enumeration.
          \param memBuffer [input] Pointer to additional data for the remote update, mainly for the rau buffer and the data to return licenses as well as the signature check is changed to this memory layout: CmFas1, PIO1, CmFas2, PIO2, ...
          \param cmFasSelect [in/out] Pointer to a CodeMeter Firm Access structure where the entries need to be selected, which should be updated from the RAU file (for more information on CmFas, see the CmAct function documentation).
          \param cmFasResult [out] Result memory for the execution of the CmExecuteRemoteUpdate. The guideline for this memory is that the count is one, and the result contains then all firm items in the RAU file.
          \param cmFasResultCount [in/out] The number of entries the cmFasResult array contains maximum, afterwards is set by the call to the number of entries cmFasResults has been set.

          \return
             - Number of updated License Entries in default mode
             - Number of checked License Entries in non update mode

        */


        internal static int NativeCmExecuteRemoteUpdate(HCMSysEntry hcmse, CmExecuteRemoteUpdateOption ctrl,
            byte[] memBuffer, CmFas[] cmFasSelect, CmFas[] cmFasResult, out UInt32 cmFasResultCount)
        {
            // An out parameter must be assigned on every path, so the count is cleared before the
            // early return. When verification fails the caller sees 0 results.
            cmFasResultCount = 0;

            // Without a verified native library the runtime is never called, and the stored last
            // error code is left as it was.
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // Element counts, not byte sizes, are passed for both CmFas arrays. A null array
            // counts as 0.
            int cmFasSelectCount = cmFasSelect == null ? 0 : cmFasSelect.Length;
            int cmFasResultLength = cmFasResult == null ? 0 : cmFasResult.Length;

            int sizeOfCmFas = Serializer.SizeOf(typeof(CmFas));
            byte[] cmFasSelectArray = Utility.ArrayToByteArray(cmFasSelect);
            // The result buffer holds cmFasResultLength native CmFas records back to back: 3
            // entries of 100 bytes each would need 300 bytes. The runtime fills it and sets
            // cmFasResultCount to the number of records written.
            byte[] cmFasResultArray = new byte[cmFasResultLength * sizeOfCmFas];

            // Arguments must follow the order in dCmExecuteRemoteUpdate exactly. A null memBuffer
            // goes with length 0.
            int retvalue = GetDelegate<dCmExecuteRemoteUpdate>("CmExecuteRemoteUpdate")
                (hcmse.handle, (uint)ctrl,
                 memBuffer, (memBuffer == null) ? 0 : (uint)memBuffer.Length,
                 cmFasSelectArray, (uint)cmFasSelectCount,
                 cmFasResultArray, (uint)cmFasResultLength,
                 ref cmFasResultCount);

            // The last error is read right after the native call so that it belongs to this call.
            // The other wrappers here follow the same order.
            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            // Copies the records back into the caller's CmFas objects whatever the native call
            // returned. After a failure they receive the buffer as left, which is zeros where
            // nothing was written.
            Utility.ByteArrayToArray(cmFasResultArray, cmFasResult);

            return retvalue;

        }

        /*!
          \internal

          \brief  Function for activating and deactivating license entries of the CodeMeter License Database.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param handle [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for activation / deactivation from the CmActLicenseControlOption enumeration.
          \param data [input/output] See below.
             - On input: An input buffer that contains the CodeMeter Quantity Key Array to be processed.
             - On output: An (optional) output buffer that contains revocation information (for details, cf. example source code).
          \param returnData [input/output] Returns all requested and matching entries in the license database that can be accessed via
                 user-specific login key (use cmAct.RawBuffer for input).

          \return
             - Number of updated License Entries in default mode.
             - Number of vocated License Entries in revocation mode.
             - Number of matching entries in list mode.
             - -1 in case of an error.
        */
        internal static int NativeCmActLicenseControl(
            HCMSysEntry hcmse, CmActLicenseControlOption ctrl,
            byte[] data, CommMemorySpan returnData)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // data may be null and is then passed with length 0. The runtime may write up to
            // returnData.Length bytes into returnData.Memory.
            int retvalue = GetDelegate<dCmActLicenseControl>("CmActLicenseControl")
                (hcmse.handle, (uint)ctrl, data,
                 (data == null) ? 0 : (uint)data.Length,
                 returnData.Memory, (uint)returnData.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Creates a Context and takes an update-Item out of the CodeMeter License Database. This function is prepared for the first transmission of licenses.

          \remarks Managing API:InternalApi

          \note The function takes the first or the matching update-Item out of the CodeMeter License Database.

          The function is using the CmgetInfo from CodeMeter if either the ProductCode or the FirmCode from the CmLtRequestData-Structure is 0 and the LT flag from CmLtFlags is set.
          To create a Context with this function the following structure has to match at least: Product Code XOR Firm Code.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param handle [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for create context from the CmLtFlags enumeration.
          \param requestData [input] A matching structure of CmLtRequest.
          \param context [output] A CmLtContext structure that contains various information, e.g. update transmitting errors.
          \param contextForPull [input] Optional: A CmLtContext structure received from other CodeMeter machine, connected to the update machine, for pull transfer.

          \return
             - nonzero value for success
             - 0 for errors
        */
        internal static int NativeCmLtCreateContext(HCMSysEntry hcmse, CmLtFlags ctrl, CmLtRequest requestData,
            byte[] contextForPull, CommMemorySpan Context)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // The request is input only, so its bytes are not copied back.
            byte[] cmLtRequest = requestData.Get();

            // contextForPull is optional; a null array goes with length 0.
            int retvalue = GetDelegate<dCmLtCreateContext>("CmLtCreateContext")
                (hcmse.handle, (uint)ctrl, cmLtRequest, contextForPull,
                 (contextForPull == null) ? 0 : (uint)contextForPull.Length,
                 Context.Memory, (uint)Context.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Function for creating an update container

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.
          \pre CmLtCreateContext has to be called successfully before.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for create update from the CmLtFlags enumeration.
          \param transfer [input/output] An encrypted structure containing information about a transfer.
             \arg On output: CmLtTransferData.ReturnData.ErrorFlags indicates if TLT or ELT problems like unknown CodeMeter machines exist.
          \param request [input] Optional:
             \arg Null pointer: Native encrypted request.
             \arg Pointer to Native encrypted container: Uses encrypted request to create a partitioned container. This also overrides or sets the target handling (overwrite or amend).
          \param container [output] Container of the transfer. This routine is the only one using the partitioned properties of CodeMeter.

          \return
             - Size of the update buffer
             - 0 in case of problems like no updates
        */
        internal static int NativeCmLtDoTransfer(HCMSysEntry hcmse, CmLtFlags ctrl, CmLtTransfer transfer,
            byte[] request, CommMemorySpan update)
        {
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // Serialized once and sent; the same array is read back after the call.
            byte[] transferdata = transfer.Get();

            // request is optional and may be null (length 0). update bounds what the runtime may
            // write.
            int retvalue = GetDelegate<dCmLtDoTransfer>("CmLtDoTransfer")
                (hcmse.handle, (uint)ctrl, transferdata, request,
                 (request == null) ? 0 : (uint)request.Length, update.Memory,
                 (uint)update.Length);

            // The transfer structure is in/out. The runtime may set error flags in the buffer, so
            // the bytes are copied back into transfer before the error code is stored.
            transfer.Set(transferdata);
            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Install an update into the CodeMeter License Database. This function prepares for the first round of transmission of the licenses.

          \remarks Managing API:InternalApi

          \note This function writes synchronous something into the database and resets all licenses access handles.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.
          \pre CmLtCreateContext has to be called successfully before.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for import update from the CmLtFlags enumeration.
          \param update [input] The Update is a native container in memory, it contains all update-itemized license entries.  The size calculation is the following:
             \arg GetMemBufferLength:  CmltContext.DataSize + CmltContext.DataPosWrite

          \return
             - Size of the imported update
             - 0 for errors
        */
        internal static int NativeCmLtImportUpdate(HCMSysEntry hcmse, CmLtFlags ctrl, byte[] update)
        {
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // update must not be null, because its length is read before the call.
            int retvalue = GetDelegate<dCmLtImportUpdate>("CmLtImportUpdate")
                (hcmse.handle, (uint)ctrl, update, (uint)update.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Creates a receipt container for signing purposes.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for create receipt from the CmLtFlags enumeration.
          \param requestData [input] A matching structure of CmLtRequest.
          \param receipt [input/output] A container for the transmission of data needed for signing processes.
          The size calculation is the following:
             \arg GetMemBufferPointer + GetMemBufferLength is a continuous memory block. With this calculation the size of the continuous memory block can be determined
             \arg CmltReceipt.ChallengeSize, which is the challenge size within the native container.
             \arg CmltReceipt.KeyInfoSize, which is the key size within the native container.

          \return
             - Size of the transmitted receipt
             - /p 0 for errors
        */

        internal static int NativeCmLtCreateReceipt(HCMSysEntry hcmse, CmLtFlags ctrl, CmLtRequest requestData, CommMemorySpan receipt)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // Input only; the request bytes are not copied back.
            byte[] cmLtRequest = requestData.Get();

            // The runtime may write up to receipt.Length bytes into receipt.Memory.
            int retvalue = GetDelegate<dCmLtCreateReceipt>("CmLtCreateReceipt")
                (hcmse.handle, (uint)ctrl, cmLtRequest, receipt.Memory, (uint)receipt.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Confirms a preceding transfer of licenses and commits the transfer internally.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for confirming license transfer from the CmLtFlags enumeration.
          \param receipt [input] A structure of CmLtReceipt containing confirmation data. The challenge should be the identical to the one in the request of the last call of CmLtCreateReceipt.

          \return
             - nonzero value for success
             - 0 for errors
        */

        internal static int NativeCmLtConfirmTransfer(HCMSysEntry hcmse, CmLtFlags ctrl, byte[] receipt)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // receipt must not be null, because its length is read before the call.
            int retvalue = GetDelegate<dCmLtConfirmTransfer>("CmLtConfirmTransfer")
                (hcmse.handle, (uint)ctrl, receipt, (uint)receipt.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;

        }

        /*!
          \internal

          \brief  Release a context obtained from a previous request.

          \def CmLtCleanup
            Release a context obtained from a previous request

          Remarks
             - Managing API: BaseApi

          \note Stops the transfer of the real-time update-itemized transfer (RTT) multi transfers and the applied contexts are reset.

          An agent can not actively stop the transfer of an update-itemized-license to a borrowed license container on a target CodeMeter License Database.
          Instead it keeps track of the update-itemized transfer (UT) using a reference counter that has to be reset by CmLtCleanup-function.

          After the reset of the counter the agent is able to transfer licenses to another container of the actual CodeMeter License Database or to another
          CodeMeter License Database on another machine like a container.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param handle [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for resetting all license access counters from the CmLtCleanupOption enumeration.

          \return
             - nonzero value for success
             - 0 for errors
        */
        internal static int NativeCmLtCleanup(HCMSysEntry hcmse, CmLtCleanupOption ctrl)
        {
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // Only the handle and option are passed; no buffer is involved.
            int retvalue = GetDelegate<dCmLtCleanup>("CmLtCleanup")
                (hcmse.handle, (uint)ctrl);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;

        }

        /*!
          \internal

          \brief  Function for creating a live update-itemized transfer.

          \remarks Managing API:InternalApi

          \note Function creates a update-itemized transfer from a source CodeMeter License Database to another CodeMeter License Database at runtime (real-time update).

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.
          \pre CmLtImportUpdate has to be called successfully before.

          \param handle [input] Handle to the CodeMeter Runtime System.
          \param ctrl [input] Option for create a live update transfer from the CmLtFlags enumeration.
          \param ltTransfer [input/output] A CmLtTransfer structure containing information about the transfer.
             - Output: licenses may got updated.

          \return
             - nonzero value for success.
             - 0 for errors.
        */
        internal static int NativeCmLtLiveTransfer(HCMSysEntry hcmseFrom, HCMSysEntry hcmseTo, CmLtFlags ctrl, CmLtTransfer ltTransfer)
        {
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // The order of the two handles matters: the first is the source database and the
            // second the target.
            byte[] ltTransferData = ltTransfer.Get();

            int retvalue = GetDelegate<dCmLtLiveTransfer>("CmLtLiveTransfer")
                (hcmseFrom.handle, hcmseTo.handle,(uint)ctrl, ltTransferData);

            // Copies back the transfer data the runtime may have updated.
            ltTransfer.Set(ltTransferData);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Borrow a quantity from a license for a given time.

          \remarks Managing API:InternalApi

          \note This function needs a very direct configured license.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option from the CmBorrowOption enumeration.
          \param borrowTime [input]ion "CmBorrowOption.BorrowExtend": \p borrowTime - Time in hours to prolong the borrowing. Up to a time of 0xffffff (16777215) just lower 24 bits are used. The highest bits are reserved for future usage. Use 0 to choose unlimited time.
          \param server [input] Option "CmBorrowOption.BorrowExtend" is passed:  server string like "IP:Port" (e.g. "192.168.0.1:22350").


          \return
             - 0               error
             - 1               success
        */
        internal static int NativeCmBorrow(HCMSysEntry hcmse, uint ctrl, uint borrowTime, string server)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // The borrow time travels in the low 24 bits of the control word. borrowTime is masked
            // to 0xffffff so its high bits cannot mix with the option flags; 0x01000018 becomes
            // 0x18, which is 24 hours. Any bits that ctrl itself sets in that low range are ORed
            // into the time, so the option value must keep them clear. The server goes as
            // zero-terminated UTF-8, and a null server becomes an empty string: a single zero
            // byte, not a null pointer.
            int retvalue = GetDelegate<dCmBorrow>("CmBorrow")
                (hcmse.handle, ctrl | (borrowTime & 0xffffff),
                 ConversionTool.GetZeroTerminatedBytesFromEncodedString(server, null, System.Text.Encoding.UTF8));

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Calculate a symmetrical cryptographic cipher key inside a CodeMeter License Database.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for encrypting or decrypting from the CmCryptOption enumeration.
          \param cmCryptSim [input] CmCryptSim structure with the parameters for the cipher.
          \param dest [input/output] : On input a buffer needed to store the output of cipher is used - Size of \p dest must be greater or equal 1024. On output hold on cipher text if option is Cmcrypt.Encrypt and plain text option is Cmcrypt.Decrypt.
          \param startIndex [input/output] position where cipher text/plain text should be stored in.
          \param destLength [input] size of \p dest parameter.

          \return
             - number of bytes of resulting data buffer
             - 0 in case of an error
        */

        internal static int NativeCmCryptSim(HCMSysEntry hcmse, CmCryptOption ctrl, CmCryptSim cmCryptSim, byte[] dest, int startIndex, uint destLength)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            byte[] cmCryptSimData = cmCryptSim.Get();

            // ref dest[startIndex] hands the runtime the address of that element, so output starts
            // at startIndex. An index outside dest throws IndexOutOfRangeException before the
            // call, and so does index 0 on an empty array. destLength is passed as given and must
            // not exceed dest.Length - startIndex.
            int retvalue = GetDelegate<dCmCryptSim>("CmCryptSim")
                (hcmse.handle, (uint)ctrl, cmCryptSimData, ref dest[startIndex], destLength);

            // The parameter buffer is in/out, so it is copied back to pick up whatever the runtime
            // changed in it.
            cmCryptSim.Set(cmCryptSimData);


            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Calculate a symmetrical cryptographic cipher key inside a CodeMeter License Database.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for encrypting or decrypting from the CmCryptOption enumeration.
          \param cmCryptSim [input] CmCryptSim2 structure with the parameters for the cipher.
          \param dest [input/output] : On input a buffer needed to store the output of cipher is used - Size of \p dest must be greater or equal cmCryptSim.DataLength. On output hold on cipher text if option is Cmcrypt.Encrypt and plain text option is Cmcrypt.Decrypt.
          \param startIndex [input/output] position where cipher text/plain text should be stored in.
          \param destLength [input] size of \p dest parameter possible to write in (only needed when data is loaded over the network), should be greater or equal byCmCryptSim.DataLength.

          \return
             - number of bytes of resulting data buffer
             - 0 in case of an error
        */

        internal static int NativeCmCryptSim2(HCMSysEntry hcmse, CmCryptOption ctrl, CmCryptSim2 cmCryptSim, byte[] dest, int startIndex, uint destLength)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            byte[] cmCryptSimData = cmCryptSim.Get();

            // Same addressing rule as NativeCmCryptSim: output starts at dest[startIndex], and
            // destLength must stay within dest.Length - startIndex.
            int retvalue = GetDelegate<dCmCryptSim2>("CmCryptSim2")
                (hcmse.handle, (uint)ctrl, cmCryptSimData, ref dest[startIndex], destLength);

            // Copies the possibly updated CmCryptSim2 parameters back into the caller's object.
            cmCryptSim.Set(cmCryptSimData);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Reserves the specified firm item in the CodeMeter License Database and returns reservation information.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param firmCode [input] FirmCode of the firm item to reserve.
          \param cmReserveFi [output] CmReserveFi which will contain the reservation info.

          \return
             - false in case of an error
             - true if the firm item has been reserved
        */

        internal static bool NativeCmReserveFirmItem(HCMSysEntry hcmse, UInt32 firmCode, CmReserveFi cmReserveFi)
        {
            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // Reservation info is output only. A zeroed buffer of the structure's size is passed,
            // and whatever the runtime wrote is copied into cmReserveFi, even on failure.
            byte[] resFiInfo = new byte[cmReserveFi.GetSize()];

            int retvalue = GetDelegate<dCmReserveFirmItem>("CmReserveFirmItem")
                (hcmse.handle, firmCode, resFiInfo);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            cmReserveFi.Set(resFiInfo);

            return (retvalue !=0);
        }

        /*!
          \internal

          \brief  Form a new PIO from an existing PIO on a stored Box and create a new PIO file from the treated PIO.

          \remarks Managing API:InternalApi

          \note  This function allows to change the PIO on a flexible memory based Box without re-personalization. It is treating an existing PIO with given table and creates a new one (treated). Only low frequency functions will be changed:

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for creating a PIO from the CmCreateProductItemOptionOption enumeration.
          \param pio [input] pio data which is basis for creating a PIO file.

          \return
             - false if an error occurs
             - true if PIO has been successfully created
        */

        internal static bool NativeCmCreateProductItemOption(HCMSysEntry hcmse, CmCreateProductItemOptionOption ctrl, byte[] pio)
        {
            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // pio must not be null; its full length is passed.
            int retvalue = GetDelegate<dCmCreateProductItemOption>("CmCreateProductItemOption")
                (hcmse.handle, (uint)ctrl, pio, (uint)pio.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue!=0);
        }

        /*!
          \internal

          \brief  Creats a virtual sequence.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Variant from CmCreateSequenceVariant, bits 16-24 contain numbers of required verifies.
          \param cmCreateItem [input] CmCreateItem structure.
          \param ctrlData [input] Control data.

          \return
             - 0 if no virtual sequence has been created
             - 1 if a virtual sequence has been created
        */
        internal static int NativeCmCreateSequence(HCMSysEntry hcmse, GlobalProgrammingOption ctrl, CmCreateItem cmCreateItem, byte[] ctrlData)
        {
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            byte[] seqLicenseInfo = cmCreateItem.Get();

            // As in NativeCmProgram, the UInt16 cast keeps only the low 16 bits of ctrl;
            // 0x00030001 arrives as 0x0001. ctrlData must not be null.
            int retvalue = GetDelegate<dCmCreateSequence>("CmCreateSequence")
                (hcmse.handle, (uint)(UInt16)(ctrl), seqLicenseInfo, ctrlData, (uint)ctrlData.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            // The item buffer is in/out and is copied back after the call, whether it succeeded or
            // not.
            cmCreateItem.Set(seqLicenseInfo);

            return retvalue;

        }

        /*!
          \internal

          \brief  Programming either regular or credit license entries.

          \remarks Managing API:InternalApi

          \note If calling CmProgram, the following controls for the \p ctrl parameter are allowed:
             - CmControl.CmCtrlDefaults
             - CmControl.CmCtrlForce
             - CmControlArgument.CmCtrlArg1
             - CmControlArgument.CmCtrlArg2
             - CmControlArgument.CmCtrlArg3
             - CmCreateItem.CmCreateRegularLicense
             - CmCreateItem.CmCreateCreditLicense
             - CmCreateItem.CmCreateDistributedCmacLicense
             - CmCreateVariant.CmCreateMergeExisting
             - CmCreateMergeExisting.CmMergeVolume
             - CmCreateMergeVariant.CmMergeVolumeExceeding
             - CmCreateMergeVariant.CmMergeOverwrite
             - CmCreateVariant.CmCreateCheckOnly
             - CmCreateVariant.CmCreateNonRelocatable
             - CmCreateVariant.CmCreateVerifyOnly
             - CmCreateVariant.CmCreateForUpdate
             - CmCreateVariant.CmCreateVirtualData
             - CmCreateVariant.CmCreateSilent
             - CmCreateVariant.CmCreateForReMap
             - CmCreateVariant.CmCreateForReMapAll
             - MapControl.CmMapControlSetRemapFlag

          For details, see the section about \ref cmlic_issuing.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [intput] Variant from CmCreateRegularVariant.
          \param ctrlData [input] Command-dependent data that is passed to the CmProgram function.
          \param verify [in/out] Receiving buffer for one or several Codemeter License Verify Container (CM-UP3) that confirms the CmProgram entry waiting to be installed. Caution: The verify buffer is being increased by multiple verify containers depening on the product code.

          \return
             - 0 if an error occurs
             - 1 on success
        */
        internal static bool NativeCmProgram(HCMSysEntry hcmse, GlobalProgrammingOption ctrl, byte[] ctrlData, ref byte[] verify)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // Only the low 16 bits of ctrl reach the runtime, because the cast to UInt16 drops the
            // rest; 0x00030001 arrives as 0x0001. ctrlData and verify must not be null, since
            // their lengths are read here.
            int retvalue = GetDelegate<dCmProgram>("CmProgram")
                (hcmse.handle, (uint)(UInt16)(ctrl), ctrlData, (uint)ctrlData.Length,
                 verify, (uint)verify.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            // A nonzero return is not enough on its own. The last error code just stored must also
            // be NoError, so a nonzero count reported together with an error counts as failure.
            bool success = (retvalue != 0 &&
                            InternalApiClass.GetLastErrorCode2() == ErrorCodes2.NoError);

            // On success the return value is treated as the number of bytes written to verify. The
            // buffer is shrunk to that length so callers see only the written containers: 4096
            // bytes with a return of 300 leaves 300. It is never grown, and on failure verify
            // keeps its full size and contents.
            if (success && retvalue < verify.Length)
            {
                Array.Resize(ref verify, retvalue);
            }

            return success;
        }


        /*!
          \internal

          \brief  verification of challenge response authentication about the identity of a CodeMeter runtime system including after license updates.

          \remarks Managing API: InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] The handle received after CmAccess.
          \param ctrl [input] Validation can be enabled with the following:
             - CmValidateEntryS.CmvBoxApp = 1
             - CmValidateEntryS.CmvUpdated = 2
             - CmValidateEntryS.CmvRenewed = 4
             - CmValidateEntryS.CmvReserved = 8
          \param cmBoxInfo [input/output] Optional CmBoxInfo structure with information about the first CodeMeter runtime system box for validations. Caution: cbSize and dwFirmCode must be initialized to zero upon calling. CmBoxType can be specified to restrict the search to a license type.
          \param validate [input] Optional challenge-response data. Use a different challenge every time for more security against replay attacks. Each time the CmBoxInfo buffer is modified by CmGetInfo, CmLtImportUpdate or CmControl, one must set CmvUpdated in the control word that forces a renewed validation entry. If CmvUpdated is not set, the previous validation is valid. When setting CmvBoxApp the validation is done inside the box and validate should be NULL.

          \return
             - true if entry exists
             - false in case of an error
        */

        internal static bool NativeCmValidateEntry(HCMSysEntry hcmse, CmValidateEntryOption ctrl, CmBoxInfo cmBoxInfo, byte[] validate)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // validate may be null and then goes with length 0, which fits the CmvBoxApp case
            // where the check runs inside the box.
            int retvalue = GetDelegate<dCmValidateEntry>("CmValidateEntry")
                (hcmse.handle, (uint)ctrl, cmBoxInfo.Get(), validate, (validate == null) ? 0 : (uint)validate.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue !=0);
        }

        /*!
          \internal

          \brief  verification of challenge response authentication about the identity of a CodeMeter runtime system including after license updates.

          \remarks Managing API: InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] The handle received after CmAccess.
          \param ctrl [input] Validation can be enabled with the following:
             - CmValidateEntryS.CmvBoxApp = 1
             - CmValidateEntryS.CmvUpdated = 2
             - CmValidateEntryS.CmvRenewed = 4
             - CmValidateEntryS.CmvReserved = 8
          \param cmBoxInfo [input/output] Optional CmBoxInfo structure with information about the first CodeMeter runtime system box for validations. Caution: cbSize and dwFirmCode must be initialized to zero upon calling. CmBoxType can be specified to restrict the search to a license type.
          \param validate [input] Optional challenge-response data. Use a different challenge every time for more security against replay attacks. Each time the CmBoxInfo buffer is modified by CmGetInfo, CmLtImportUpdate or CmControl, one must set CmvUpdated in the control word that forces a renewed validation entry. If CmvUpdated is not set, the previous validation is valid. When setting CmvBoxApp the validation is done inside the box and validate should be NULL.
          \param cmSignedListKeyInfo [in/out] Optional Account information. If the CmSignedListKeyInfo structure is of nonzero size the signed list key up this far to the next signed list key is going to be returned, this is the AccController and AccServer.

          \return
             - true if entry exists
             - false in case of an error
        */

        internal static bool NativeCmValidateEntry2(HCMSysEntry hcmse, CmValidateEntryOption ctrl,
            CmBoxInfo cmBoxInfo, byte[] validate, CmSignedListKeyInfo cmSignedListKeyInfo)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // On input only the size of cmSignedListKeyInfo matters. A zeroed buffer of that size
            // is sent, and the runtime's output is copied back afterwards.
            byte[] cmSLKI = new byte[cmSignedListKeyInfo.GetSize()];

            // validate may be null and goes with length 0. cmSLKI receives the account
            // information.
            int retvalue = GetDelegate<dCmValidateEntry2>("CmValidateEntry2")
                (hcmse.handle, (uint)ctrl, cmBoxInfo.Get(), validate, (validate == null) ? 0 : (uint)validate.Length, cmSLKI);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            // Copied back after the last error is stored, whether or not the call succeeded.
            cmSignedListKeyInfo.Set(cmSLKI);

            return (retvalue != 0);
        }

        /*!
          \internal

          \brief  Enables the writing of application keys in the security container.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \note  When using the data fields nRetry and dwSeconds in the CmEnablingWriteApplicationKeyData structure, note that these fields can also be changed by the logging mechanism. For more details see also CmLogging.h. Furthermore, when this function is called with the control CmEnablingWriteApplicationKeyOption.CmdEwakDisable, the bit IOKEY_FORBID_CrT which is used to forbid creating license transfers (CmLtCreateReceipt) is reset/cleared and licenses can be transferred in the following way: setting the field CmltrFlags from the CmLtRequestData structure to CmLtFlags.LtOld followed by the call of CmLtCreateReceipt.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for enabling application key from the CmEnablingWriteApplicationKeyOption enumeration.
          \param ctrlData [input] Command-dependent data that is passed to the CmEnablingWriteApplicationKey function.

          \return
             - 0 in case of an error
             - 1 on success
        */

        internal static int NativeCmEnablingWriteApplicationKey(HCMSysEntry hcmse,
            CmEnablingWriteApplicationKeyOption ctrl, byte[] ctrlData)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // ctrlData must not be null; its full length is passed.
            int retvalue = GetDelegate<dCmEnablingWriteApplicationKey>("CmEnablingWriteApplicationKey")
                (hcmse.handle, (uint)ctrl, ctrlData, (uint)ctrlData.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Gets the current application context of a box.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \note It IS necessary to call CmEnablingGetApplicationContext() and CmEnablingGetChallenge() consecutively without interrupt. The application context contains the currently valid challenge. If this challenge is overriden following the above procedure challenge responses are not possible anymore generating a request ticket for the complete CodeMeter login session. In that case the CmEnablingWriteApplicationKey() won't be accepted by the CodeMeter Runtime also.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param cmAppContext [out] Pointer to an output buffer that will hold a CmEnablingAppContext structure.

          \return
             - true if the state of the box is valid for writing the application key and the application context successfully has been returned
             - false if the state of the box is invalid for this request and/or the application context does not reflect a valid content
        */

        internal static bool NativeCmEnablingGetApplicationContext(HCMSysEntry hcmse, CmEnablingAppContext cmAppContext)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // Output only: a zeroed buffer of the structure's size is sent instead of the object's
            // current contents.
            byte[] cmAppContextData = new byte[cmAppContext.GetSize()];

            int retvalue = GetDelegate<dCmEnablingGetApplicationContext>("CmEnablingGetApplicationContext")
                (hcmse.handle, cmAppContextData);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            cmAppContext.Set(cmAppContextData);

            // Success requires the runtime to report exactly the structure size. Any other count,
            // including a short write, is treated as failure. The buffer is copied into
            // cmAppContext either way.
            return (retvalue == cmAppContext.GetSize());
        }

        /*!
          \internal

          \brief  Gets a challenge for writing the application key.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \note It IS necessary to call CmEnablingGetApplicationContext() and CmEnablingGetChallenge() consecutively without interrupt. The application context contains the currently valid challenge. If this challenge is overriden following the above procedure challenge responses are not possible anymore generating a request ticket for the complete CodeMeter login session. In that case the CmEnablingWriteApplicationKey() won't be accepted by the CodeMeter Runtime also.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param cmAppContext [input] Pointer to an input buffer holding a structure of CmEnablingAppContext which has to been successfully returned from CmEnablingGetApplicationContext.
          \param challenge [out] Pointer to an output buffer that will hold a challenge. See CmEnablingWriteApplicationKeyData which holds this challenge within the field cmChallenge. Size should be 32 bytes.

          \return
             - 0 in case of an error
             - 1 on success
        */

        internal static int NativeCmEnablingGetChallenge(HCMSysEntry hcmse, CmEnablingAppContext cmAppContext, byte[] challenge)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // The caller allocates challenge, and its length tells the runtime how much it may
            // write; 32 bytes per the function's contract.
            int retvalue = GetDelegate<dCmEnablingGetChallenge>("CmEnablingGetChallenge")
                (hcmse.handle, cmAppContext.Get(), challenge, (uint)challenge.Length);


            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Sends a response to a challenge request for writing the application key.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.



          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param cmAppContext [input] Pointer to an input buffer holding a structure of CmEnablingAppContext which must be successfully returned from CmEnablingGetApplicationContext.
          \param response [input] Pointer to a challenge response. The challenge must be aquired before using CmEnablingGetChallenge.

          \return
             - false if the state of the box, the application context and/or the response is invalid
             - true on success
        */

        internal static bool NativeCmEnablingSendResponse(HCMSysEntry hcmse, CmEnablingAppContext cmAppContext, byte[] response)
        {
            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // response must not be null; its length is read before the call.
            int retvalue = GetDelegate<dCmEnablingSendResponse>("CmEnablingSendResponse")
                (hcmse.handle, cmAppContext.Get(), response, (uint)response.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue!=0);
        }

        /*!
          \internal

          \brief  Moves or copies profiling data to or from a CodeMeter License Database / CmForfait to a process.

          \remarks Managing API:InternalApi

          \note The function CmActLicenseControl() is being used to add up software protection features to the existing license using the return value of the is functions. To do so, information remain readable quantity keys and pay-per-use profiling entries left readable for later usage. In the case of reading e.g. CmAttribute.Demo, one needs to call CmActLicenseControl() a second time to indicate the usage of the license, otherwise it remains usable until license expiration.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for controlling the function from the CmReadProfilingEntry enumeration.
          \param entryName [input] (optional) Each entry is identified by an ASCII string where all uppercase/lowercase characters are converted internally to lowercase. If \p entryName is \c NULL then all readable entries for the current login are returned in the value buffer. The returning value can then be used as an access-buffer.
             - Predefined identifiers for compatibility reasons (CmGetInfo / CmControl)
                   - \c USER1-following – user value
                   - \c CustomerID1-following – registered value
             - Predefined identifiers for PIO license providers
                   - \c ProfilingEntries\\\\SharedFirmPDU – pay-per-use value 1
                   - \c ProfilingEntries\\\\SharedFirmPDU\\\\n – pay-per-use value with 'n' between 2 and 8
                   - \c ProfilingEntries\\\\CountingRules\\\\Customer - customer defined counting rule profiling entry
                   - \c ProfilingEntries\\\\SharedFirmDemo - demo time in seconds
                   - Other entries are provided and maintained by the following PIO license providers:
                   - Quantity key: Lower limit value starts at \c ProfilingEntries\\\\SharedFirmQK\\\\00000000.
                   - Demo mode: Status is available at \c ProfilingEntries\\\\SharedFirmDemoStatus
                   - Expiration time: Expiry date available at \c ProfilingEntries\\\\SharedFirmExpirationTime. FirmCode is available at  \c ProfilingEntries\\\\SharedFirmFirmCode.

          \param value Receiver for the read and written buffer.

          \return
             - 1 in case of success
             - 0 in case of error
        */
        internal static int NativeCmReadProfilingEntry(HCMSysEntry hcmse, uint ctrl, string entryName, CommMemorySpan value)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // The entry name is sent as zero-terminated UTF-8. The runtime may write up to
            // value.Length bytes into value.Memory.
            int retvalue = GetDelegate<dCmReadProfilingEntry>("CmReadProfilingEntry")
                (hcmse.handle, ctrl,ConversionTool.GetZeroTerminatedBytesFromEncodedString(entryName, null, System.Text.Encoding.UTF8),
                 value.Memory, (uint)value.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Checks the availability of TELDEVEL-BOX or TELDEVEL-KEY.

          \remarks Managing API:InternalApi

          \note Internally, this function checks the availability of a CodeMeter License Access Key. Since CodeMeter uses remote access, even when connected by network, CmCheckBox() checks the availability of remote licenses, too.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.

          \return
             - false in case of an error
             - true if a CodeMeter License Access Key is available
        */
        internal static bool NativeCmCheckBox(HCMSysEntry hcmse)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // Only the handle is passed. A nonzero return becomes true.
            int retvalue = GetDelegate<dCmCheckBox>("CmCheckBox")
                (hcmse.handle);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue !=0);
        }

        /*!
          \internal

          \brief  Calculate the PIO core key. This key is used internally by CodeMeter runtime to authenticate the provider and enable access to various secure data.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input].
          \param cmPioCK [input] CmPioCk pointer.
          \param pioCK [input] Buffer where to store the PIO core key.

          \return
             - 0 in case of an error
             - size of written data
        */

        internal static bool NativeCmCalculatePioCoreKey(HCMSysEntry hcmse, CmPioCk cmPioCK, out byte[] pioCK)
        {
            // Allocated before the verification check so the out parameter is always assigned. On
            // that early return the caller gets 16 zero bytes. The runtime may write up to 16
            // bytes here.
            pioCK = new byte[16];

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // The runtime writes the key into pioCK, whose length of 16 bounds the write.
            int retvalue = GetDelegate<dCmCalculatePioCoreKey>("CmCalculatePioCoreKey")
                (hcmse.handle, cmPioCK.Get(), pioCK, (uint)pioCK.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue!=0);
        }

        /*!
          \internal

          \brief  Get the PIO entries data of the active import ticket.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param secureData [input] CmSecureData.
          \param entryData [output] CmEntryData.

          \return
             - 0 in case of an error
             - number of bytes of the returned data structure
        */
        internal static int NativeCmGetSecureData(HCMSysEntry hcmse, CmSecureData secureData, CmEntryData entryData)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // Output only, like the reservation buffer: zeroed, sized from entryData, and copied
            // into entryData whatever the return value.
            byte[] cmEntryData = new byte[entryData.GetSize()];

            int retvalue = GetDelegate<dCmGetSecureData>("CmGetSecureData")
                (hcmse.handle, secureData.Get(), cmEntryData);

            entryData.Set(cmEntryData);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Calculate the PIO data key. This key can be used to decrypt the actual PIO license provider data.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param piodkDest [input] Buffer where to store the PIO data key.
          \param pioCk [input] PIO core key. Can be retrieved by a successful call to CmCalculatePioCoreKey().
          \param pioEk [input] PIO encryption key. Can be retrieved by CmGetSecureData().

          \return
             - 0 in case of an error
             - No error 128bit encryption key
        */
        internal static bool NativeCmGetPioDataKey(byte[] piodkDest, byte[] pioCk, byte[] pioEk)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // No runtime handle is involved. Each of the three buffers goes with its own length,
            // and none may be null.
            int retvalue = GetDelegate<dCmGetPioDataKey>("CmGetPioDataKey")
                (piodkDest, (uint)piodkDest.Length, pioCk, (uint)pioCk.Length, pioEk, (uint)pioEk.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());
            return (retvalue!=0);
        }

        /*!
          \internal

          \brief  Decrypt PIO license provider data with PIO decryption key.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param dest [input/output] On input: Encrypted block; On output: The decrypted block can be copied back on the CmEntryData.Data.
          \param piodkDest [input] PIO data encryption key. Can be retrieved by a successful call to CmGetPioDataKey().

          \return
             - 0 in case of an error
             - length of written data
        */
        internal static bool NativeCmDecryptPioData(byte[] dest, byte[] piodkDest)
        {
            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // dest is processed in place: the same array carries the encrypted block in and the
            // decrypted block out. Neither array may be null.
            int retvalue = GetDelegate<dCmDecryptPioData>("CmDecryptPioData")
                (dest,(uint)dest.Length, piodkDest, (uint)piodkDest.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());
            return (retvalue!=0);
        }

        /*!
          \internal

          \brief  Perform a CodeMeter control operation on a box using the UsbIoControl interface.

          \remarks Managing API:InternalApi

          \note The routine can be used to redirect the requests to CodeMeter Hardware Tokens (License Containers) or CmStick locally including a synchronous exchange of commands and data, e.g. for passing audit files or remote programming between a PC and a remote device. The behavior may differ for various device types. For CmStick based devices, the control itself is performed using HID Arbiter API.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param inBuffer [input] Parameters for the control.
          \param outBuffer [output] Output buffer for data read from the device.

          \return
             - 0 in case of an error
             - positive value with Error Code 145 (ERROR_MORE_DATA) indicating the minimum required size of the output buffer
             - positive value indicating readable bytes without Error Code 145  (ERROR_MORE_DATA) within output buffer
        */
        internal static uint NativeCmBoxIoControl(HCMSysEntry hcmse, byte[] inBuffer, CommMemorySpan outBuffer)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // The result is unsigned. When the stored error is ERROR_MORE_DATA, the value is the
            // required output size, not a byte count, so check the error before using it. inBuffer
            // must not be null.
            uint retvalue = GetDelegate<dCmBoxIoControl>("CmBoxIoControl")
                (hcmse.handle, inBuffer, (uint)inBuffer.Length, outBuffer.Memory, (uint)outBuffer.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Check whether the current version of the CodeMeter Runtime System is higher or equal than the specified level.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param handle [input] Handle to a CodeMeter Runtime System.
          \param version [input] A structure containing at least the minor version in the lower word of the major version, the major version in the upper word of the major version and the operating system type. Additionally it MAY contain the build number.

          \return
             - false in case of an error or if the current version of the CodeMeter Runtime System is less than the requested version
             - true if the current version of the CodeMeter Runtime System is higher or equal than the specified level
        */
        internal static bool NativeCmCheckVersion(HCMSysEntry hcmse, CmVersion version)
        {
            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // version is serialized and sent as input only.
            int retvalue = GetDelegate<dCmCheckVersion>("CmCheckVersion")
                (hcmse.handle, version.Get());

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue != 0);
        }

        /*!
          \internal

          \brief  Returns information about a license.

          \remarks Managing API:InternalApi

          \note This function is used to check the state of a specific license, without returning license details. Use for example the Configuration Manager inside the Codemeter Runtime or the Control Center to list all available CodeMeter License Databases.

          \exception If no devices or license entry exist a return with exit code -1 must be handled. This means either a CodeMeter License Key has to be connected or the configuration of the local CodeMeter License Database or a CodeMeter License Database on remote machine needs to be improved.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param licenseInfo [out] An array of CmLicenseInfo tructures.
          \param numberOfLicenses [input] The number of structures in \p licenseInfo - 2800 in case of an error.

           \return
             - 0 All KeyIDs are valid and you are allowed to use them
             - 1 The number of license keys is zero, no licenses are connected to your computer
             - 2800 Means that there are AccLicExpired or AccLicInvalid keys or other warnings need to be checked.
             - -1 There are error keys
        */
        internal static int NativeCmGetLicenseInfo(HCMSysEntry hcmse, byte[] licenseInfo, uint numberOfLicenses)
        {

            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // numberOfLicenses is passed as given, and licenseInfo must be large enough for that
            // many structures.
            int retvalue = GetDelegate<dCmGetLicenseInfo>("CmGetLicenseInfo")
                (hcmse.handle, licenseInfo, numberOfLicenses);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }

        /*!
          \internal

          \brief  Determines the plugged CodeMeter License Keys on a specific port .

          \remarks Managing API:InternalApi

          \note If port is set to CmGetBoxesOption.CmUsbDeviceOnly is specified, connected devices are obtained from the USB driver directly instead of relying on the devices' information stored in the CodeMeter Runtime System.


          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param port [input] Code for specified port (CmGetBoxesOption.CmUsbDevices for all USB devices).
          \param boxInfo [output] Buffer for devices' information (number of bytes allocated can be determined by a call with boxInfoCount = 0).
          \param boxInfoCount [input/output] On input: Maximum number of box info structures. On output: number of box info structures (0 on an error).

          \return
             - -1 if an error; determine cause using CmGetLastError().
             - 0 if no license key found
             - number of devices found
        */
        internal static int NativeCmGetBoxes(HCMSysEntry hcmse, CmGetBoxesOption port, byte[] boxInfo, uint boxInfoCount)
        {
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // This is the only wrapper that accepts a null hcmse; it is sent as handle 0. All
            // other wrappers dereference hcmse and throw NullReferenceException when it is null.
            int retvalue = GetDelegate<dCmGetBoxes>("CmGetBoxes")
                (hcmse == null ? 0 : hcmse.handle, (uint)port, boxInfo, boxInfoCount);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }


        /*!
          \internal

          \brief  This functions requests a creation of a license file with the information given in the given CMCloudContainerDataChange structure from the local CC suite indicated by the CmAccess handle.

          \remarks Managing API:InternalApi

          \param hcmse [input] Handle to a CodeMeter Runtime System containing the Cloud Container to be updated.
          \param cmCreateLicenseFile [input] structure CmLicenseCloudFileInfo containing containing information for the request.
          \param firmKey [input] firm key containing the security content for the update of a Cloud Container.


        */
        internal static bool NativeCmCreateLicenseFile(HCMSysEntry hcmse, CmLicenseInfo cmLicenseInfo, byte[] firmKey)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // firmKey must not be null; its full length is passed.
            int retvalue = GetDelegate<dCmCreateLicenseFile>("CmCreateLicenseFile")
                (hcmse.handle, cmLicenseInfo.Get(), firmKey, (uint)firmKey.Length);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue != 0);
        }

        /*!
          \internal

          \brief  Sets the secure time import server address. If the address is NULL, the address of the private instance (CUBC) is used.

          \remarks Managing API:InternalApi

          \param hcmse [input] CodeMeter runtime handle.
          \param ctcsServer [input].

        */
        internal static bool NativeCmSetCertifiedTimeUpdate(HCMSysEntry hcmse, string ctcsServer)
        {
            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // A null server is passed through as a null pointer instead of being converted,
            // because null selects the default address. Converting it would send a one-byte empty
            // string instead. Non-null names go as zero-terminated UTF-8.
            int retvalue = GetDelegate<dCmSetCertifiedTimeUpdate>("CmSetCertifiedTimeUpdate")
                (hcmse.handle, ctcsServer == null ? null : 
                 ConversionTool.GetZeroTerminatedBytesFromEncodedString(ctcsServer, null, System.Text.Encoding.UTF8));


                InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue != 0);
        }

        /*!
          \internal

          \brief  Set or get various settings of the CodeMeter Runtime System (see ccmControl for more information).

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \note If an error occurs (return value is 0), CmGetLastErrorCode may be used for further investigation.

          \param hcmse [input] CodeMeter runtime handle.
          \param ctrl [input] Control code.
          \param src [input] Source buffer.
          \param dest [input] Destination buffer.

          \return
             - 0 in case of an error
             - >0 on success
        */
        internal static int NativeCmControl(HCMSysEntry hcmse, int ctrl, byte[] src, byte[] dest)
        {
            if (!CheckNativeDllVerification())
            {
                return 0;
            }

            // src and dest must both be non-null. Their full lengths are passed, so the runtime
            // may write all of dest.
            int retvalue = GetDelegate<dCmControl>("CmControl")
                (hcmse.handle, (uint)ctrl, src, (uint)src.Length, dest, (uint)dest.Length);


            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return retvalue;
        }


        /*!
          \internal

          \brief  Check license entries in firm items whether they are valid or not.

          \remarks Managing API:InternalApi

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \note If NULL is specified as login key for an UVD, \p ctrl command CmRevalidateBoxControl.CmdCheckRevBoxState can be used to check whether the currently logged-in protected firm neglects licenses because the CodeMeter License Keys was lost.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for checking whether a CodeMeter License Key is available through CmRevalidateBoxControl.

          \return
             - 0 in case of error and in case the CodeMeter License Key is in a lost state
             - 1 in case of a successful and knowledge about values and timers
        */
        internal static bool NativeCmRevalidateBox(HCMSysEntry hcmse, uint ctrl)
        {

            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // ctrl is passed through unchanged as a raw control word.
            int retvalue = GetDelegate<dCmRevalidateBox>("CmRevalidateBox")
                (hcmse.handle, ctrl);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue!=0);
        }

        /*!
          \internal

          \brief  Convert RFC 3161 time stamp to FILETIME and vice versa.

          \remarks Managing API:InternalApi

          \note To convert a RFC 3161 time stamp to FILETIME, set \p cmbTemplateAsn1Time to NULL.  To convert a FILETIME structure to RFC 3161, use the following conversion flags in \p ulConversionFlag:
             - CMTIME_SYSTEMTIME_TO_ASN1_TICK generates RFC 3161 with tick (max. precision)
             - CMTIME_SYSTEMTIME_TO_ASN1_SECOND generates RFC 3161 with second (low precision)

          The output \c cmtimeTime contains the converted RFC 3161 time as length-prefixed DER-encoded RFC 3161 structure.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param ulConversionFlag [input] One of CmTimeConversionFlags::CMTIME_SYSTEMTIME_TO_ASN1_TICK, CmTimeConversionFlags::CMTIME_SYSTEMTIME_TO_ASN1_SECOND
          \param cmtimeTime [input/output] Input: Use CMTIME_PTR to fill cmTime.Systemtime.Pointer with system time in std::Filetime. Output: Converted time.
          \return
             - 0 in case of an error
             - 1 in the case of success
        */
        internal static bool NativeCmConvertTime(uint conversionFlag, CmTime cmtime)
        {
            if (!CheckNativeDllVerification())
            {
                return false;
            }

            // One buffer carries both the input time and the converted output.
            byte[] newCmtime = cmtime.Get();

            int retvalue = GetDelegate<dCmConvertTime>("CmConvertTime")
                (conversionFlag, newCmtime);

            // The conversion result is written into the same buffer, so it is copied back into
            // cmtime.
            cmtime.Set(newCmtime);

            InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

            return (retvalue != 0);
        }

        /*!
          \internal

          \brief CmAPIInfo.

          \remarks Managing API:InternalApi
        */

        internal static IntPtr NativeCmAPIInfo()
        {
            if (!CheckNativeDllVerification())
            {
                return IntPtr.Zero;
            }

            // Unlike the other wrappers this one stores no last error code. The early return gives
            // IntPtr.Zero.
            return GetDelegate<dCmAPIInfo>("CmAPIInfo")();
        }

        /*!
          \internal

          \brief Manage general control operations regarding cloud containers.

          \remarks Managing API:InternalApi

          \note See section Cloud Container Remote Update in CodeMeter API Guide.

          \pre CmAccess has to be called before access to Resources of CodeMeter.
          \pre CmRelease has to be called to release all Resources.

          \param hcmse [input] Handle to a CodeMeter Runtime System.
          \param ctrl [input] Option for cloud container control from the CmCloudContainerControlOption enumeration.
          \param data [input] additional data required by the CmCloudContainerControl function depending of the control option used see CmCloudContainerControlOption.
          \param returnData [output] A pointer to a structure of a type specified within CmCloudContainerControlOption.For output only control operations this parameter will be ignored.

          \return
             - result of the native call
             - 0 in case of errors

        */
        internal static int NativeCmCloudContainerControl(HCMSysEntry hcmse, uint ctrl, byte[] data, CommMemorySpan returnData)
            {
                if (!CheckNativeDllVerification())
                {
                    return 0;
                }

                // data may be null and then goes with length 0. The runtime may write up to
                // returnData.Length bytes into returnData.Memory.
                int retvalue = GetDelegate<dCmCloudContainerControl>("CmCloudContainerControl")
                    (hcmse.handle, ctrl, data, (data == null)? 0 : (uint)data.Length,
                     returnData.Memory, (uint)returnData.Length);


                InternalApiClass.SetLastErrorCode2((ErrorCodes2)NativeCmGetLastErrorCode());

                return retvalue;

            }

        /// <summary>
        /// Each delegate must match the parameter order and types of the native function fetched
        /// under the same name. Handles travel as uint and byte[] arguments as pointers to their
        /// data. Each buffer is followed by its length wherever the native function takes one.
        /// </summary>
        private delegate IntPtr dCmAPIInfo();
        private delegate uint dCmAccess(uint ctrl, byte[] pcmAcc);
        private delegate uint dCmAccess2(uint ctrl, byte[] pcmAcc);
        private delegate int dCmActLicenseControl(uint hcmse, uint ctrl, byte[] data, uint dataLength, byte[] returnData, uint returnDataLength);
        private delegate int dCmBorrow(uint hcmse, uint ctrl, byte[] server);
        private delegate uint dCmBoxIoControl(uint hcmse, byte[] inBuffer, uint inBufferLength, byte[] outBuffer, uint outBufferLength);
        private delegate int dCmCalculateDigest(byte[] input, uint inputLength, byte[] digest, uint digestLength);
        private delegate int dCmCalculatePioCoreKey(uint hcmse, byte[] cmPioCK, byte[] pioCK, uint pioCKLength);
        private delegate int dCmCalculateSignature(uint hcmse, byte[] cmAuth, byte[] signature, uint signatureLength);
        private delegate int dCmCalculateSignature2(uint hcmse, uint login, byte[] cmAuth, byte[] signature, uint signatureLength);
        private delegate int dCmCheckBox(uint hcmse);
        private delegate int dCmCheckEvents(uint flEvents);
        private delegate int dCmCheckVersion(uint hcmse, byte[] version);
        private delegate int dCmCloudContainerControl(uint hcmse, uint ctrl, byte[] data, uint dataLength, byte[] returnData, uint returnDataLength);
        private delegate int dCmControl(uint hcmse, uint ctrl, byte[] src, uint srcLength, byte[] dest, uint destLength);
        private delegate int dCmConvertTime(uint conversionFlag, byte[] cmtime);
        private delegate int dCmCreateLicenseFile(uint hcmse, byte[] cmLicenseInfo, byte[] firmKey, uint firmKeyLength);
        private delegate int dCmCreateProductItemOption(uint hcmse, uint ctrl, byte[] pio, uint pioLength);
        private delegate int dCmCreateSequence(uint hcmse, uint ctrl, byte[] cmCreateItem, byte[] ctrlData, uint ctrlDataLength);
        private delegate int dCmCrypt(uint hcmse, uint ctrl, byte[] cmCrypt, ref byte pvDest, uint destLength);
        private delegate int dCmCrypt2(uint hcmse, uint ctrl, byte[] cmCrypt, ref byte pvDest, uint destLength);
        private delegate int dCmCryptEcies(byte[] pbPublicKey, uint cbPublicKey, byte[] data, uint dataLength);
        private delegate int dCmCryptEcies2(uint ctrl, byte[] publicKey, byte[] plainData, uint plainDataLength, byte[] data, uint dataLength);
        /// <summary>
        /// Taking ref byte instead of byte[] lets the wrapper point the runtime at an offset inside
        /// a managed array.
        /// </summary>
        private delegate int dCmCryptSim(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest, uint destLength);
        private delegate int dCmCryptSim2(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest, uint destLength);
        private delegate int dCmDecryptPioData(byte[] dest, uint destLength, byte[] piodkDest, uint piodkDestLength);
        private delegate int dCmEnablingGetApplicationContext(uint hcmse, byte[] cmAppContext);
        private delegate int dCmEnablingGetChallenge(uint hcmse, byte[] cmAppContext, byte[] challenge, uint challengeLength);
        private delegate int dCmEnablingSendResponse(uint hcmse, byte[] cmAppContext, byte[] response, uint responseLength);
        private delegate int dCmEnablingWriteApplicationKey(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength);
        /// <summary>
        /// The CmFas lengths here are element counts, and the runtime writes the number of results
        /// through the ref argument.
        /// </summary>
        private delegate int dCmExecuteRemoteUpdate(uint hcmse, uint ctrl, byte[] memBuffer, uint memBufferLength, byte[] cmFasSelect, uint cmFasSelectLength, byte[] cmFasResult, uint cmFasResultLength, ref uint cmFasResultCount);
        private delegate int dCmGetBoxContents2(uint hcmse, uint ctrl, uint firmCode, byte[] boxInfo, byte[] boxEntry, uint boxEntryLength);
        private delegate int dCmGetBoxes(uint hcmse, uint idPort, byte[] boxInfo, uint boxInfoCount);
        private delegate int dCmGetInfo(uint hcmse, uint ctrl, byte[] dest, uint destLength);
        private delegate int dCmGetLastErrorCode();
        private delegate int dCmGetLastErrorText2(uint ctrl, byte[] errorText, uint errorTextLength);
        private delegate int dCmGetLicenseInfo(uint hcmse, byte[] licenseInfo, uint numberOfLicenses);
        private delegate int dCmGetPioDataKey(byte[] piodkDest, uint piodkDestLength, byte[] pioCk, uint pioCkLength, byte[] pioEk, uint pioEkLength);
        private delegate int dCmGetPublicKey(uint hcmse, byte[] cmAuth, byte[] pubKey, uint pubKeyLength);
        private delegate int dCmGetPublicKey2(uint hcmse, uint login, byte[] cmAuth, byte[] pubKey);
        private delegate int dCmGetRemoteContext2(uint hcmBox, uint ctrl, byte[] racFile, uint[] firmCodes, uint firmCodesLength);
        private delegate int dCmGetRemoteContextBuffer(uint hcmBox, uint ctrl, uint[] firmCodes, uint firmCodesLength, byte[] memBuffer, uint memBufferLength, ref uint written);
        private delegate int dCmGetSecureData(uint hcmse, byte[] cmSecureData, byte[] cmEntryData);
        /// <summary>
        /// The runtime writes the number of servers through the ref argument.
        /// </summary>
        private delegate int dCmGetServers(uint ctrl, byte[] server, uint serverLength, ref int numberOfServers);
        private delegate int dCmGetVersion(uint hcmse);
        private delegate int dCmListRemoteUpdate(string pszRauFile, byte[] pcmSerials, uint cbSerials);
        private delegate int dCmListRemoteUpdateBuffer(uint ctrl, byte[] Buffer, uint cbBuffer, byte[] pcmSerials, uint cbSerials);
        private delegate int dCmListRemoteUpdateBufferPtr(uint ctrl, byte[] Buffer, uint cbBuffer, IntPtr pcmSerials, uint cbSerials);
        private delegate uint dCmLoginUvd(uint hcmse, uint ctrl, ushort usIndex, byte[] pbPassword, uint cbPassword);
        private delegate int dCmLogoutUvd(uint Login);
        private delegate int dCmLtCleanup(uint hcmse, uint ctrl);
        private delegate int dCmLtConfirmTransfer(uint hcmse, uint ctrl, byte[] receipt, uint receiptLength);
        private delegate int dCmLtCreateContext(uint hcmse, uint ctrl, byte[] cmltRequest, byte[] contextForPull, uint contextForPullLength, byte[] context, uint contextLength);
        private delegate int dCmLtCreateReceipt(uint hcmse, uint ctrl, byte[] cmltRequest, byte[] receipt, uint receiptLength);
        private delegate int dCmLtDoTransfer(uint hcmse, uint ctrl, byte[] cmltTransfer, byte[] request, uint requestLength, byte[] update, uint updateLength);
        private delegate int dCmLtImportUpdate(uint hcmse, uint ctrl, byte[] update, uint updateLength);
        private delegate int dCmLtLiveTransfer(uint hcmseFrom, uint hcmseTo, uint ctrl, byte[] cmltTransfer);
        private delegate int dCmNewSessionUvd(uint Login);
        private delegate int dCmProgram(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength, byte[] verify, uint verifyLength);
        private delegate int dCmReadProfilingEntry(uint hcmse, uint ctrl, byte[] entryName, byte[] value, uint valueLength);
    }
}
