using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    //Not-Safe Command (NSC) class to be used to support ADU state change
    //It contains the details/APDU format on how to communicate with the peripheral ADU
    internal class NscChangeCcbStateRequest : NscCommandApduBase
    {
        #region Constants
        //Command code for set state
        private const ushort COMMAND_CODE_ANSC_CHANGE_STATE_REQ = 0x1a ;//26 - Request
        //Command code for set state response
        private const ushort COMMAND_CODE_ANSC_CHANGE_STATE_RESP = 0x801a; //32794- Response
        #endregion
       
        /// <summary>
        /// All five fields are narrowed with Convert.ToByte in the constructor, so a value above
        /// 255 throws OverflowException there, before any APDU is built.
        /// </summary>
        private byte bObjectType;
        private byte bSessionId;
        private byte bTransactionId;
        private byte bObjectId;
        private byte moduleState;

        //List used to store all the bytes of ccb message
        private List<byte> ccbMessage;

        public NscChangeCcbStateRequest(IDataProvider cmdParameters) : 
            base(cmdParameters)
        {
            bSessionId = Convert.ToByte(cmdParameters[CcbCommandParameters.SESSION_ID]);
            bTransactionId = Convert.ToByte(cmdParameters[CcbCommandParameters.TRANSACTION_ID]);
            bObjectType = Convert.ToByte(cmdParameters[CcbCommandParameters.OBJECT_TYPE]);
            bObjectId = Convert.ToByte(cmdParameters[CcbCommandParameters.OBJECT_IDENTIFIER]);
            moduleState = Convert.ToByte(cmdParameters[CcbCommandParameters.MODULE_STATE]);            		
        }

        /// <summary>
        /// This function takes envelope & payload information to create command APDU 
        /// that is sent to the device
        /// </summary>
        /// <returns>command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                // The message is 7 bytes: session id, transaction id, command code (2 bytes),
                // object type, object id and state. For example, code 0x1A is written as 0x1A 0x00
                // on little-endian platforms.
                ccbMessage = new List<byte>();

                 //add the session ID
                ccbMessage.Add(bSessionId);

                //add the ransaction ID
                ccbMessage.Add(bTransactionId);

                //Add the commandCode
                ccbMessage.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_CHANGE_STATE_REQ));

                ccbMessage.Add(bObjectType);
                ccbMessage.Add(bObjectId);
                
                ccbMessage.Add(moduleState);
                
            }
            catch (Exception ex)
            {                
                // The error is logged and not rethrown, so a partial message can be returned.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
               
            }
            return ccbMessage;
        }

        /// <summary>
        /// Parses the SPI byte message and extracts the data. Also it calculates & verifies the CRC if present.
        /// </summary>
        /// <param name="responseApdu">response bytes from the device</param>
        /// <param name="parsedResponse">will be updated with parse result</param>
        /// <returns>status of the parse</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
                                               ref IDataProvider parsedResponse)
        {
            bool bRetValue = false;
            int extendedWaitTime = 0;

            // CommandCode is set before the try so that VerifyCommandCode compares against 0x801A
            // even if the base parse throws later.
            CommandCode = COMMAND_CODE_ANSC_CHANGE_STATE_RESP;

            parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.SetCcbState;
            try
            {
                //If command after setting device state need to call 'SPI Send Result', call
                //the result command and provide appropriate time out mentioned in the 
                //change state response.
                 if( base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse) == true)
                 {
                     // The result is set true once the base check passes, and each failure branch
                     // below sets it back to false.
                     bRetValue = true;
                     if (VerifyCommandCode(responseApdu))
                     {
                         // Success here is BooleanResponseCodes.True, and CMD_RESPONSE_CODE is
                         // stored as a CommandResponseCode. On failure, the raw int is stored
                         // instead.
                         ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                         //If there is extended wait time, it will be extracted and sent along with the response code
                         if (ResponseCode == (int)BooleanResponseCodes.True)
                         {
                             parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (CommandResponseCode)ResponseCode;
                             //Only if there is the presence of extended wait time in the offset 5 of responseData, parse it.
                             if (responseApdu.Count > FieldOffsetValues.OFFSET_FIELD4)
                             {
                                 // The byte holds a number of cycles. For example, 3 cycles give a
                                 // delay of 3 * WAIT_CYCLE.
                                 extendedWaitTime = Convert.ToInt32(responseApdu[FieldOffsetValues.OFFSET_FIELD4]);
                                 //Multiply the extracted cycles by the wait time per cycle
                                 parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] =
                                     CcbCommandParameters.WAIT_CYCLE * extendedWaitTime;
                             }  
                         }
                         else
                         {
                             bRetValue = false;
                             parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                         }                      
                     }
                     else
                     {
                         //verifyCommandCode failed
                         bRetValue = false;
                         parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.WRONG_CMD_RES_RCVD;
                     }
                 }
                 else
                 {
                     //CRC fail or wrong command response received 
                     bRetValue = false;
                 }
            }
            catch (Exception ex)
            {                
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
               
                bRetValue = false;//indicates parse unsuccessful

                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.PARSE_FAIL;
            }

            return (bRetValue);
        }

        /// <summary>
        /// Verifies whether the command response is correct or not.
        /// </summary>
        /// <param name="responseApdu">Contains the response apdu recieved from the ccb</param>
        /// <returns>whether command response is correct or not.</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool bRetValue = false;

            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) ==
                   CommandCode)
                bRetValue = true;

            return bRetValue;

        }
    }
}
