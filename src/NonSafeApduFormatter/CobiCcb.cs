/*
 * Builds the request frame that asks for CCB status and decodes the matching response into one Ccb
 * object. The constructor reads the requested parameter count and id list from the command
 * parameters. CreateApdu writes the command code, that count and each id into the inherited apdu
 * buffer, then hands it to the base class with NonSafe CRC32 framing. ParseResponseApdu lets the
 * base class validate the frame, checks the response command code, then walks a run of id-tagged
 * values and fills the shared ccbParameters field, which is created once per instance and reused
 * by every parse. Results and status go back through the parsedResponse data provider, and every
 * exception is caught and written to the trace log instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Request and response formatter for the CCB status command; one instance carries one
    /// request's parameter list and one Ccb result object.
    /// </summary>
    public class CobiCcb : CobiCommandApduBase
    {
        #region private member
        const ushort COMMAND_ACOBI_CCB_STATUS_REQ = 0x0802;     ///< Command code to get CCB status    
        const ushort COMMAND_ACOBI_CCB_STATUS_RESP = 0x8802;    ///<  Response code fot get CCB status
        /// <summary>
        /// Response code received when there are no errors
        /// </summary>
        private const int NO_ERRORS = 0;
        /// <summary>
        /// Count byte sent in the request; it is taken as given from the command parameters, so it
        /// is not checked against the length of parameterList.
        /// </summary>
        private int parameterCount;
        /// <summary>
        /// Parameter ids to request, each written as one byte; Convert.ToByte throws for an id
        /// outside 0 to 255, and CreateApdu catches and logs that.
        /// </summary>
        private List<int> parameterList;
        /// <summary>
        /// Result object filled by ParseResponseApdu and published as PARSED_DATA; it is created
        /// once in the constructor, so values from an earlier parse stay unless the new response
        /// overwrites them.
        /// </summary>
        private Ccb ccbParameters;
        #endregion  private member
        /// <summary>
        /// Initializes a new instance of the <see cref="CobiCcb"/> class.
        /// </summary>
        /// <param name="cmdParameters">The COMET command request parameters format.</param>
        public CobiCcb(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // A failure in the conversion or cast is only logged, so the object is still
            // constructed; if the id value is not a List<int> the cast throws and parameterList
            // stays null.
            try
            {
                // Created before the conversions so the result object exists even if reading the
                // parameters throws.
                ccbParameters = new Ccb();
                parameterCount = Convert.ToInt32(cmdParameters[CcbCommandParameters.PARAMETER_COUNT]);
                parameterList = (List<int>)cmdParameters[CcbCommandParameters.PARAMETER_IDs];
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("CobiCcb.CobiCcb " + ex.Message + ex.StackTrace);
            }

        }

        #region public members

        /// <summary>
        /// Create APDU that can be sent to the target device after serialization.
        /// </summary>
        /// <param name="formationType">The APDU format type.</param>
        /// <returns>List of byte contaning APDU.</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // If any step throws, the bytes added so far stay in apdu and the base class still
            // builds a frame from them, because the return is outside the try.
            try
            {
                // Set the crc type.
                this.CrcRequired = RequiredCrc.NonSafeCrc32;

                // Add command code
                apdu.AddRange(BitConverter.GetBytes(COMMAND_ACOBI_CCB_STATUS_REQ));

                // Add parameter count
                apdu.Add(Convert.ToByte(this.parameterCount));

                // Add the requested parameters

                for (int iIndex = 0; iIndex < this.parameterList.Count; iIndex++)
                {
                    // Each id takes one byte. Example: count 2 with ids 3 and 5 gives, on a
                    // little-endian host, 02 08 02 03 05: command code 0x0802 low byte first, then
                    // the count, then the ids.
                    apdu.Add(Convert.ToByte(parameterList[iIndex]));
                }
                // Logged only when every byte was added without an exception.
                LinkTraceLog.WriteLine("CobiCcb.CreateApdu");
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("CobiCcb.CreateApdu " + ex.Message + ex.StackTrace);
            }
            // The base class is always asked for the APDU form, whatever formationType the caller
            // passed, and it receives apdu even when building it failed part way.
            return base.CreateApdu(CommandFormationType.APDU);
        }
        
        /// <summary>
        /// Parses the response list of APDU and assign to CCB.
        /// </summary>
        /// <param name="formationType"> The APDU format type.</param>
        /// <param name="responseApdu">List of byte APDU response.</param>
        /// <param name="parsedResponse"> Parsed APUD response result as IDataProvider.</param>
        /// <returns>If the Ccb APDU are valid returns true.</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            // Stays false unless the base frame check and the command-code check both pass; a
            // nonzero device response code still returns true, with FAILURE recorded in
            // parsedResponse.
            bool retVal = false;
            // Read cursor into responseApdu. Every case leaves it on the last byte it consumed,
            // because each read begins with ++index.
            int index = 0;
            // Number of id-value entries in the response, taken from the byte after the response
            // code.
            int nPar_len = 0;
            byte nCcbRequestparam = 0;
            try
            {
                // Set first so the command name is present in parsedResponse on every exit path,
                // including failures.
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.COB_CCB;

                // The base class validates the frame first; the command code and fields below are
                // read only once it accepts it.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // Verify if the command code of response APDU matches with request code
                    if (VerifyCommandCode(responseApdu))
                    {
                        // Command code and response match

                        // Lets start extracting the other parameters from the APDUS

                        // Start extracting after packet number
                        index = (int)ResponseOffsets.CCB_RESPONSE_OFFSET;

                        // Extract response code
                        this.ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index, 1).ToArray());
                        // Only a zero response code leads to field decoding; any other value
                        // records FAILURE and leaves PARSED_DATA unset.
                        if (this.ResponseCode == NO_ERRORS)
                        {
                            // SUCCESS is recorded before the fields are decoded, so if decoding
                            // then throws, the caller sees SUCCESS, gets no PARSED_DATA from this
                            // parse and receives a false return.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                            // No Errors

                            // Extract parameter count
                            nPar_len = Convert.ToInt32(responseApdu[++index]);

                            // Each entry is one id byte followed by a value whose length depends
                            // on the id: one byte, four bytes or AnscCommandDataLength.UD_ID_SIZE
                            // bytes. An id with no matching case consumes only its id byte, so the
                            // following byte is read as the next id.
                            for (int indexPar = 0; indexPar < nPar_len; indexPar++)
                            {
                                nCcbRequestparam = responseApdu[++index];
                                switch ((CcbParameters)nCcbRequestparam)
                                {
                                    case CcbParameters.CONTROL_BLOCK_STATE:
                                        {
                                            // Four bytes are taken but only the first two are
                                            // decoded: the low nibble of byte 0 is the state, and
                                            // bits 4 to 6 of byte 0 and bits 0 to 3 of byte 1 are
                                            // read as flags.
                                            List<byte> lstState = responseApdu.GetRange(++index, (int)AnscCommandDataLength.FOUR);

                                            // Assign the state (Control Block State) 0 - 3 bits of first byte
                                            ccbParameters.State = (CcbState)(lstState[(int)ByteElement.ZERO] & (byte)0x0F);
                                            // Assign the ActiveCcb (Currently Active Control Block) 4th bit of first byte
                                            if ((lstState[(int)ByteElement.ZERO] & (byte)0x10) == (int)ByteFormatter.BIT_FOUR)
                                            {
                                                // MASTER is chosen when its bit matches; REDUNDANT
                                                // is tested only otherwise, and when neither matches
                                                // CurrentlyActiveCcb keeps its previous value.
                                                ccbParameters.CurrentlyActiveCcb = ActiveCcb.MASTER;
                                            }
                                            else if ((lstState[(int)ByteElement.ZERO] & (byte)0x20) == (int)ByteFormatter.BIT_FIVE)
                                            {
                                                ccbParameters.CurrentlyActiveCcb = ActiveCcb.REDUNDANT;
                                            }
                                            // Assign the SystemImageError (CCB system image fail) 6th bit of first byte
                                            if ((lstState[(int)ByteElement.ZERO] & (byte)0x40) == 0x40)
                                            {
                                                // The flags in this block are only ever set to TRUE,
                                                // never back, so on a reused instance a flag set by
                                                // an earlier response remains set.
                                                ccbParameters.SystemImageError = BooleanResponseCodes.TRUE;
                                            }
                                            // Assign the RingAInterrupted (RingA Interrupted) 0 bit of second byte
                                            if ((lstState[(int)ByteElement.ONE] & (byte)0x01) == (int)ByteFormatter.FIRST_BIT)
                                            {
                                                ccbParameters.RingAInterrupted = BooleanResponseCodes.TRUE;
                                            }
                                            // Assign the RingBInterrupted (RingB Interrupted) 1 bit of second byte
                                            if ((lstState[(int)ByteElement.ONE] & (byte)0x02) == (int)ByteFormatter.SECOND_BIT)
                                            {
                                                ccbParameters.RingBInterrupted = BooleanResponseCodes.TRUE;
                                            }
                                            // Assign the NewIoModuleDetected (New Io module detected) 2 bit of second byte
                                            if ((lstState[(int)ByteElement.ONE] & (byte)0x04) == (int)ByteFormatter.THIRD_BIT)
                                            {
                                                ccbParameters.NewIoModuleDetected = BooleanResponseCodes.TRUE;
                                            }
                                            // Assign the FirmwareMismatch (Firmware mismatch) 3 bit of second byte
                                            if ((lstState[(int)ByteElement.ONE] & (byte)0x08) == 0x08)
                                            {
                                                ccbParameters.FirmwareMismatch = BooleanResponseCodes.TRUE;
                                            }
                                            // Skip past the value and step back one so index rests
                                            // on its last byte. Example: id at 10, ++index gives
                                            // 11, bytes 11 to 14 are read, index becomes 15 then
                                            // 14, and the next ++index lands on the next id at 15.
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.MASTER_FW_REVISION:
                                        {
                                            // Master firmware version response (byte 4 - 7)
                                            ccbParameters.MasterCcbFirmwareVersion = responseApdu.GetRange(++index, (int)AnscCommandDataLength.FOUR);
                                            // Same cursor pattern: four raw bytes copied as a
                                            // list, then index left on the last of them.
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    // The redundant firmware version uses the same four-byte raw
                                    // layout as the master one.
                                    case CcbParameters.REDUNDANT_FW_REVISION:
                                        {
                                            // Redundant firmware version response (byte 0 - 3)
                                            ccbParameters.RedundantCcbFirmwareVersion = responseApdu.GetRange(++index, (int)AnscCommandDataLength.FOUR);
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    // UD_ID values are copied raw,
                                    // AnscCommandDataLength.UD_ID_SIZE bytes long, with the same
                                    // step-back so the next ++index reaches the next id.
                                    case CcbParameters.MASTER_UDID:
                                        {
                                            // Master UD_ID response (byte 8 - 13)
                                            ccbParameters.MasterCcbUdId = responseApdu.GetRange(++index, (int)AnscCommandDataLength.UD_ID_SIZE);
                                            index += (int)AnscCommandDataLength.UD_ID_SIZE;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.REDUNDANT_UDID:
                                        {
                                            // Redundant UD_ID response (byte 0 - 5)
                                            ccbParameters.RedundantCcbUdId = responseApdu.GetRange(++index, (int)AnscCommandDataLength.UD_ID_SIZE);
                                            index += (int)AnscCommandDataLength.UD_ID_SIZE;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.ACTIVE_RING:
                                        {
                                            // Active ring response (byte 0)
                                            ccbParameters.ActiveRing = responseApdu[++index];
                                            // Single-byte values need no step-back: ++index both
                                            // reaches and consumes the value byte.
                                            break;
                                        }
                                    // ToInt32 converts the whole list to an array on each read and
                                    // decodes four bytes after the id in host byte order; if fewer
                                    // than four bytes remain it throws, the outer catch logs it
                                    // and the method returns false.
                                    case CcbParameters.RING_A_COMM_ERROR_COUNTER:
                                        {
                                            // Ring A Communication error counter response (byte 0 - 3)
                                            ccbParameters.RingACommunicationErrorCounter = BitConverter.ToInt32(responseApdu.ToArray(), ++index);
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.RING_B_COMM_ERROR_COUNTER:
                                        {
                                            // Ring B Communication error counter response (byte 0 - 3)
                                            ccbParameters.RingBCommunicationErrorCounter = BitConverter.ToInt32(responseApdu.ToArray(), ++index);
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.ACTIVE_CCB_POST_ID:
                                        {
                                            // Active Control Block Power on Self test ID response (byte 0)
                                            ccbParameters.ActiveCcbPowerOnSelfTestID = responseApdu[++index];
                                            break;
                                        }
                                    // Diagnostic states are read unsigned, four bytes in host byte
                                    // order, unlike the signed ring error counters.
                                    case CcbParameters.MASTER_CCB_OFFLINE_DIAGNOSTIC_STATE:
                                        {
                                            // CCB Master Offline diagnosis (byte 0 - 3)
                                            ccbParameters.MasterCcbOfflineDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++index);
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.MASTER_CCB_RUNTIME_DIAGNOSTIC_STATE:
                                        {
                                            // CCB Master Runtime diagnosis (byte 0 - 3)
                                            ccbParameters.MasterCcbRuntimeDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++index);
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.REDUNDANT_CCB_OFFLINE_DIAGNOSTIC_STATE:
                                        {
                                            // CCB Redundant Offline diagnosis (byte 0 - 3)
                                            ccbParameters.RedundantCcbOfflineDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++index);
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    case CcbParameters.REDUNDANT_CCB_RUNTIME_DIAGNOSTIC_STATE:
                                        {
                                            // CCB Redundant Runtime diagnosis (byte 0 - 3)
                                            ccbParameters.RedundantCcbRuntimeDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++index);
                                            index += (int)AnscCommandDataLength.FOUR;
                                            index--;
                                        }
                                        break;

                                    // The newly detected IO module UD_ID is read with the same
                                    // UD_ID_SIZE layout and step-back as the CCB UD_IDs.
                                    case CcbParameters.NEW_IO_UD_ID_DETECTED:
                                        {
                                            // Newly detected Io Module UD_ID response (byte 0 - 5)
                                            ccbParameters.UdIdNewlyDetectedIoModule = responseApdu.GetRange(++index, (int)AnscCommandDataLength.UD_ID_SIZE);
                                            index += (int)AnscCommandDataLength.UD_ID_SIZE;
                                            index--;
                                        }
                                        break;

                                    // The raw byte is cast straight to CcbState with no range
                                    // check, so a value outside the enum is kept as it is.
                                    case CcbParameters.MASTER_STATE:
                                        {
                                            // Master current state (byte 0)
                                            ccbParameters.MasterCcbCurrentState = (CcbState)(int)responseApdu[++index];
                                            break;
                                        }
                                    case CcbParameters.MASTER_PREVIOUS_STATE:
                                        {
                                            // Master previous state (byte 0)
                                            ccbParameters.MasterCcbPreviousState = (CcbState)(int)responseApdu[++index];
                                            break;
                                        }
                                    case CcbParameters.REDUNDANT_STATE:
                                        {
                                            // Redundant current state (byte 0)
                                            ccbParameters.RedundantCcbCurrentState = (CcbState)(int)responseApdu[++index];
                                            break;
                                        }
                                    case CcbParameters.REDUNDANT_PREVIOUS_STATE:
                                        {
                                            // Redundant previous state (byte 0)
                                            ccbParameters.RedundantCcbPreviousState = (CcbState)(int)responseApdu[++index];
                                            break;
                                        }
                                    case CcbParameters.RING_A_FAULT_LOCATION:
                                        {
                                            // Ring A fault location (byte 0)
                                            ccbParameters.RingAFaultLocation = responseApdu[++index];
                                            break;
                                        }
                                    case CcbParameters.RING_B_FAULT_LOCATION:
                                        {
                                            // Ring B fault location (byte 0)
                                            ccbParameters.RingBFaultLocation = responseApdu[++index];
                                            break;
                                        }
                                    // Stored as the raw byte; no mapping is applied.
                                    case CcbParameters.COBI_STATUS:
                                        {
                                            // Get Cobi CCB status (byte 0)
                                            ccbParameters.GetCobiCcbStatus = responseApdu[++index];
                                            break;
                                        }
                                    // The same direct cast is used for RingID; both fault-ring
                                    // cases read one byte.
                                    case CcbParameters.RING_FAULT1_RING_ID:
                                        {
                                            // Get Ring fault Ring ID (byte 0)
                                            ccbParameters.RingFault1RingID = (RingID)responseApdu[++index];
                                            break;
                                        }
                                    case CcbParameters.RING_FAULT2_RING_ID:
                                        {
                                            // Get Ring fault Ring ID (byte 0)
                                            ccbParameters.RingFault2RingID = (RingID)responseApdu[++index];
                                            break;
                                        }
                                }
                            }
                            // End of for

                            parsedResponse[CommandResponseDesc.PARSED_DATA] = ccbParameters;
                        }
                        else
                        {
                            // Some error has occured
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.FAILURE;
                        }
                        // Reached for both zero and nonzero response codes, so true here means a
                        // well-formed CCB response was received, not that the device reported
                        // success.
                        retVal = true;
                    }
                    else
                    {
                        // The command code did not match 0x8802, so FAILURE is recorded and the
                        // method returns false.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.FAILURE;
                    }
                }
                else
                {
                    // When the base check fails, the result type is set to SYSTEM_IMAGE_WRONG
                    // along with FAILURE.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.FAILURE;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SYSTEM_IMAGE_WRONG; 
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as reading past the end of a short response, is logged and
                // the method returns false; entries already written to parsedResponse are left in
                // place.
                LinkTraceLog.WriteLine("CobiCcb.ParseResponseApdu " + ex.Message + ex.StackTrace);
            }
            
            return retVal;
        }

        #endregion public members

        #region private member

        /// <summary>
        /// Verifies the command code present in Response apdu
        /// </summary>
        /// <param name="responseApdu">List of byte APDU response.</param>
        /// <returns>If the CommandCode is verified, returns true.</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retStatus = false;
            // A response too short for the read throws, which is logged and reported as a
            // mismatch.
            try
            {
                // Reads two bytes at offset ByteElement.TWO in host byte order and compares them
                // with 0x8802; on a little-endian host the response must carry 02 88 there.
                if (BitConverter.ToUInt16(responseApdu.ToArray(), (int)ByteElement.TWO) == COMMAND_ACOBI_CCB_STATUS_RESP)
                {
                    retStatus = true;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("CobiCcb.VerifyCommandCode " + ex.Message + ex.StackTrace);
            }
            return retStatus;
        }
        #endregion private 
    }
}
