/*
 * Builds the request that fetches file information and decodes the reply into an
 * ObjectDetailsForGetFileInfo. CreateApdu appends the two-byte command code to the shared apdu
 * buffer before handing it to the base class. ParseResponseApdu does its own CRC check and then
 * walks the reply at fixed offsets. Every outcome is reported through keys in parsedResponse, and
 * the method returns true only when the reply carried response code 0 and every field was read.
 */
using System;
using System.Collections.Generic;
using System.MessagingCE;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class GetFileInformationFetch : NscCommandApduBase
    {
        /// <summary>
        /// Written as a UInt16, so BitConverter emits exactly two bytes for it.
        /// </summary>
        private const UInt16 COMMAND_CODE_ANSC_GET_FILE_INFO_FETCH_REQ = 0x26;

        /// <summary>
        /// Index of the response code byte in the reply; the file fields follow it, starting with
        /// the file ID at index 5.
        /// </summary>
        const int DATA_OFFSET = 0x04;

        const int FILE_SIZE_LENGTH = 0x04;

        const int FILE_TIME_STAMP_LENGTH = 0x07;

        const int FILE_CRC_LENGTH = 0x04;

        public GetFileInformationFetch(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            CommandCode = COMMAND_CODE_ANSC_GET_FILE_INFO_FETCH_REQ;
        }

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // No CRC is requested for the outgoing request; the command bytes must be in apdu
            // before base.CreateApdu runs, which is why the add comes before the return.
            CrcRequired = RequiredCrc.None;
            
            //Create APDU message to fetch the file information
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_GET_FILE_INFO_FETCH_REQ));
            
            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool isResponseParsed = false;
            ObjectDetailsForGetFileInfo objectDetailsForGetFileInfo;
            objectDetailsForGetFileInfo = new ObjectDetailsForGetFileInfo();

            try
            {
                // iOffset is advanced past each field in turn: the file ID, then 4 size bytes, 7
                // timestamp bytes and 4 CRC bytes, so each field starts at the sum of the lengths
                // before it.
                int iOffset = DATA_OFFSET;

                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.LINK_CMD_NSC_FILE_ADD_REQ;
                if (CRC.VerifyCRC32(responseApdu))
                {
                    // Any nonzero byte here is treated as a refusal and passed back unchanged as
                    // the response code.
                    ResponseCode = Convert.ToInt32(responseApdu[iOffset]);

                    if (ResponseCode == 0)
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_TYPE_SUCCESS;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                        //To Get File ID
                        iOffset++;
                        objectDetailsForGetFileInfo.FileId = responseApdu[iOffset];

                        //To Get File Size
                        iOffset += Message.BYTE_ONE;
                        // GetRange throws if the reply is shorter than this layout; the catch
                        // below then reports an unknown response and returns false.
                        byte[] fileSizeBuffer = responseApdu.GetRange(iOffset, FILE_SIZE_LENGTH).ToArray();
                        objectDetailsForGetFileInfo.FileSize = ResponseParser.ExtractInt32(fileSizeBuffer);

                        //To Get FileTimeStamp
                        iOffset += FILE_SIZE_LENGTH;
                        byte[] fileTimeStampBuffer = responseApdu.GetRange(iOffset, FILE_TIME_STAMP_LENGTH).ToArray();
                        objectDetailsForGetFileInfo.FileTimeStamp = ResponseParser.ExtractDateTime(fileTimeStampBuffer);

                        //To Get FileCRC
                        iOffset += FILE_TIME_STAMP_LENGTH;
                        byte[] fileCRCBuffer = responseApdu.GetRange(iOffset, FILE_CRC_LENGTH).ToArray();
                        // The CRC is kept as its raw 4 bytes, not converted to a number.
                        objectDetailsForGetFileInfo.FileCRC = fileCRCBuffer;

                        //Assign it to parsed response
                        parsedResponse[CommandResponseDesc.PARSED_DATA] = objectDetailsForGetFileInfo;

                        isResponseParsed = true;
                    }
                    else
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_NACK;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {
                    // A CRC mismatch stops parsing before any field is read, so PARSED_DATA stays
                    // unset.
                    ResponseCode = (int)CommandResponseResult.CMD_RESP_CRC_VERIFICATION_FAILED;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_CRC_VERIFICATION_FAILED;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("GetFileInformationFetch.ParseResponseApdu " + ex.Message + ex.StackTrace);
                isResponseParsed = false;
                // Any failure in the steps above lands here, for example a short reply; result
                // type entries written before the failure are left as they were.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.CMD_RESP_UNKNOWN;
            }
            return isResponseParsed;
        }
    }
}
