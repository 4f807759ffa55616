/*
 * Builds a request that writes one numbered block of data to a file, and parses the device's
 * reply. The constructor reads the file id, block number and data bytes from the command
 * parameters. CreateApdu lays these out after the command code and has the base add a non-safe
 * CRC32, and ParseResponseApdu checks the reply's CRC32 before reading its result. A reply counts
 * as successful only when it asks the caller to wait, and the wait time is returned with it.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class WriteFileDataBlock : NscCommandApduBase
    {
        /// <summary>
        ///     Request Enumerator
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_WRITE_FILE_DATA_BLOCK_REQ = 39;
        

        private const int DATA_OFFSET = 4;
        private byte fileID;
        private ushort dataBlockNumber;
        private byte[] dataBytes;


                
        public WriteFileDataBlock(IDataProvider cmdParameters) : base(cmdParameters)
        {
            // Convert.ToByte and Convert.ToUInt16 throw for values outside 0 to 255 and 0 to
            // 65535, and the constructor does not catch these.
            fileID = Convert.ToByte(cmdParameters[CcbCommandParameters.FILE_ID]);
            dataBlockNumber =
                    Convert.ToUInt16(cmdParameters[CcbCommandParameters.FILE_DATA_BLOCK_NUMBER]);
            // Stored as given; a null array makes CreateApdu throw when it is appended.
            dataBytes = (byte[])cmdParameters[CcbCommandParameters.FILE_DATA_BYTES];
            CommandCode = COMMAND_CODE_ANSC_WRITE_FILE_DATA_BLOCK_REQ;
        }

        /// <summary>
        ///     Creates the NSC Write File Data Block within the set cob session request command
        /// </summary>
        /// <returns>NSC Write File Data Block within the set cob session request command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
                        
            // This request has the base add a non-safe CRC32.
            base.CrcRequired = RequiredCrc.NonSafeCrc32;
       

            // Layout: two command-code bytes, the file id, two block-number bytes in platform byte
            // order, then the data. Block 1 on a little-endian host is 01 00, and the body is 5
            // bytes plus the data length.
            this.apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_WRITE_FILE_DATA_BLOCK_REQ));
            this.apdu.Add(this.fileID);
            this.apdu.AddRange(BitConverter.GetBytes(this.dataBlockNumber));
            this.apdu.AddRange(this.dataBytes);

           return base.CreateApdu(formationType);     

        }

        /// <summary>
        ///     Parses the NSC Write File Data Block within the set cob session response command
        /// </summary>
        /// <param name="responseApdu">The Write File Data Block within the set cob session response command</param>
        /// <param name="parsedResponse">The parsed NSC Write File Data Block within the set cob session response command</param>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
            ref IDataProvider parsedResponse)
        {
            bool CompleteResponseSuccesful = false;



            try
            {
                // The result code is at offset 4, and the wait byte follows it.
                int RESULTINDEX = 4;

                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_WRITE_FILE_DATA_BLOCK;
                
                if (CRC.VerifyCRC32(responseApdu))
                {
                    ResponseCode = Convert.ToInt32(responseApdu[RESULTINDEX]);

                    // Only WAIT_REPLY counts as success; any other code, including a plain success
                    // code, goes to the failure branch.
                    if (ResponseCode == Convert.ToInt32(EnumApduResults.WAIT_REPLY))
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;

                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;

                          int iResultIndex;
                        iResultIndex = RESULTINDEX;
                        // A wait byte of 2 gives 2 × WAIT_CYCLE.
                        int commandWaitTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(responseApdu[++iResultIndex]);

                        parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = commandWaitTime;
                    
                   
                        CompleteResponseSuccesful = true;
                    }
                    else
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.FAILED;

                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {


                    // A CRC mismatch returns false with CRC_CHECK_FAILED stored under both keys.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CRC_CHECK_FAILED;

                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_CHECK_FAILED;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as a reply too short to reach offset 5, become false with
                // GENERAL_ERROR.
                LinkTraceLog.WriteLine("WriteFileDataBlock.ParseResponseApdu " + ex.Message + ex.StackTrace);
                CompleteResponseSuccesful = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.GENERAL_ERROR;

            }
            return (CompleteResponseSuccesful);
        }

       
    }
}
