/*
 * Requests a fixed set of CCB status parameters and decodes the reply into one Ccb object. The
 * constructor chooses the parameter IDs and writes their count and list back into the caller's
 * parameters. CreateApdu sends those IDs after the command code and asks for a 32-bit CRC.
 * ParseResponseApdu lets the base class check the reply and confirms the command code. It then
 * walks a list of ID-tagged values whose size depends on each ID, fills the Ccb and stores it
 * under PARSED_DATA. The Ccb is created once per instance and reused by every parse.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>The Formatter class for FetchCcbDetailStatus </summary>
    public class FetchCcbDetailStatus : NscCommandApduBase
    {
        #region Private Variables

        /// <summary> Command Identifier - Fetch CCB Detail Status Request </summary>
        private const ushort COMMAND_ANSC_CCB_STATUS_REQ = 0x000B;

        /// <summary> Command Identifier - CCB Detail Status Response</summary>
        private const ushort COMMAND_ANSC_CCB_STATUS_RESP = 0x800B;

        /// <summary> Parameters</summary>
        private List<int> parameteridList = null;

        /// <summary>
        /// Variable to hold the Parsed information from the Response Apdu
        /// </summary>
        private Ccb ccbParameters = null;

        /// <summary> Byte0 Value</summary>
        private int BYTE_ZERO = 0;

        /// <summary> Byte1 Value</summary>
        private int BYTE_ONE = 1;

        /// <summary> Byte2 Value</summary>
        private int BYTE_TWO = 2;

        /// <summary> 4 Value  </summary>
        private int BYTE_FOUR = 4;

        /// <summary> 6 Value  </summary>
        private int BYTE_SIX = 6;

        #endregion Private Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FetchCcbDetailStatus"/> class.
        /// </summary>
        public FetchCcbDetailStatus(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            try
            {
                // A single Ccb is built here and filled in place by each parse, so it is not reset
                // between replies.
                ccbParameters = new Ccb();
                parameteridList = new List<int>();
                // Only the two UDIDs are requested. A reply limited to this list fills just
                // MasterCcbUdId and RedundantCcbUdId, and the other switch cases handle any
                // further IDs a reply carries.
                parameteridList.AddRange(new int[] { (int)CcbParameters.UDID_Of_Master_CCB, (int)CcbParameters.UDID_Of_Redundant_CCB });
                cmdParameters[CcbCommandParameters.PARAMETER_COUNT] = parameteridList.Count;
                // Writes the count and the IDs into the caller's provider, so the caller's
                // parameter set records exactly which IDs are requested.
                cmdParameters[CcbCommandParameters.PARAMETER_IDs] = parameteridList;
            }
            catch (Exception e)
            {
                // Errors are only logged, so construction never fails from this block.
                LinkTraceLog.WriteLine("CCB Details Status error: " + e.Message + e.StackTrace);
            }
        }
        #endregion

        #region Public Methods

        /// <summary> CreateApdu method is to form Fetch CCB detail status</summary>
        /// <param name="formationType"></param>
        /// <returns> Command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                // Selects the 32-bit non-safe CRC for this frame.
                CrcRequired = RequiredCrc.NonSafeCrc32;
                apdu.AddRange(BitConverter.GetBytes(COMMAND_ANSC_CCB_STATUS_REQ));
                // The body is the command code (2 bytes), the count (1 byte) and one byte per ID.
                // With the two IDs from the constructor the body is 5 bytes. Convert.ToByte throws
                // for a value above 255, and the catch only logs it.
                apdu.Add(Convert.ToByte(parameteridList.Count));
                for (int iLoop = 0; iLoop < parameteridList.Count; iLoop++)
                {
                    // Each ID goes out as a single byte, in list order.
                    apdu.Add(Convert.ToByte(parameteridList[iLoop]));
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine("AdlCcbDetailStatus.CreateApdu " + e.Message + e.StackTrace);
            }

            // The base call always gets None; the formationType argument is not passed on.
            return base.CreateApdu(CommandFormationType.None);
        }

        /// <summary> Parse Response APDU</summary>
        /// <param name="formationType">Formation Type</param>
        /// <param name="responseApdu"> Response Apdu byte array</param>
        /// <param name="parsedResponse">Parsed Response</param>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool status = false;
            int paramItr;
            int NoOfParams = 0;
            byte paramId = 0;

            // The command name is recorded before anything can throw, so it is present even when
            // parsing fails.
            parsedResponse[CommandResponseDesc.CMD_NAME] = (LinkCommandType.GetCCErrorStatus);

            try
            {
                // Checks Success Response Code and CRC
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // Checked only after the base class accepts the reply; the expected reply code
                    // sits at bytes 2 and 3.
                    if (VerifyCommandCode(responseApdu))
                    {
                        // Byte 4 holds the status and byte 5 the number of entries. paramItr
                        // always points at the last byte consumed, so every read starts with a
                        // pre-increment.
                        paramItr = BYTE_FOUR;
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(paramItr, 1).ToArray());
                        if (ResponseCode == (int)BooleanResponseCodes.Success)
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Success;

                            NoOfParams = Convert.ToInt32(responseApdu[++paramItr]);

                            // Each entry is an ID byte followed by a value whose size the ID
                            // decides. For example, with the count at byte 5, a master UDID entry
                            // has its ID at byte 6 and its value at bytes 7 to 12. paramItr then
                            // ends at 7 + 6 − 1 = 12, and the next ID is read from byte 13.
                            for (int iLoop = 0; iLoop < NoOfParams; iLoop++)
                            {
                                paramId = responseApdu[++paramItr];
                                switch ((CcbParameters)paramId)
                                {
                                    case CcbParameters.Active_CCB_Status:
                                        {
                                            // Takes four status bytes, of which only the first two
                                            // are decoded. For example, a first byte of 0x23 gives
                                            // state 3, and bit 0x20 marks Redundant as the active
                                            // CCB.
                                            List<byte> lstBytes = responseApdu.GetRange(++paramItr, BYTE_FOUR);
                                            ccbParameters.State = (CcbState)(lstBytes[BYTE_ZERO] & 0x0F);

                                            // When both 0x10 and 0x20 are set, Master wins because
                                            // it is tested first. When neither is set,
                                            // CurrentlyActiveCcb keeps its earlier value.
                                            if ((lstBytes[BYTE_ZERO] & 0x10) == 0x10)
                                            {
                                                ccbParameters.CurrentlyActiveCcb = ActiveCcb.Master;
                                            }
                                            else if ((lstBytes[BYTE_ZERO] & 0x20) == 0x20)
                                            {
                                                ccbParameters.CurrentlyActiveCcb = ActiveCcb.Redundant;
                                            }

                                            // These flags are only ever set to Failure here and
                                            // never cleared, so on a reused instance a flag from
                                            // an earlier reply stays set.
                                            if ((lstBytes[BYTE_ZERO] & 0x40) == 0x40)
                                            {
                                                ccbParameters.SystemImageError = BooleanResponseCodes.Failure;
                                            }

                                            // The second status byte carries four flags in its low
                                            // bits: ring A, ring B, a new IO module, and a
                                            // firmware mismatch.
                                            if ((lstBytes[BYTE_ONE] & 0x01) == 0x01)
                                            {
                                                ccbParameters.RingAInterrupted = BooleanResponseCodes.Failure;
                                            }

                                            if ((lstBytes[BYTE_ONE] & 0x02) == 0x02)
                                            {
                                                ccbParameters.RingBInterrupted = BooleanResponseCodes.Failure;
                                            }

                                            if ((lstBytes[BYTE_ONE] & 0x04) == 0x04)
                                            {
                                                ccbParameters.NewIoModuleDetected = BooleanResponseCodes.Failure;
                                            }

                                            if ((lstBytes[BYTE_ONE] & 0x08) == 0x08)
                                            {
                                                ccbParameters.FirmwareMismatch = BooleanResponseCodes.Failure;
                                            }

                                            // Moves paramItr to the last of the four bytes so that
                                            // the next read lands on the next ID.
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.FirmwareVersion_Of_Master_CCB:
                                        {
                                            // The firmware version is kept as four raw bytes, not
                                            // converted to a number.
                                            ccbParameters.MasterCcbFirmwareVersion = responseApdu.GetRange(++paramItr, BYTE_FOUR);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.FirmwareVersion_Of_Redundant_CCB:
                                        {
                                            ccbParameters.RedundantCcbFirmwareVersion = responseApdu.GetRange(++paramItr, BYTE_FOUR);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.UDID_Of_Master_CCB:
                                        {
                                            // A UDID is kept as six raw bytes.
                                            ccbParameters.MasterCcbUdId = responseApdu.GetRange(++paramItr, BYTE_SIX);
                                            paramItr = paramItr + (BYTE_SIX) - 1;
                                            break;
                                        }

                                    case CcbParameters.UDID_Of_Redundant_CCB:
                                        {
                                            ccbParameters.RedundantCcbUdId = responseApdu.GetRange(++paramItr, BYTE_SIX);
                                            paramItr = paramItr + (BYTE_SIX) - 1;
                                            break;
                                        }

                                    case CcbParameters.Active_Ring:
                                        {
                                            // A single-byte value needs no extra advance, because
                                            // the pre-increment already leaves paramItr on the
                                            // value byte.
                                            ccbParameters.ActiveRing = responseApdu[++paramItr];
                                            break;
                                        }

                                    case CcbParameters.RingANumberOfCommunicationErrors:
                                        {
                                            // Reads four bytes in the machine's byte order from a
                                            // copy of the whole reply. If fewer than four bytes
                                            // remain, BitConverter throws, and the parse ends in
                                            // the catch with status false.
                                            ccbParameters.RingACommunicationErrorCounter =
                                                BitConverter.ToInt32(responseApdu.ToArray(), ++paramItr);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.RingBNumberOfCommunicationErrors:
                                        {
                                            ccbParameters.RingBCommunicationErrorCounter =
                                                BitConverter.ToInt32(responseApdu.ToArray(), ++paramItr);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.Active_CCB_POST_ID:
                                        {
                                            ccbParameters.ActiveCcbPowerOnSelfTestID = responseApdu[++paramItr];
                                            break;
                                        }

                                    case CcbParameters.Master_CCB_Offline_Diagnostic_State:
                                        {
                                            // Unsigned version of the counter reads: four bytes,
                                            // then paramItr moves to the last of them.
                                            ccbParameters.MasterCcbOfflineDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++paramItr);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.Master_CCB_Runtime_Diagnostic_State:
                                        {
                                            ccbParameters.MasterCcbRuntimeDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++paramItr);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.Redundant_CCB_Offline_Diagnostic_State:
                                        {
                                            ccbParameters.RedundantCcbOfflineDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++paramItr);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.Redundant_CCB_Runtime_Diagnostic_State:
                                        {
                                            ccbParameters.RedundantCcbRuntimeDiagnosticState = BitConverter.ToUInt32(responseApdu.ToArray(), ++paramItr);
                                            paramItr = paramItr + BYTE_FOUR - 1;
                                            break;
                                        }

                                    case CcbParameters.UD_ID_Of_The_Newly_Detected_I_O_Module:
                                        {
                                            ccbParameters.UdIdNewlyDetectedIoModule = responseApdu.GetRange(++paramItr, BYTE_SIX);
                                            paramItr = paramItr + BYTE_SIX - 1;
                                            break;
                                        }

                                    case CcbParameters.Master_CCB_Current_State:
                                        {
                                            // The raw byte is cast to CcbState with no range
                                            // check, so an undefined value is stored as it is.
                                            ccbParameters.MasterCcbCurrentState = (CcbState)responseApdu[++paramItr];
                                            break;
                                        }

                                    case CcbParameters.Master_CCB_Previous_State:
                                        {
                                            ccbParameters.MasterCcbPreviousState = (CcbState)responseApdu[++paramItr];
                                            break;
                                        }

                                    case CcbParameters.Redundant_CCB_Current_State:
                                        {
                                            ccbParameters.RedundantCcbCurrentState = (CcbState)responseApdu[++paramItr];
                                            break;
                                        }

                                    case CcbParameters.Redundant_CCB_Previous_State:
                                        {
                                            ccbParameters.RedundantCcbPreviousState = (CcbState)responseApdu[++paramItr];
                                            break;
                                        }

                                    case CcbParameters.Network_Initialization_State:
                                        {
                                            ccbParameters.NetworkInitializationState = (Link.Cob.LinkInterfaces.RingNetworkStatus)responseApdu[++paramItr];
                                            break;
                                        }

                                    default:
                                        // An unknown ID consumes only its own byte, so the byte
                                        // after it is read as the next ID.
                                        continue;
                                }
                            }

                            // The same Ccb object is stored after every successful parse and still
                            // holds any fields set by earlier replies that this reply did not
                            // include.
                            parsedResponse[CommandResponseDesc.PARSED_DATA] = ccbParameters;
                        }
                        else
                        {
                            // A non-success status is passed through as the response code, and no
                            // parsed data is stored.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        // Only the response code is set here; the result type is not changed.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.UnidentifiedResponse;
                    }
                }
                else
                {
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.UnidentifiedResponse;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = (int)CommandResponseResult.CommandExecutionFailure;
                }

                // status is true whenever nothing threw, even on the unidentified and failure
                // branches, so callers learn the outcome from CMD_RESPONSE_CODE.
                status = true;
            }
            catch (Exception e)
            {
                // After an exception, status stays false and no response code is written here.
                LinkTraceLog.WriteLine("AdlCcbDetailStatus.ParseResponseApdu " + e.Message + e.StackTrace);
            }

            return status;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary> Verify Command Code </summary>
        /// <param name="responseApdu"> response byte array</param>
        /// <returns> Is successful Response </returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool status = false;
            try
            {
                // Compares against the fixed reply code rather than CommandCode. A reply shorter
                // than four bytes makes BitConverter throw, and the method then logs the error and
                // returns false.
                if (BitConverter.ToUInt16(responseApdu.ToArray(), BYTE_TWO) == COMMAND_ANSC_CCB_STATUS_RESP)
                {
                    status = true;
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine("AdlCcbDetailStatus.VerifyCommandCode " + e.Message + e.StackTrace);
            }

            return status;
        }
        #endregion
    }
}
