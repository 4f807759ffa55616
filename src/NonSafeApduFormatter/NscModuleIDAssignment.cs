/*
 * Sends a module its ID, addressed by UDID, and decodes the module's confirmation. The request is
 * the two-byte command code 14, the UDID bytes and one module-ID byte, framed by base.CreateApdu
 * with CRC32. Parsing first runs the base check, then matches the response command code 32782
 * (0x800E, the request code with its top bit set). It then reads the response code and, on
 * success, unscrambles the 6-byte UDID and the ID byte into a ModuleDetails stored under
 * PARSED_DATA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Implements the ANSC_NSC_WRITE_MODULE_ID_FLASH_REQ and ANSC_NSC_WRITE_MODULE_ID_FLASH_RESP 
    /// </summary>
    public class NscModuleIDAssignment : NscCommandApduBase
    {

        #region Defines 

        private const ushort COMMAND_ANSC_WRITE_MODULE_ID_FLASH_REQ = 14;
        private const ushort COMMAND_ANSC_WRITE_MODULE_ID_FLASH_RESP = 32782;


        #endregion

        #region Variables

        /// <summary>
        /// Set from MODULE_ID at construction and overwritten with the ID decoded from a successful
        /// reply.
        /// </summary>
        private byte bModuleID;
        /// <summary>
        /// UDID_COUNT and MODULE_COUNT together give the 7 scrambled bytes read from the reply.
        /// </summary>
        private int UDID_COUNT = 6;
        private int MODULE_COUNT = 1;
        private List<byte> udid;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for Module ID Assignment
        /// </summary>
        /// <param name="parameter"></param>
        public NscModuleIDAssignment(IDataProvider parameter) :
            base(parameter)
        {
            CommandCode = COMMAND_ANSC_WRITE_MODULE_ID_FLASH_REQ;

            // MODULE_UDID must hold a List<byte>, and Convert.ToByte on MODULE_ID throws
            // OverflowException for values above 255.
            udid = (List<byte>)parameter[CcbCommandParameters.MODULE_UDID];
            bModuleID = Convert.ToByte(parameter[CcbCommandParameters.MODULE_ID]);
        }

        #endregion

        #region CreateApdu

        /// <summary>
        /// Create APDU
        /// </summary>
        /// <param name="formationType"></param>
        /// <returns></returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                //Add command code
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
                apdu.AddRange(udid);
                apdu.Add(bModuleID);
                CrcRequired = RequiredCrc.NonSafeCrc32;
            }
            catch (Exception ex)
            {
                // Errors above are logged but not rethrown, so base.CreateApdu still runs on
                // whatever bytes were appended.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }

            return base.CreateApdu(formationType);
        }

        #endregion CreateApdu

        #region ParseResponseApdu
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool returnValue = false;
            int paddingOffset = 0;



            try
            {
                // The CRC mode and the expected command code are switched to their response values
                // before the base parse and VerifyCommandCode run.
                CrcRequired = RequiredCrc.NonSafeCrc32;
                CommandCode = COMMAND_ANSC_WRITE_MODULE_ID_FLASH_RESP;
                // Command response code
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_WRITE_MODULE_ID_FLASH;

                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // true is set ahead of the checks and cleared by each failing branch below.
                    returnValue = true;
                    // Verify Command code
                    if (VerifyCommandCode(responseApdu))
                    {
                        //Extract & Verify success
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        if (ResponseCode == (int)ResponseCodes.SUCCESS)
                        {
                            paddingOffset = FieldOffsetValues.OFFSET_FIELD4;

                            // The 7 bytes at OFFSET_FIELD4 are XOR-processed and reversed, then
                            // appended after the header so the same offsets still apply.
                            IList<byte> paddedUdid = responseApdu.GetRange(paddingOffset, UDID_COUNT + MODULE_COUNT);

                            paddedUdid = DiverseUtility.exculsiveOR(paddedUdid.ToArray());
                            paddedUdid = DiverseUtility.reverseByteArray(paddedUdid.ToArray());

                            List<byte> unPaddedUdidSequence = responseApdu.GetRange(0, paddingOffset);
                            unPaddedUdidSequence.AddRange(paddedUdid);

                            // Example: with F as OFFSET_FIELD4, the UDID is bytes F to F+5 of the
                            // rebuilt list and the module ID is byte F+6.
                            List<byte> udid = unPaddedUdidSequence.GetRange(paddingOffset, UDID_COUNT);
                            paddingOffset += UDID_COUNT;
                            bModuleID = unPaddedUdidSequence[paddingOffset];

                            ModuleDetails channelModuleDetails = new ModuleDetails();
                            channelModuleDetails.ID = bModuleID;
                            channelModuleDetails.UDID = udid;

                            parsedResponse[CommandResponseDesc.PARSED_DATA] = channelModuleDetails;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;

                        }

                        else
                        {
                            returnValue = false;
                            // Any non-success response code returns false and passes the raw code
                            // through.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        returnValue = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.INVALID_COMMANDCODE;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                returnValue = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.OPERATION_EXCEPTION;
            }

            return returnValue;
        }


        /// <summary>
        /// Reads COMMAND_CODE_SIZE bytes at COMMAND_CODE_OFFSET as a UInt16 in machine byte order
        /// and compares the value with CommandCode. A reply too short for this is logged and gives
        /// false.
        /// </summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool returnValue = false;

            try
            {
                if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
                {
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }

            return returnValue;
        }
        #endregion ParseResponseApdu
    }

}
