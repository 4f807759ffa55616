/*
 * Requests a snapshot of the system tree and unpacks the reply into many parsedResponse entries:
 * the CCB pair, the master PSU, four local PSU channels and the list of free I/O modules.
 * CreateApdu writes the two-byte command code and a four-byte application ID and asks for a
 * non-safe CRC32. ParseResponseApdu switches CommandCode to 0x802F and checks the command code
 * bytes itself. It then reads the body strictly in order with one moving pointer, so each field's
 * position depends on all the fields before it. It returns true only when the whole body was read
 * with response code 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscReadSystemSnapshot : NscCommandApduBase
    {
        #region Private Members
        private const UInt16 COMMAND_CODE_ANSC_SYSTREE_REQ = 0x2F;
        private const UInt16 COMMAND_CODE_ANSC_SYSTREE_RESP = 0x802F;
        /// <summary>
        /// Sent as four bytes after the command code, because BitConverter.GetBytes on an int
        /// yields four bytes in machine order.
        /// </summary>
        private int iApplicationID = 100;
        #endregion

        #region Constructor
        public NscReadSystemSnapshot(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            CommandCode = COMMAND_CODE_ANSC_SYSTREE_REQ;
        }
        #endregion

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                // CrcRequired must be set before base.CreateApdu runs, since that call builds the
                // final message from apdu.
                CrcRequired = RequiredCrc.NonSafeCrc32;

                apdu.AddRange(BitConverter.GetBytes(CommandCode));
                apdu.AddRange(BitConverter.GetBytes(iApplicationID));
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool isResponseParsed = false;
            int responseParserPtr = 0;
            List<IoModule> lstIoModules = new List<IoModule>();
            int iFreeModuleCount = 0;
            try
            {
                CrcRequired = RequiredCrc.NonSafeCrc32;
                // VerifyCommandCode compares against CommandCode, so it must hold the response
                // code first; after this, a later CreateApdu on the same instance would write
                // 0x802F.
                CommandCode = COMMAND_CODE_ANSC_SYSTREE_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.LINK_CMD_SYSTEM_SNAPSHOT;

                // The base parser is not called here, so this command code check is the first
                // validation applied to the reply.
                if (VerifyCommandCode(responseApdu))
                {
                    ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                    LinkTraceLog.WriteLine("Response Code: " + ResponseCode);

                    if (ResponseCode == 0)
                    {
                        //CCB Data
                        parsedResponse[CcbCommandParameters.SESSION_ID] = responseApdu[0];
                        // The session and transaction IDs are echoed back in the first two bytes
                        // of the reply.
                        parsedResponse[CcbCommandParameters.TRANSACTION_ID] = responseApdu[1];

                        // Body layout from OFFSET_FIELD4, with U = MODULE_UDID_BYTE_COUNT: master
                        // CCB UDID (U) and status (1), redundant CCB UDID (U) and status (1),
                        // redundancy mode (1), master PSU ID (1), UDID (U) and status (1), four
                        // local PSU ID/state pairs (8), free module count (1), then U + 10 bytes
                        // per module. The fixed part is therefore 3U + 15 bytes. The UDIDs are
                        // stored as GetRange copies.
                        responseParserPtr = FieldOffsetValues.OFFSET_FIELD4;
                        //To read MasterCCB_Udid
                        parsedResponse[CommandResponseDesc.MASTER_CCB_UDID] = responseApdu.GetRange(responseParserPtr, LinkConstants.MODULE_UDID_BYTE_COUNT);
                        responseParserPtr += LinkConstants.MODULE_UDID_BYTE_COUNT;

                        //To read MasterCCB_Status
                        parsedResponse[CommandResponseDesc.MASTER_CCB_STATUS] = responseApdu[responseParserPtr];
                        responseParserPtr++;

                        //To read RedundantCCB_Udid
                        parsedResponse[CommandResponseDesc.REDUNDANT_CCB_UDID] = responseApdu.GetRange(responseParserPtr, LinkConstants.MODULE_UDID_BYTE_COUNT);
                        responseParserPtr += LinkConstants.MODULE_UDID_BYTE_COUNT;

                        //To read RedundantCCB_Status
                        parsedResponse[CommandResponseDesc.REDUNDANT_CCB_STATUS] = responseApdu[responseParserPtr];
                        responseParserPtr++;

                        //To read Redundancy Mode
                        parsedResponse[CommandResponseDesc.CCB_REDUNDANCY_MODE] = responseApdu[responseParserPtr];
                        responseParserPtr++;

                        //To Read Master Chassis PSU ID
                        parsedResponse[CommandResponseDesc.MASTER_PSU_ID] = responseApdu[responseParserPtr++];

                        //To Read Master Chassis PSU UDID
                        parsedResponse[CommandResponseDesc.MASTER_PSU_UDID] = responseApdu.GetRange(responseParserPtr, LinkConstants.MODULE_UDID_BYTE_COUNT);
                        responseParserPtr += LinkConstants.MODULE_UDID_BYTE_COUNT;

                        //To Read Master Chassis PSU Status
                        parsedResponse[CommandResponseDesc.MASTER_PSU_STATUS] = responseApdu[responseParserPtr++];

                        //To Read Local(Own) Chassis PSU Ids
                        LocalPsu localPsu;
                        List<LocalPsu> lstLocalPsu = new List<LocalPsu>();

                        // Exactly four local PSU entries are read, two bytes each: the channel ID,
                        // then the state.
                        for (int psuCount = 0; psuCount < 4; psuCount++)
                        {
                            localPsu = new LocalPsu();
                            localPsu.PsuChannelId = responseApdu[responseParserPtr++];
                            // The state byte is turned into its decimal string and parsed as the
                            // ChannelStates value with that number.
                            localPsu.PsuChannelState = (ChannelStates)Enum.Parse(typeof(ChannelStates), responseApdu[responseParserPtr++].ToString(), true);
                            lstLocalPsu.Add(localPsu);
                        }

                        parsedResponse[CommandResponseDesc.LOCAL_PSU_LIST] = lstLocalPsu;


                        //To Read Free Module Count
                        iFreeModuleCount = responseApdu[responseParserPtr];
                        // The count is a single byte, so at most 255 modules are announced; a
                        // count larger than the remaining data makes a later read throw, which
                        // ends in the catch.
                        responseParserPtr++;

                        /*Get Each IOModule Details*/


                        IoModule ioModule;
                        // Each module takes U + 10 bytes: ID, UDID, state, then four channel
                        // ID/state pairs. Example: with 2 modules the loop consumes 2U + 20 bytes
                        // after the count.
                        for (int iFreeModuleCounter = 0; iFreeModuleCounter < iFreeModuleCount; iFreeModuleCounter++)
                        {
                            ioModule = new IoModule();
                            List<PhysicalChannel> lstphysicalChannel = new List<PhysicalChannel>();

                            ioModule.ModuleID = (int)responseApdu[responseParserPtr];
                            responseParserPtr++;
                            ioModule.UDID = responseApdu.GetRange(responseParserPtr, LinkConstants.MODULE_UDID_BYTE_COUNT);
                            responseParserPtr += LinkConstants.MODULE_UDID_BYTE_COUNT;
                            int tempModuleState = responseApdu[responseParserPtr];
                            // Only the low four bits carry the module state; for example, a byte
                            // of 0x23 becomes 3 before it is parsed as ModuleState.
                            tempModuleState = tempModuleState & 15;
                            ioModule.State = (ModuleState)Enum.Parse(typeof(ModuleState), tempModuleState.ToString(), true);
                            responseParserPtr++;

                            // Every module carries exactly four physical channels, which keeps the
                            // per-module size fixed.
                            for(int physicalCounter = 0; physicalCounter < 4; physicalCounter++)
                            {
                                PhysicalChannel physicalChannel = new PhysicalChannel();

                                physicalChannel.PhysicalChannelID = responseApdu[responseParserPtr];
                                responseParserPtr++;
                                physicalChannel.ChannelState = (ChannelStates)Enum.Parse(typeof(ChannelStates), responseApdu[responseParserPtr].ToString(), true);
                                responseParserPtr++;

                                lstphysicalChannel.Add(physicalChannel);
                            }
                            ioModule.PhysicalChannels = lstphysicalChannel;

                            lstIoModules.Add(ioModule);
                        }

                        // An empty list is stored when the free module count is 0, and the call
                        // still succeeds.
                        parsedResponse[CommandResponseDesc.PARSED_DATA] = lstIoModules;

                        isResponseParsed = true;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                    }
                    else
                    {
                        isResponseParsed = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        // A nonzero response code is passed back unchanged and flagged as a NACK;
                        // no snapshot fields are read.
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_NACK;
                    }
                }
                else
                {
                    isResponseParsed = false;
                    // Both the response code and the result type record the mismatch.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CMD_RESP_CMDCODE_VERFICATION_FAILED;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_CMDCODE_VERFICATION_FAILED;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                isResponseParsed = false;
                // Any exception, such as a reply shorter than the layout, leaves entries written
                // so far in place, reports unknown with a NACK and returns false.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.CMD_RESP_UNKNOWN;
                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_NACK;
            }
            return isResponseParsed;
        }

        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool isCmdCodeVerified = false;

            try
            {
                // An exception here, such as a reply shorter than the command code field, is
                // logged and treated as a mismatch.
                if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
                    isCmdCodeVerified = true;
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            return isCmdCodeVerified;
        }
    }
}
