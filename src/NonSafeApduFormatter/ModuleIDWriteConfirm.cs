using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This command is used to confirm that the
    /// written module ID is accepted into flash
    /// </summary>
    public class ModuleIDWriteConfirm : NscCommandApduBase
    {
        /// <summary>
        /// Command Request Code
        /// </summary>
        const UInt16 ANSC_ACCEPT_MODULE_ID_FLASH_REQ = 0x003B;

        /// <summary>
        /// Command Response Code
        /// </summary>
        const UInt16 ANSC_ACCEPT_MODULE_ID_FLASH_RESP = 0x803B;

        /// <summary>
        /// Confirm
        /// </summary>
        Byte bConfirm;

         /// <summary>
        ///Constructor to Create the ModuleIDWriteConfirm for sending req packet to Micro with the confirmation value
        ///</summary>
        /// <param name="parameter"></param>   
        public ModuleIDWriteConfirm(IDataProvider parameter)
            : base(parameter)
        {
            // Convert.ToByte throws OverflowException here at construction for a value outside 0
            // to 255. A null value converts to 0.
            CommandCode =ANSC_ACCEPT_MODULE_ID_FLASH_REQ;
            
            bConfirm = Convert.ToByte(parameter[CcbCommandParameters.DATA]);

            
        }
        /// <summary>
        /// Creates Serial Port packet Format using DeviceCommand details.
        /// </summary>
        /// <returns>List containing the SPI packet.</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            //Command Code
            apdu.AddRange(BitConverter.GetBytes(CommandCode));

            //Confirmation
            apdu.Add(bConfirm);
       
            // The request frame is the two-byte command code followed by the confirm byte. The CRC
            // type must be set before base.CreateApdu frames it.
            CrcRequired = RequiredCrc.NonSafeCrc32;
            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parses the SPI packet Response and extract parsed 
        /// </summary>
         /// <param name="responseApdu">Response Apdu List</param>
        /// <param name="parsedResponse">IDataProvider containing response data after parsing</param>
         /// <returns>True - success, False - failure</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool status = false;
            int waitCycleOffset = 0;

            int waitInterval = 0;
            try
            {
                // Both values must be switched to the response form before the base parse and
                // VerifyCommandCode compare against them.
                CrcRequired = RequiredCrc.NonSafeCrc32;

                CommandCode = ANSC_ACCEPT_MODULE_ID_FLASH_RESP;

               parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.SetModuleId;

                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    //Verify the Command Code received 
                    status = true;
                    // status is already true here, and only the branches below that fail clear it.
                    if (VerifyCommandCode(responseApdu))
                    {
                         // The single byte after the command code decides between pending, success
                         // and failure.
                         ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        //Test Status of CMD_RESULT
                        if (ResponseCode == (int)CCBSFResponseCodes.PENDING_RESPONSE)
                        {
                            // A pending reply still returns true. The caller receives a wait time
                            // instead of a final result.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Pending;

                            //Determine the wait period after which read response has to be sent
                            waitCycleOffset = FieldOffsetValues.OFFSET_FIELD4;
                            // The wait is a one-byte cycle count at OFFSET_FIELD4, scaled by
                            // WAIT_CYCLE. For example, a count of 5 stores 5 × WAIT_CYCLE under
                            // CMD_WAITDELAY_TIME.
                            waitInterval = ResponseParser.ExtractInt32(responseApdu.GetRange(waitCycleOffset, 1).ToArray());
                            waitInterval *= CcbCommandParameters.WAIT_CYCLE;
                            parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitInterval;

                        }
                        else if (ResponseCode == (int)CommandResponseCode.Success)
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;
                        }
                        else
                        {
                            // Any code other than pending or success returns false with the raw
                            // code.
                            status = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;

                        }
                    }
                    else
                    {
                        status = false;
                        // A command-code mismatch is reported as Invalid.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.Invalid;
                    }
                }
                else
                {
                    status = false;
                }
            }
            catch (Exception ex) 
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                status = false;
                // A truncated frame ends here, for example when the wait byte is missing on a
                // pending reply.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Indeterminate;

                
            }

            return status;
        }

        /// <summary>
        /// This function is used to Command Code received in the response
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {

            bool cmdStatus = false;
            if ((BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode))
            {
                cmdStatus = true;
            }
            return cmdStatus;
        }
    }
}
