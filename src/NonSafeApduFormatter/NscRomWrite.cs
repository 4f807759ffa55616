/*
 * Builds and decodes the ROM parameter write exchange for the digital-output elements listed in
 * DataElementIDs. The constructor reads the write mode and keeps either id/value pairs
 * (value-based) or bare ids (id-based). CreateApdu turns the kept list into ccbMessage: one id
 * byte per entry, followed in value-based mode by value bytes whose width depends on the id.
 * ParseResponseApdu checks the CRC32, then reports the wait delay on a Processed reply, or on an
 * Error reply decodes the payload and reads id/value records back into ParameterValueList. Ids
 * outside the listed ones are handed to NscChannelParameterWrite in both directions.
 */
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscRomWrite : NscChannelParameterWrite
    {
        /// <summary>
        /// Holds the same object as cmdParameters, cast to DataProvider; the parameters must be a
        /// DataProvider, since any other type makes the cast yield null and the next constructor
        /// line then throws.
        /// </summary>
        DataProvider cmdDetails;
        /// <summary>
        /// Filled only in value-based mode; each entry's Value must have the runtime type
        /// CreateApdu expects for its ParameterId.
        /// </summary>
        private List<ParameterIdValue> lstParamValues;
        /// <summary>
        /// Fixed in the constructor and read on every CreateApdu call, so an instance keeps one
        /// mode for its lifetime.
        /// </summary>
        private WriteRequestType writeReqType;
        /// <summary>
        /// Filled only in id-based mode; each id must fit in one byte.
        /// </summary>
        private List<int> lstParamIdList;
        public NscRomWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            cmdDetails = cmdParameters as DataProvider;
            // The mode decides which list gets loaded. The other list stays null, so CreateApdu
            // touches only the list that matches the mode.
            writeReqType= (WriteRequestType)cmdDetails[CcbCommandParameters.WRITEREQTYPE];
            if (writeReqType == WriteRequestType.ValueBased)
            {
                lstParamValues = new List<ParameterIdValue>();
                // Value-based entries need one of three value types, depending on the id: a number
                // that fits a byte, a uint[] with at least two elements, or a List<byte>.
                lstParamValues = (List<ParameterIdValue>)cmdDetails[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                lstParamIdList = new List<int>();
                // Id-based writes send ids only, with no values.
                lstParamIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
                

            }
            
        }
        public override List<byte> CreateApdu()
        {
            // ccbMessage starts empty on each call, so bytes from an earlier call are not carried
            // over.
            ccbMessage = new List<byte>();
            try
            {
                if (writeReqType == WriteRequestType.ValueBased)
                {
                    // Start building the apdu for parameter write
                    for (int pIdx = 0; pIdx < lstParamValues.Count; pIdx++)
                    {
                        // ParameterID is a base-class member set before the switch, so it holds
                        // the current id when the default case calls the base builder.
                        ParameterID = lstParamValues[pIdx].ParameterId;
                        switch (ParameterID)
                        {
                            // This group, and DigoutStateMaskAlarmEnable below, takes two bytes
                            // per entry: the id, then the value narrowed with Convert.ToByte. A
                            // value of 1 adds the id byte then 01, and a value above 255 throws
                            // OverflowException.
                            case (int)DataElementIDs.DigoutIsolatedLegacyTamperStateMask://<parameter_id>4A_1_1</parameter_id>	
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                break;
                            case (int)DataElementIDs.DigoutIsolatedSecureTamperStateMask://<parameter_id>4A_1_2</parameter_id>
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                break;
                            case (int)DataElementIDs.DigoutIsolatedNonSecureTamperStateMask://<parameter_id>4A_2_1</parameter_id>
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                break;
                            case (int)DataElementIDs.DigoutStateStatusMonitorAlarm://<parameter_id>4A_2_4</parameter_id>
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                break;
                            case (int)DataElementIDs.DigoutStateChangeToPreviousStatus://<parameter_id>4A_2_2</parameter_id>
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                break;
                            case (int)DataElementIDs.DigoutStateStatusFlags://<parameter_id>4A_2_3</parameter_id>
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                break;
                            case (int)DataElementIDs.DigoutIsolatedSafeTamperStateMask://<parameter_id>4A_2_5</parameter_id>
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                break;
                            // The six 64-channel mask ids take nine bytes: the id, then the first
                            // two uint elements of the value, four bytes each in machine byte
                            // order. With {0x00000001, 0x80000000} on a little-endian host, the
                            // bytes after the id are 01 00 00 00 00 00 00 80. A value that is not
                            // a uint[] throws InvalidCastException, fewer than two elements throws
                            // ArgumentOutOfRangeException, and elements after the second are not
                            // sent.
                            case (int)DataElementIDs.DigoutMonitorHighChannelEnableMask://<parameter_id>4A_3_1</parameter_id>
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    List<UInt32> lstCntLmtVal = new List<uint>();
                                    lstCntLmtVal.AddRange((uint[])lstParamValues[pIdx].Value);
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[0]));
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[1]));
                                }
                                break;
                            case (int)DataElementIDs.DigoutMonitorLowChannelEnableMask://<parameter_id>4A_3_2</parameter_id>	
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    List<UInt32> lstCntLmtVal = new List<uint>();
                                    lstCntLmtVal.AddRange((uint[])lstParamValues[pIdx].Value);
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[0]));
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[1]));
                                }
                                break;
                            case (int)DataElementIDs.DigoutMonitorState_UnAckAlarm://<parameter_id>4A_3_3</parameter_id>	
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    List<UInt32> lstCntLmtVal = new List<uint>();
                                    lstCntLmtVal.AddRange((uint[])lstParamValues[pIdx].Value);
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[0]));
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[1]));
                                }
                                break;
                            case (int)DataElementIDs.DigoutMonitorState_UnAckFault://<parameter_id>4A_3_4</parameter_id>	
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    List<UInt32> lstCntLmtVal = new List<uint>();
                                    lstCntLmtVal.AddRange((uint[])lstParamValues[pIdx].Value);
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[0]));
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[1]));
                                }
                                break;
                            case (int)DataElementIDs.DigoutMonitorState_UnAckAcknowledged://<parameter_id>4A_3_5</parameter_id>	
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    List<UInt32> lstCntLmtVal = new List<uint>();
                                    lstCntLmtVal.AddRange((uint[])lstParamValues[pIdx].Value);
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[0]));
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[1]));
                                    break;
                                }
                            case (int)DataElementIDs.DigoutMonitorState_UnAckReset://<parameter_id>4A_3_6</parameter_id>	
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    List<UInt32> lstCntLmtVal = new List<uint>();
                                    lstCntLmtVal.AddRange((uint[])lstParamValues[pIdx].Value);
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[0]));
                                    ccbMessage.AddRange(BitConverter.GetBytes(lstCntLmtVal[1]));
                                }
                                break;
                            // The two expiration ids copy the value, which must be a List<byte>,
                            // unchanged after the id byte, so its length is whatever the caller
                            // supplied; ParseResponseApdu reads these ids back as two bytes,
                            // minute then second.
                            case (int)DataElementIDs.DigoutIsolatedExpirationTimeLimit://<parameter_id>4A_1_4</parameter_id>	
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    DelayHoldTime objDelayHolfTime = new DelayHoldTime();
                                    ccbMessage.AddRange((List<byte>)(lstParamValues[pIdx].Value));
                                    break;
                                }
                            case (int)DataElementIDs.DigoutIsolatedExpirationCounterValue://<parameter_id>4A_1_3</parameter_id>	
                                {
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    DelayHoldTime objDelayHolfTime = new DelayHoldTime();
                                    ccbMessage.AddRange((List<byte>)(lstParamValues[pIdx].Value));
                                    break;
                                }
                            // Same two-byte form as the first group: the id, then one value byte.
                            case (int)DataElementIDs.DigoutStateMaskAlarmEnable://SOSS Write Operation
                                    ccbMessage.Add(Convert.ToByte(ParameterID));
                                    ccbMessage.Add(Convert.ToByte(lstParamValues[pIdx].Value));
                                    break;
                            default:
                                    // For an id that is not listed, this loop adds no bytes of its
                                    // own; it calls the base builder and does not use that call's
                                    // return value.
                                    base.CreateApdu();
                                    break;
                        }
                        
                    }
                }
                else if(writeReqType == WriteRequestType.IdBased)
                {
                    // Iterate through the parameters
                    for (int iCntr = 0; iCntr < lstParamIdList.Count; iCntr++)
                    {
                        // Id-based mode sends one byte per id and no values, so ids [3, 7] give 03
                        // 07 and an id above 255 throws OverflowException. A mode that is neither
                        // value-based nor id-based leaves ccbMessage empty.
                        ccbMessage.Add(Convert.ToByte(lstParamIdList[iCntr]));
                    }
                }

            }
            catch (Exception exception)
            {
                // Build errors are logged and rethrown to the caller, whereas ParseResponseApdu
                // reports its errors through responseData instead.
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                throw;
            }
            return ccbMessage;
        }

        /// <summary>
        /// Method to parse the response received for the ROM write operation
        /// </summary>
        /// <param name="spiResponse"></param>
        /// <param name="responseData"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            // Set true only on a Processed reply or a decoded Error reply; the default case of the
            // readback switch can overwrite it.
            bool blnResponseParsed = false;
            try
            {
                // The command name is stored first, so every outcome, including a CRC failure and
                // an exception, carries it.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.SetParameter;
                // currResponse lives across all records of one reply, so a boolean byte other than
                // 0 or 1 leaves it at the previous record's value, or at the enum's default for
                // the first record.
                BooleanResponseCodes currResponse = new BooleanResponseCodes();
                // A fresh list per call keeps records from an earlier reply out of this one.
                ParameterValueList = new List<ParameterIdValue>();
                // Verify the CRC
                if (CRC.VerifyCRC32(spiResponse))
                {
                    // RESPONSE_DATA_OFFSET indexes the response-code byte, and what follows it
                    // depends on that code.
                    int currentParameterOffset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse[currentParameterOffset]);
                    if (ResponseCode == (int)BooleanResponseCodes.Processed)
                    {
                        blnResponseParsed = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.MessageCompleted;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.ACTION_COMPLETED;

                        currentParameterOffset += 1;
                        // The byte after the response code counts wait cycles, so a byte of 3
                        // gives a delay of 3 × WAIT_CYCLE.
                        int iWaitDelayTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[currentParameterOffset]);
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = iWaitDelayTime;
                    }
                    else if (ResponseCode == (int)BooleanResponseCodes.Error)
                    {
                        // An Error reply still carries readback records, so this path also reports
                        // success and completion once they decode.
                        blnResponseParsed = true;
                        // Extract parameters

                        IList<byte> tempApduData = spiResponse.GetRange(FieldOffsetValues.OFFSET_FIELD4, spiResponse.Count - (FieldOffsetValues.OFFSET_FIELD4 + CcbCommandParameters.CRC_SIZE));
                        tempApduData = DiverseUtility.exculsiveOR(tempApduData.ToArray());
                        // exculsiveOR runs first and reverseByteArray second; the offsets read
                        // below assume the bytes in this decoded order.
                        tempApduData = DiverseUtility.reverseByteArray(tempApduData.ToArray());

                        //Replace the received data with the XOR and reveresed data
                        List<byte> reversedResponseData = spiResponse.GetRange(0, FieldOffsetValues.OFFSET_FIELD4);
                        // The first OFFSET_FIELD4 bytes are kept as received and the decoded
                        // region is appended after them, so offsets counted from the start of the
                        // response still line up.
                        reversedResponseData.AddRange(tempApduData);

                        currentParameterOffset++;
                        // With R as the response-code offset, the layout is: R+1 record count, R+2
                        // DPM error code, R+3 data logic fault code, and the first record at R+4.
                        int readCount = Convert.ToInt32(reversedResponseData[currentParameterOffset]);

                        currentParameterOffset++;
                        int dpmErrorCode = Convert.ToInt32(reversedResponseData[currentParameterOffset]);
                        currentParameterOffset++;
                        int dataLogicFaultCode = Convert.ToInt32(reversedResponseData[currentParameterOffset]);
                        // A count of 0 skips the loop and still reports completion with an empty
                        // ParameterValueList.
                        for (int i = 0; i < readCount; i++)
                        {
                            ParameterIdValue readParameterValue = new ParameterIdValue();
                            if (i == 0)
                            {
                                currentParameterOffset++;
                                // On the first record the local offset is moved to R+4 and copied
                                // into the CurrentParameterOffset property; after that only the
                                // property advances, by one for the id and then by the value width
                                // in each case.
                                CurrentParameterOffset = currentParameterOffset;
                            }
                            // Each record is an id byte followed by its value. For example, two
                            // records, a one-byte flag then a 64-channel mask, put the ids at R+4
                            // and R+6 and the mask at R+7 onward.
                            readParameterValue.ParameterId = Convert.ToInt32(reversedResponseData[CurrentParameterOffset++]);
                            ParameterID = readParameterValue.ParameterId;
                            switch (ParameterID)
                            {
                                // The boolean-style ids read one byte through ExtractBoolEnum and
                                // map 0 and 1 onto a pair of BooleanResponseCodes; here 0 gives
                                // UsePermT1 and 1 gives UseHoldT1.
                                case (int)DataElementIDs.DigoutIsolatedLegacyTamperStateMask:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        int iValue = ResponseParser.ExtractBoolEnum(dataBytes);
                                        if (iValue == 0)
                                        {
                                            currResponse = BooleanResponseCodes.UsePermT1;
                                        }
                                        else if (iValue == 1)
                                        {
                                            currResponse = BooleanResponseCodes.UseHoldT1;
                                        }
                                        readParameterValue.Value = currResponse;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                        break;
                                    }
                                // This id uses the TestEnabled_1/TestDisabled_1 pair: 0 gives
                                // enabled, 1 gives disabled.
                                case (int)DataElementIDs.DigoutIsolatedSecureTamperStateMask:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        int iValue = ResponseParser.ExtractBoolEnum(dataBytes);
                                        if (iValue == 0)
                                        {
                                            currResponse = BooleanResponseCodes.TestEnabled_1;
                                        }
                                        else if (iValue == 1)
                                        {
                                            currResponse = BooleanResponseCodes.TestDisabled_1;
                                        }
                                        readParameterValue.Value = currResponse;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                    }
                                    break;
                                // This id and the next, along with
                                // DigoutIsolatedSafeTamperStateMask, share the
                                // DisableBank2/EnableBank2 pair, with 0 giving DisableBank2.
                                case (int)DataElementIDs.DigoutIsolatedNonSecureTamperStateMask:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        int iValue = ResponseParser.ExtractBoolEnum(dataBytes);
                                        if (iValue == 0)
                                        {
                                            currResponse = BooleanResponseCodes.DisableBank2;
                                        }
                                        else if (iValue == 1)
                                        {
                                            currResponse = BooleanResponseCodes.EnableBank2;
                                        }
                                        readParameterValue.Value = currResponse;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutStateStatusMonitorAlarm:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        int iValue = ResponseParser.ExtractBoolEnum(dataBytes);
                                        if (iValue == 0)
                                        {
                                            currResponse = BooleanResponseCodes.DisableBank2;
                                        }
                                        else if (iValue == 1)
                                        {
                                            currResponse = BooleanResponseCodes.EnableBank2;
                                        }
                                        readParameterValue.Value = currResponse;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                    }
                                    break;

                                // This id and DigoutStateMaskAlarmEnable share the
                                // TestEnabled_2/TestDisabled_2 pair, with 0 giving TestEnabled_2.
                                case (int)DataElementIDs.DigoutStateChangeToPreviousStatus:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        int iValue = ResponseParser.ExtractBoolEnum(dataBytes);
                                        if (iValue == 0)
                                        {
                                            currResponse = BooleanResponseCodes.TestEnabled_2;
                                        }
                                        else if (iValue == 1)
                                        {
                                            currResponse = BooleanResponseCodes.TestDisabled_2;
                                        }
                                        readParameterValue.Value = currResponse;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutIsolatedSafeTamperStateMask:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        int iValue = ResponseParser.ExtractBoolEnum(dataBytes);
                                        if (iValue == 0)
                                        {
                                            currResponse = BooleanResponseCodes.DisableBank2;
                                        }
                                        else if (iValue == 1)
                                        {
                                            currResponse = BooleanResponseCodes.EnableBank2;
                                        }
                                        readParameterValue.Value = currResponse;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutStateStatusFlags:
                                    {
                                        // Status flags come back as the raw byte, with no mapping
                                        // to an enum.
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        readParameterValue.Value = Convert.ToByte(dataBytes[0]);
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                    }
                                    break;
                                // Both expiration ids read two bytes, the first as Minute and the
                                // second as Second, so bytes 05 1E give 5 minutes and 30 seconds;
                                // the offset then moves by two.
                                case (int)DataElementIDs.DigoutIsolatedExpirationCounterValue:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 2).ToArray();
                                        DelayHoldTime objDelayTime = new DelayHoldTime();
                                        objDelayTime.Minute = Convert.ToInt32(dataBytes[0]);  //mins
                                        objDelayTime.Second = Convert.ToInt32(dataBytes[1]); //secs
                                        readParameterValue.Value = objDelayTime;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 2;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutIsolatedExpirationTimeLimit:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 2).ToArray();
                                        DelayHoldTime objDelayTime = new DelayHoldTime();
                                        objDelayTime.Minute = Convert.ToInt32(dataBytes[0]);
                                        objDelayTime.Second = Convert.ToInt32(dataBytes[1]); //secs
                                        readParameterValue.Value = objDelayTime;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 2;
                                    }
                                    break;

                                case (int)DataElementIDs.DigoutMonitorHighChannelEnableMask:
                                    {
                                        // Channel masks span AckArdData.MASK_SIZE_IN_2x32_BITS
                                        // bytes and come back as the uint[] built by
                                        // Extract64ChannelArray, the same type CreateApdu expects
                                        // for these ids.
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        uint[] uData = ResponseParser.Extract64ChannelArray(dataBytes);
                                        readParameterValue.Value= uData;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + AckArdData.MASK_SIZE_IN_2x32_BITS;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutMonitorLowChannelEnableMask:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        uint[] uData = ResponseParser.Extract64ChannelArray(dataBytes);
                                        readParameterValue.Value = uData;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + AckArdData.MASK_SIZE_IN_2x32_BITS;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutMonitorState_UnAckAlarm:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        uint[] uData = ResponseParser.Extract64ChannelArray(dataBytes);
                                        readParameterValue.Value = uData;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + AckArdData.MASK_SIZE_IN_2x32_BITS;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutMonitorState_UnAckFault:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        uint[] uData = ResponseParser.Extract64ChannelArray(dataBytes);
                                        readParameterValue.Value = uData;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + AckArdData.MASK_SIZE_IN_2x32_BITS;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutMonitorState_UnAckAcknowledged:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        uint[] uData = ResponseParser.Extract64ChannelArray(dataBytes);
                                        readParameterValue.Value = uData;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + AckArdData.MASK_SIZE_IN_2x32_BITS;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutMonitorState_UnAckReset:
                                    {
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        uint[] uData = ResponseParser.Extract64ChannelArray(dataBytes);
                                        readParameterValue.Value = uData;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + AckArdData.MASK_SIZE_IN_2x32_BITS;
                                    }
                                    break;
                                case (int)DataElementIDs.DigoutStateMaskAlarmEnable:
                                    {
                                        // Read like the other boolean ids, using the
                                        // TestEnabled_2/TestDisabled_2 pair.
                                        byte[] dataBytes = reversedResponseData.GetRange(CurrentParameterOffset, 1).ToArray();
                                        int iValue = ResponseParser.ExtractBoolEnum(dataBytes);
                                        if (iValue == 0)
                                        {
                                            currResponse = BooleanResponseCodes.TestEnabled_2;
                                        }
                                        else if (iValue == 1)
                                        {
                                            currResponse = BooleanResponseCodes.TestDisabled_2;
                                        }
                                        readParameterValue.Value = currResponse;
                                        ParameterValueList.Add(readParameterValue);
                                        CurrentParameterOffset = CurrentParameterOffset + 1;
                                    }
                                    break;
                                default:
                                    // An unlisted id goes to the base parser with the decoded
                                    // buffer, and its result overwrites blnResponseParsed. This
                                    // switch itself does not move CurrentParameterOffset for such
                                    // an id.
                                    blnResponseParsed = base.ParseResponseApdu(reversedResponseData, ref responseData);
                                    break;
                            }
                        }
                        // These three entries are written after the loop whatever the default case
                        // returned, so CMD_RESPONSE_CODE reads ACTION_COMPLETED even when the
                        // returned flag is false.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.MessageCompleted;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.ACTION_COMPLETED;
                    }
                    else
                    {
                        // Any other response code counts as a rejection: the raw code becomes the
                        // response code, and MessageRejected fills both the data and the result
                        // type.
                        blnResponseParsed = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.MessageRejected;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.MessageRejected;
                    }
                }
                else
                {
                    blnResponseParsed = false;
                    // On a CRC mismatch, CrcCheckFailed is stored in ResponseCode and in three
                    // response entries.
                    ResponseCode = (int)CommandResponseResult.CrcCheckFailed;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CrcCheckFailed;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CrcCheckFailed;
                }
            }
            catch (Exception exception)
            {
                // Exceptions, for example from GetRange when a count or width runs past the
                // buffer, are logged and turned into a false return with ERR_EXCEPTION_OCCURED.
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                blnResponseParsed = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.ERR_EXCEPTION_OCCURED;
            }
            return blnResponseParsed;
        }
       
    }
}
