/*
 * Encodes and decodes parameter writes and reads for the local power-supply settings, and hands
 * any other parameter ID to the channel-parameter base class. The constructor picks write or read
 * mode from WRITEREQTYPE and keeps either ID/value pairs or bare IDs. For a write, CreateApdu
 * emits an ID byte and a value byte per pair; for a read it emits one byte per ID.
 * ParseResponseApdu checks the CRC32, unscrambles the data section and walks back-to-back ID/value
 * byte pairs. It maps each known value to a result code or a number in ParameterValueList, which
 * it publishes under PARSED_DATA together with the result type and response code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This class create and parse APDU for ANSC_NSC_WRITE_PARAM_FLASH_REQ and ANSC_NSC_WRITE_PARAM_FLASH_RESP commands
    /// </summary>
    public class NscLocalPsuParamWrite : NscChannelParameterWrite
    {
        #region Varaiables
        /// <summary>
        /// This casts to the concrete DataProvider, so passing any other IDataProvider
        /// implementation throws InvalidCastException here.
        /// </summary>
        private DataProvider cmdDetails;
        private List<ParameterIdValue> paramValues;
        /// <summary>
        /// Fixed at construction; it decides which of paramValues or lstParamIdList is filled and
        /// used, and the other one stays null.
        /// </summary>
        private WriteRequestType writeReqType;
        private List<int> lstParamIdList;
        #endregion Varaibles

        #region Constructor
        public NscLocalPsuParamWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            cmdDetails = (DataProvider)cmdParameters;
            writeReqType = (WriteRequestType)cmdDetails[CcbCommandParameters.WRITEREQTYPE];
            if (writeReqType == WriteRequestType.WRITE)
            {
                paramValues = new List<ParameterIdValue>();
                // PARAMETER_ID_INFO must hold a List<ParameterIdValue>, or this cast throws.
                paramValues = (List<ParameterIdValue>)cmdDetails[CcbCommandParameters.PARAMETER_ID_INFO];

            }
            else
            {
                lstParamIdList = new List<int>();
                // Any mode other than WRITE reads PARAMETER_IDs, which must hold a List<int>.
                lstParamIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
            }
        }
        #endregion Constructor

        #region CreateApdu
        public override List<byte> CreateApdu()
        {

            // A new list is created on each call, so repeated calls never accumulate bytes.
            ccbMessage = new List<byte>();

            try
            {


                if (writeReqType == WriteRequestType.WRITE)
                {
                    for (int iCntr = 0; iCntr < paramValues.Count; iCntr++)
                    {
                        ParameterID = paramValues[iCntr].ParameterId;

                        switch (ParameterID)
                        {
                            case (int)Link.Cob.LinkInterfaces.ExtChannelParamInfo.ANSC_NSC_NONSAFE_LOCAL_PSU_SUPPLY_SELECT:
                                // Each local PSU parameter is written as two bytes, ID then value;
                                // for example, two such parameters produce a four-byte message.
                                // Convert.ToByte throws OverflowException for values above 255.
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[iCntr].Value));
                                break;
                            case (int)Link.Cob.LinkInterfaces.ExtChannelParamInfo.ANSC_NSC_NONSAFE_PSU_RATING:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[iCntr].Value));
                                break;
                            case (int)Link.Cob.LinkInterfaces.ExtChannelParamInfo.ANSC_NSC_NONSAFE_EXT_PSU_CUTOFFVOLTAGE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[iCntr].Value));
                                break;
                            default:
                                // Any other ID is handed to the base class after ParameterID has
                                // been set above; the list that call returns is not used here.
                                base.CreateApdu();
                                break;
                        }

                    }
                }
                else if(writeReqType == WriteRequestType.READ)
                {
                    // A read request carries only ID bytes, one per parameter; a mode that is
                    // neither WRITE nor READ returns an empty list.
                    for (int iCntr = 0; iCntr < lstParamIdList.Count; iCntr++)
                    {
                        ccbMessage.Add(Convert.ToByte(lstParamIdList[iCntr]));
                    }
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // The exception is rethrown after logging, so callers still see overflow or
                // null-list failures.
                throw;
            }

            return ccbMessage;
        }


        #endregion CreateApdu

        #region ParseResponseApdu
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            byte[] dataBytes;
            int parameterCount, parameterID, tempOffset, tempValue;
            bool returnValue = false;


            try
            {
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_WRITE_PARAM_FLASH;
                // Rebuilt on each parse, so results from an earlier response never carry over.
                ParameterValueList = new List<ParameterIdValue>();
                // This value is shared by all parameters in the loop: a supply-select or rating
                // value that matches neither listed constant stores whatever it last held, which
                // is SUCCESS for the first.
                BooleanResponseCodes tempResponse = BooleanResponseCodes.SUCCESS;

                // The CRC32 is checked on the raw bytes before any field is read.
                if (CRC.VerifyCRC32(spiResponse))
                {
                    tempOffset = COMMAND_CODE_RESP_OFFSET;

                    ResponseCode = Convert.ToInt32(spiResponse[tempOffset]);

                    if (ResponseCode == (int)ResponseCodes.SUCCESS)
                    {
                        //Unpad
                        List<byte> paddedSequence;
                        IList<byte> unPaddedSequence;
                        //[DATA]
                        paddedSequence = spiResponse.GetRange(FieldOffsetValues.OFFSET_FIELD4, spiResponse.Count - (FieldOffsetValues.OFFSET_FIELD4 + CcbCommandParameters.CRC_SIZE));
                        unPaddedSequence = DiverseUtility.exculsiveOR(paddedSequence.ToArray());
                        unPaddedSequence = DiverseUtility.reverseByteArray(unPaddedSequence.ToArray());

                        List<byte> fullResponseData = spiResponse.GetRange(0, FieldOffsetValues.OFFSET_FIELD4);
                        fullResponseData.AddRange(unPaddedSequence);

                        //Get number of parameters
                        parameterCount = Convert.ToInt32(fullResponseData[++tempOffset]);
                        //Get Paramater Set
                        Convert.ToInt32(fullResponseData[++tempOffset]);
                        //Get number of parameters bytes with this packet
                        Convert.ToInt32(fullResponseData[++tempOffset]);

                        // Take r as COMMAND_CODE_RESP_OFFSET: the count is read at r+1, two more
                        // bytes are skipped, and the first parameter ID sits at r+4. A count of
                        // zero yields an empty ParameterValueList.
                        for (int iCntr = 0; iCntr < parameterCount; ++iCntr)
                        {
                            ParameterIdValue paramValue = new ParameterIdValue();
                            if (iCntr == 0)
                            {
                                // Set only for the first parameter; after that each case moves
                                // past its one value byte, so pairs are read back to back. For
                                // example, pairs [SUPPLY_SELECT, v1, RATING, v2] occupy r+4 to
                                // r+7, with the value bytes at r+5 and r+7.
                                CurrentParameterOffset = ++tempOffset;
                            }

                            paramValue.ParameterId = Convert.ToInt32(fullResponseData[CurrentParameterOffset++]);
                            ParameterID = paramValue.ParameterId;
                            switch (ParameterID)
                            {
                                case (int)Link.Cob.LinkInterfaces.ExtChannelParamInfo.ANSC_NSC_NONSAFE_LOCAL_PSU_SUPPLY_SELECT:
                                    dataBytes = fullResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                    tempValue = ResponseParser.ExtractBoolEnum(dataBytes);

                                    if (tempValue == (int)(LocalPsuSupplySelct.NON_SAFE))
                                    {
                                        tempResponse = BooleanResponseCodes.NON_SAFE;
                                    }
                                    else if (tempValue == (int)(LocalPsuSupplySelct.SAFETY))
                                    {
                                        tempResponse = BooleanResponseCodes.SAFETY;
                                    }

                                    paramValue.Value = tempResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset += 1;
                                    returnValue = true;
                                    break;

                                case (int)Link.Cob.LinkInterfaces.ExtChannelParamInfo.ANSC_NSC_NONSAFE_PSU_RATING:
                                    dataBytes = fullResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                    tempValue = ResponseParser.ExtractInt32(dataBytes);
                                    if (tempValue == (int)(LocalPsuRating.Local_PSU_500mA))
                                    {
                                        tempResponse = BooleanResponseCodes.SAFETY500;
                                    }
                                    else if (tempValue == (int)(LocalPsuRating.Local_PSU_18V))
                                    {
                                        tempResponse = BooleanResponseCodes.NON_SAFE18;
                                    }
                                    paramValue.Value = tempResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset += 1;
                                    returnValue = true;
                                    break;

                                case (int)Link.Cob.LinkInterfaces.ExtChannelParamInfo.ANSC_NSC_NONSAFE_EXT_PSU_CUTOFFVOLTAGE:
                                    dataBytes = fullResponseData.GetRange(CurrentParameterOffset, 1).ToArray();

                                    // A NOT_APPLICABLE value byte is stored as an empty string;
                                    // any other value is stored as its integer.
                                    if (ResponseParser.ExtractBoolEnum(dataBytes) != (int)BooleanResponseCodes.NOT_APPLICABLE)
                                    {
                                        paramValue.Value = ResponseParser.ExtractInt32(dataBytes);
                                    }
                                    else
                                    {
                                        paramValue.Value = string.Empty;
                                    }
                                    CurrentParameterOffset += 1;
                                    ParameterValueList.Add(paramValue);
                                    returnValue = true;
                                    break;

                                default:
                                    // An unknown ID passes the whole unscrambled response to the
                                    // base parser, and that call's result replaces returnValue.
                                    returnValue = base.ParseResponseApdu(fullResponseData, ref responseData);
                                    break;
                            }
                        }

                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        // Once the loop completes, the method returns true and marks the result
                        // PROCESSING, whatever the cases set.
                        returnValue = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PROCESSING;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                    }
                    else
                    {
                        // A non-success response code returns false and stores
                        // INVALID_RESPONSECODE as both the result type and the parsed data.
                        returnValue = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.INVALID_RESPONSECODE;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.INVALID_RESPONSECODE;
                    }

                }
                else
                {
                    // A CRC mismatch returns false with CRC_MISMATCH as the code, the result type
                    // and the parsed data.
                    returnValue = false;
                    ResponseCode = (int)CommandResponseResult.CRC_MISMATCH;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_MISMATCH;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CRC_MISMATCH;
                }
            }
            catch (Exception ex)
            {
                // Index and cast errors from a short or malformed reply end here with false and
                // OPERATION_EXCEPTION.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                returnValue = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.OPERATION_EXCEPTION;
            }

            return returnValue;
        }

        #endregion ParseResponseApdu 
    }
}
