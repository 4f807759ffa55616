/*
 * Builds the request that asks for information on one file by ID, and reads the device's reply.
 * The constructor captures the file ID and the request code. CreateApdu appends the two-byte code
 * and the ID, then lets the base class finish the frame. ParseResponseApdu turns the status byte
 * at index 4 and the wait-cycle byte after it into result, response code and wait delay entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This class contains the details/APDU format on how to communicate get fileinformation to ccb cms module
    /// </summary>
    public class GetFileInformation : NscCommandApduBase
    {
        #region constants
        /// <summary>
        /// BitConverter.GetBytes on a ushort writes this as two bytes in the machine's byte order.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_GET_FILE_INFO_REQ = 0x25; //37
        private const int DATA_OFFSET = 4;
        #endregion

        private byte fileID;

        public GetFileInformation(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // Convert.ToByte throws for values outside 0 to 255, and this runs outside any try, so
            // such a value fails construction.
            fileID = Convert.ToByte(cmdParameters[CcbCommandParameters.FILE_ID]);
            CommandCode = COMMAND_CODE_ANSC_GET_FILE_INFO_REQ;
        }

        /// <summary>
        /// Form the command APDU based on the specification
        /// </summary>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            //set crc required as none.
            CrcRequired = RequiredCrc.None;

            
            // CrcRequired is set to None just above, so no checksum is appended for this request.
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_GET_FILE_INFO_REQ));
           
            apdu.Add(fileID);

            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
                                               ref IDataProvider parsedResponse)
        {
            bool bRetValue = false;
            try
            {
                int iOffSetIndex = DATA_OFFSET;

                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.GetFileInfo;
                // Index 4 holds the status byte, and the post-increment moves iOffSetIndex to 5,
                // where the wait-cycle count sits.
                ResponseCode = Convert.ToInt32(responseApdu[iOffSetIndex++]);

                //checks whether response is sucess then only parses the response
                if (ResponseCode == (int)BooleanResponseCodes.True)
                {
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SPI_DATA;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;                    
                    // The delay is the cycle count times WAIT_CYCLE, so a count byte of 3 gives 3
                    // × WAIT_CYCLE.
                    int  iWaitCycle = CcbCommandParameters.WAIT_CYCLE *
                                         (Convert.ToInt32(responseApdu[iOffSetIndex++]));
                    parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = iWaitCycle;
                    
                    bRetValue = true;
                    
                }
                else 
                {
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.STATUS_UNKNOWN;
                    // On any status other than True, the raw device code is passed back so the
                    // caller can tell failures apart.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode ;
                }               
            }
            catch (Exception ex)
            {                
                LinkTraceLog.WriteLine("GetFileInformation.ParseResponseApdu " + ex.Message + ex.StackTrace);
               
                // A reply shorter than six bytes on the success path, or shorter than five
                // otherwise, throws on indexing and ends up here as PARSE_FAIL.
                bRetValue = false;
                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.STATUS_UNKNOWN;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.PARSE_FAIL;
                
            }
            return bRetValue;
        }

    }
}
