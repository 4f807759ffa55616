/*
 * Builds a module-parameter read request as one byte per requested parameter id, and parses the
 * reply into a list of id/value pairs. The constructor captures the command details and the
 * request type. CreateApdu and ParseResponseApdu both read those and write into inherited members
 * such as ccbMessage, ResponseCode, ParameterID, CurrentParameterOffset and ParameterValueList, so
 * an instance holds the state of its last call. Parsing takes one of two paths: a wait-time reply
 * read without a CRC check, or a CRC32-checked data reply.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.Linq;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    class NscModuleParamRead : NscDigitalOutputRead
    {
        private DataProvider cmdDetails;
        private ReadRequestType readReqType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdParameters"></param>
        public NscModuleParamRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The cast needs a DataProvider, not just any IDataProvider; any other implementation
            // throws InvalidCastException here.
            cmdDetails = (DataProvider)cmdParameters;
            // The request type chosen here decides which reply layout ParseResponseApdu expects.
            readReqType = (ReadRequestType)cmdParameters[CcbCommandParameters.READEREQTYPE];
        }


        public override List<byte> CreateApdu()
        {

            try
            {
                List<int> lstParameterId;
                ccbMessage = new List<byte>();
                lstParameterId = new List<int>();
                lstParameterId = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
                // Each id becomes one byte, in list order. An empty list gives an empty message,
                // and Convert.ToByte throws OverflowException for an id outside 0 to 255.
                for (int index = 0; index < lstParameterId.Count; index++)
                {
                    ccbMessage.Add(Convert.ToByte(lstParameterId[index]));
                }


            }


            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // Unlike ParseResponseApdu, a failure here is logged and then passed on to the
                // caller.
                throw;
            }
            return ccbMessage;
        }

        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            bool result = false;
            byte[] intValue;

            int index = 0;
            int noOfParameter;
            int commandWaitTime;

            try
            {

                // Reset on every call so that entries from an earlier reply are not carried over.
                ParameterValueList = new List<ParameterIdValue>();
                List<ParameterIdValue> lstTempParameterIdValue = new List<ParameterIdValue>();
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_READ_MODULE_PAR;
                // For a wait-time request only the result code at offset 4 and the byte after it
                // are read, and no CRC check is made on this path.
                if (readReqType == ReadRequestType.GetCommandWaitTime)
                {
                    const int RESPONSEINDEX_CHANNELPARAMREAD = 4;
                    index = RESPONSEINDEX_CHANNELPARAMREAD;

                    ResponseCode = Convert.ToInt32(spiResponse[index]);
                    if (ResponseCode == Convert.ToInt32(EnumApduResults.WAIT_REPLY))
                    {
                        result = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;
                        // The wait time is the byte after the result code multiplied by
                        // WAIT_CYCLE; a byte of 3 gives 3 × WAIT_CYCLE.
                        commandWaitTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[index + 1]);
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = commandWaitTime;

                    }
                    else
                    {
                        // Any code other than WAIT_REPLY returns false with only the raw code
                        // stored, and CMD_RESULT_TYPE is left unset.
                        result = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else if (CRC.VerifyCRC32(spiResponse))
                {

                    const int RESULTINDEX = 4;
                    index = RESULTINDEX;

                    ResponseCode = Convert.ToInt32(spiResponse[index]);

                    if (ResponseCode == Convert.ToInt32(EnumApduResults.SUCCESS_NSC))
                    {
                        result = true;
                        // Layout after the result code at 4: the parameter count is at 5, the two
                        // bytes at 6 and 7 are stepped over without their values being used, and
                        // the first parameter id is at 8.
                        noOfParameter = Convert.ToInt32(spiResponse[index += 1]);
                        Convert.ToInt32(spiResponse[index += 1]);
                        Convert.ToInt32(spiResponse[index += 1]);

                        for (int paramCount = 0; paramCount < noOfParameter; paramCount++)
                        {
                            ParameterIdValue parameterIDValue = new ParameterIdValue();
                            if (paramCount == 0)
                            {
                                // The offset is seeded once from index (8) and then advanced entry
                                // by entry, so entries are read back to back: id at 8, value at 9
                                // to 70, next id at 71.
                                CurrentParameterOffset = ++index;
                            }

                            //Get parameter id
                            //Note : Here we are ignoring if last index.
                            parameterIDValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);

                            ParameterID = parameterIDValue.ParameterId;
                            // Only id 8 is decoded. Any other id adds no entry and moves the
                            // offset past its id byte only, so the next id is read from the byte
                            // that follows.
                            switch (ParameterID)
                            {
                                case 8: //Module Tag name

                                    // The value is a fixed 62-byte field. GetRange throws if fewer
                                    // than 62 bytes remain, and that ends in the catch below with
                                    // GENERAL_ERROR.
                                    intValue = spiResponse.GetRange(CurrentParameterOffset, 62).ToArray();

                                    // When ExtractBoolEnum returns EnumMisc.INVALID for the field,
                                    // the value is stored as an empty string instead of being
                                    // decoded.
                                    if (ResponseParser.ExtractBoolEnum(intValue) != (int)EnumMisc.INVALID)
                                    {
                                        parameterIDValue.Value = ResponseParser.ExtractString(intValue);
                                    }
                                    else
                                    {
                                        parameterIDValue.Value = string.Empty;
                                    }

                                    result = true;
                                    CurrentParameterOffset += 62;
                                    ParameterValueList.Add(parameterIDValue);
                                    break;

                            }

                            //Continue the loop till end.
                        }
                        // A success code returns true and the list even when it holds no entries,
                        // for example when the count byte is 0.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;

                    }
                    else
                    {
                        // On failure the device code is reported, with FAILED in both PARSED_DATA
                        // and CMD_RESULT_TYPE.
                        result = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;

                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.FAILED;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.FAILED;
                    }
                }
                else
                {
                    result = false;
                    // On a CRC mismatch, CRC_CHECK_FAILED is stored as the response code, the
                    // result type and the parsed data.
                    ResponseCode = (int)CommandResponseResult.CRC_CHECK_FAILED;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_CHECK_FAILED;

                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CRC_CHECK_FAILED;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an index past the end of a short reply, is logged and
                // becomes a false result with GENERAL_ERROR instead of being rethrown.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                result = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.GENERAL_ERROR;

            }
            return (result);
        }


    }

}
