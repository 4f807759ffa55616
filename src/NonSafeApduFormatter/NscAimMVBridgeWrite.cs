/*
 * Builds and parses the frames that write and read analog input module parameters. IDs 85 and 86
 * are handled here and any other ID is passed to the inherited analog input logic. The constructor
 * reads the write request type once and loads either ID/value pairs or a bare ID list. CreateApdu
 * branches on that same stored type. ParseResponseApdu checks the CRC, transforms the payload,
 * then walks one-byte IDs each followed by a four-byte value, using the shared ParameterID and
 * CurrentParameterOffset as it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscAimMVBridgeWrite : NscAnalogInputWrite
    {
        /// <summary>
        /// Held as the concrete DataProvider type, so the constructor throws InvalidCastException
        /// for any other IDataProvider implementation.
        /// </summary>
        DataProvider cmdDetails;
        List<ParameterIdValue> paramValues;
        WriteRequestType writeReqType;
        List<int> paramIdList;
        protected float BridgeCurrent { get; set; }

        public NscAimMVBridgeWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            cmdDetails = (DataProvider)cmdParameters;
            // The request type decides which list is loaded and which branch CreateApdu takes;
            // only one of paramValues and paramIdList is set per instance, and the other stays
            // null.
            writeReqType = (WriteRequestType)cmdDetails[CcbCommandParameters.WRITEREQTYPE];
            if (writeReqType == WriteRequestType.WRITE_MODIFYPARAMETERVALUE)
            {
                paramValues = new List<ParameterIdValue>();
                paramValues = (List<ParameterIdValue>)cmdDetails[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                paramIdList = new List<int>();
                paramIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
            }
        }

        public override List<byte> CreateApdu()
        {
            try
            {
                ccbMessage = new List<byte>();
                if (writeReqType == WriteRequestType.WRITE_MODIFYPARAMETERVALUE)
                {
                    // Each entry appends one ID byte, then a four-byte float in BitConverter's
                    // host byte order; ID 85 with value 2.5 yields 0x55 then 00 00 20 40 on a
                    // little-endian host.
                    for (int count = 0; count < paramValues.Count; count++)
                    {
                        // Stored in the shared ParameterID so the catch block can log which entry
                        // failed.
                        ParameterID = paramValues[count].ParameterId;
                        switch (ParameterID)
                        {
                            case 85:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                // Convert.ToSingle accepts any convertible value, such as a boxed
                                // double, unlike the direct cast used for ID 86.
                                BridgeCurrent = Convert.ToSingle(paramValues[count].Value);
                                ccbMessage.AddRange(BitConverter.GetBytes(BridgeCurrent));
                                break;
                            case 86:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                // The cast unboxes, so Value must hold a boxed float; a boxed
                                // double or int throws InvalidCastException and reaches the catch
                                // block.
                                ccbMessage.AddRange(BitConverter.GetBytes((float)paramValues[count].Value));
                                break;
                            default:
                                // Other IDs go to the inherited builder; its returned list is not
                                // used here, and this method returns ccbMessage.
                                base.CreateApdu();
                                break;
                        }
                    }
                }
                else if (writeReqType == WriteRequestType.WRITE_CLEARPARAMETERVALUE)
                {
                    // Clearing sends no values, only one byte per ID in list order; Convert.ToByte
                    // throws OverflowException for IDs outside 0 to 255.
                    for (int count = 0; count < paramIdList.Count; count++)
                    {
                        ccbMessage.Add(Convert.ToByte(paramIdList[count]));
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the ID being processed when the failure happened, then rethrows so the
                // caller still sees the exception.
                LinkTraceLog.WriteLine("Parsing Error Parameter ID - " + ParameterID.ToString());
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                throw;
            }
            return ccbMessage;
        }

        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            bool result = false;
            try
            {
                // Recorded before any check so the failure branches below carry the command name
                // too.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.CMD_READ_PARAM_VALUE;
                ParameterValueList = new List<ParameterIdValue>();
                List<ParameterIdValue> readParamValues = new List<ParameterIdValue>();
                

                if (CRC.VerifyCRC32(spiResponse))
                {
                    int noOfBytesParsed = COMMAND_CODE_RESP_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse[noOfBytesParsed]);

                    if (ResponseCode == 0)
                    {
                        result = true;
                        // Takes the bytes from OFFSET_FIELD4 up to, but not including, the
                        // trailing CRC_SIZE bytes.
                        byte[] payloaddata = spiResponse.GetRange(FieldOffsetValues.OFFSET_FIELD4, spiResponse.Count - (FieldOffsetValues.OFFSET_FIELD4 + CcbCommandParameters.CRC_SIZE)).ToArray();

                        // The payload goes through exculsiveOR first and reverseByteArray second
                        // before any field in it is read.
                        payloaddata = DiverseUtility.exculsiveOR(payloaddata.ToArray());
                        payloaddata = DiverseUtility.reverseByteArray(payloaddata.ToArray());

                        // Rebuilds the frame as the untouched header plus the transformed payload
                        // with the CRC dropped, so the offsets below index one list.
                        List<byte> ccbResponse = spiResponse.GetRange(0, FieldOffsetValues.OFFSET_FIELD4);
                        ccbResponse.AddRange(payloaddata);

                        // The parameter count is the byte right after the response code; the next
                        // two bytes are stepped over and their values are not used.
                        int parameterCount = Convert.ToInt32(ccbResponse[++noOfBytesParsed]);
                        Convert.ToInt32(ccbResponse[++noOfBytesParsed]);
                        Convert.ToInt32(ccbResponse[++noOfBytesParsed]);

                        // With the response code at offset r: count at r+1, skipped bytes at r+2
                        // and r+3, first ID at r+4, its value at r+5 to r+8, next ID at r+9.
                        for (int count = 0; count < parameterCount; count++)
                        {
                            ParameterIdValue readValues = new ParameterIdValue();
                            if (count == 0)
                            {
                                // Only the first pass sets the start offset; later passes continue
                                // from wherever the previous case left CurrentParameterOffset.
                                CurrentParameterOffset = ++noOfBytesParsed;
                            }
                            readValues.ParameterId = Convert.ToInt32(ccbResponse[CurrentParameterOffset++]);
                            ParameterID = readValues.ParameterId;
                            switch (ParameterID)
                            {
                                case 85:
                                    byte[] cdata = ccbResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                    // The first value byte is compared with
                                    // INVALID_PARAMETER_VALUE; on a match the value is an empty
                                    // string instead of a float, so readers of ID 85 see either
                                    // type.
                                    if (ResponseParser.ExtractBoolEnum(cdata) != AIUConstants.INVALID_PARAMETER_VALUE)
                                        readValues.Value = ResponseParser.ExtractFloat(cdata);
                                    else
                                        readValues.Value = string.Empty;
                                    ParameterValueList.Add(readValues);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;
                                case 86:
                                    byte[] vdata = ccbResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                    readValues.Value = ResponseParser.ExtractFloat(vdata);
                                    ParameterValueList.Add(readValues);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;
                                default:
                                    // Other IDs go to the inherited parser with the rebuilt frame
                                    // and the same responseData.
                                    base.ParseResponseApdu(ccbResponse, ref responseData);
                                    break;
                            }
                        }
                        // Results are written only after the loop, so an exception part way
                        // through skips these three assignments.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_SUCCESS_RESULT;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_SUCCESS;
                    }
                    else
                    {
                        result = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.COMMAND_FAILED;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_FAILED;
                    }
                }
                else
                {
                    result = false;
                    ResponseCode = (int)CommandResponseResult.CCB_SPI_CRC_ERROR;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CCB_SPI_CRC_ERROR;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CCB_SPI_CRC_ERROR;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                result = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.UNKNOWN_ERROR;
            }
            return result;
        }
    }

}
