/*
 * Builds a module-parameter write request in one of two forms and parses the reply into id/value
 * pairs. The constructor picks the form from the write request type and loads either id/value
 * pairs or bare ids, and CreateApdu reads whichever list was loaded. For a tag-name write, each
 * entry becomes an id byte followed by the name in UTF-16, padded to 62 bytes, the same field size
 * the reply parser reads back. The reply is CRC32-checked, and its payload after OFFSET_FIELD4 is
 * passed through DiverseUtility before it is parsed.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.Linq;
using System.Text;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscModuleParamWrite : NscChannelParameterWrite
    {
        /// <summary>
        /// This is a length in characters. At two bytes per UTF-16 character the encoded name takes
        /// 62 bytes, the field size ParseResponseApdu reads.
        /// </summary>
        private const int MODULE_TAGNAME_LENGTH = 31;     

        private DataProvider cmdDetails;
        List<ParameterIdValue> lstParamValues;
        private WriteRequestType writeReqType;
        List<int> lstParamIdList;

       
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdParameters"></param>
        public NscModuleParamWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            cmdDetails = (DataProvider)cmdParameters;
            writeReqType = (WriteRequestType)cmdDetails[CcbCommandParameters.WRITEREQTYPE];
            // Only one of the two lists is filled and the other stays null, so CreateApdu has to
            // take the branch that matches the type read here.
            if (writeReqType == WriteRequestType.WriteShortModuleParameter)
            {
                lstParamValues = new List<ParameterIdValue>();
                lstParamValues = (List<ParameterIdValue>)cmdDetails[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                lstParamIdList = new List<int>();
                lstParamIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
            }

        }


        public override List<byte> CreateApdu()
        {
            ccbMessage = new List<byte>();

            byte[] strbyte;

            try
            {


                // A write request type other than the two handled leaves ccbMessage empty.
                if (writeReqType == WriteRequestType.WriteShortModuleParameter)
                {
                    for (int index = 0; index < lstParamValues.Count; index++)
                    {
                        ParameterID = lstParamValues[index].ParameterId;
                        // Only id 8 is written; an entry with any other id adds no bytes at all,
                        // not even its id.
                        switch (ParameterID)
                        {
                            case 8:     //Module Tag Name
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                strbyte = null;
                                // PadRight fills to 31 characters but never shortens. "AB" becomes
                                // 31 characters and 62 bytes, so the entry is 63 bytes with its
                                // id, while a name longer than 31 characters encodes to more than
                                // 62 bytes.
                                strbyte = Encoding.Unicode.GetBytes(lstParamValues[index].Value.ToString().PadRight(MODULE_TAGNAME_LENGTH, '\0'));
                                ccbMessage.AddRange(strbyte);
                                break;

                            
                        }
                    }
                }
                else if (writeReqType == WriteRequestType.WriteDefaultValuesOfAllParameterId)
                {
                    for (int index = 0; index < lstParamIdList.Count; index++)
                    {
                        // Each id is sent as a single byte. An id outside 0 to 255 makes
                        // Convert.ToByte throw, and the exception is logged and rethrown.
                        ccbMessage.Add(Convert.ToByte(lstParamIdList[index]));
                    }
                }
            }

            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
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


            try
            {
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_WRITE_MODULE_PAR;
                // Cleared on every call so that a failed parse leaves no entries from an earlier
                // reply.
                ParameterValueList = new List<ParameterIdValue>();

                if (CRC.VerifyCRC32(spiResponse))
                {
                    const int RESULTINDEX = 4;
                    index = RESULTINDEX;

                    ResponseCode = Convert.ToInt32(spiResponse[index]);

                    if (ResponseCode == Convert.ToInt32(EnumApduResults.SUCCESS_NSC))
                    {
                        // The span from OFFSET_FIELD4 up to, but not including, the trailing
                        // CRC_SIZE bytes goes through exculsiveOR and then reverseByteArray, in
                        // that order. A reply shorter than OFFSET_FIELD4 + CRC_SIZE makes GetRange
                        // throw.
                        IList<byte> lstByte = spiResponse.GetRange(FieldOffsetValues.OFFSET_FIELD4, spiResponse.Count - (FieldOffsetValues.OFFSET_FIELD4 + CcbCommandParameters.CRC_SIZE));
                        lstByte = DiverseUtility.exculsiveOR(lstByte.ToArray());
                        lstByte = DiverseUtility.reverseByteArray(lstByte.ToArray());

                        // Putting the header bytes, as received, in front of the decoded payload
                        // keeps offsets counted from the start of the reply; the CRC bytes are no
                        // longer present.
                        List<byte> lstPlainResponse = spiResponse.GetRange(0, FieldOffsetValues.OFFSET_FIELD4);
                        lstPlainResponse.AddRange(lstByte);

                        // Same layout as the read reply, within the rebuilt list: count after the
                        // result code at 4, two unused bytes, first parameter id at index 8, and
                        // each entry is one id byte plus 62 value bytes.
                        noOfParameter = Convert.ToInt32(lstPlainResponse[index += 1]);
                        Convert.ToInt32(lstPlainResponse[index += 1]);
                        Convert.ToInt32(lstPlainResponse[index += 1]);
                        

                        for (int paramCount = 0; paramCount < noOfParameter; paramCount++)
                        {
                            ParameterIdValue parameterIDValue = new ParameterIdValue();
                            if (paramCount == 0)
                            {
                                CurrentParameterOffset = ++index;
                            }

                            //Get parameter id
                            //Note : Here we are ignoring if last index.
                            parameterIDValue.ParameterId = Convert.ToInt32(lstPlainResponse[CurrentParameterOffset++]); 

                            ParameterID = parameterIDValue.ParameterId;

                            // Ids other than 8 add no entry and advance the offset by their id
                            // byte only.
                            switch (ParameterID)
                            {
                                case 8: //Module Tag Name
                                    intValue = lstPlainResponse.GetRange(CurrentParameterOffset, 62).ToArray();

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
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        // Returns true for any success code, even when no entry was decoded.
                        result = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;
                    }
                    else
                    {
                        // Only the response code and PARSED_DATA are set here; CMD_RESULT_TYPE
                        // keeps whatever value the caller supplied.
                        result = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;

                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.FAILED;
                    }
                }
                else
                {
                    result = false;
                    ResponseCode = (int)CommandResponseResult.CRC_CHECK_FAILED;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_CHECK_FAILED;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CRC_CHECK_FAILED;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as a reply too short for the CRC slice or for a 62-byte field,
                // become false with GENERAL_ERROR.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                result = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.GENERAL_ERROR;

            }
            return (result);
        }



    }
}
