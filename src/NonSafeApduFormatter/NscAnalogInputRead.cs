/*
 * Decodes one analog-input channel parameter from a byte response and records it as an ID/value
 * pair, leaving request building entirely to the inherited channel-parameter logic.
 * ParseResponseApdu switches on the inherited ParameterID, copies that parameter's bytes from the
 * response starting at CurrentParameterOffset, and turns them into a typed value, an empty-string
 * placeholder or a mapped status code. It then appends a ParameterIdValue to ParameterValueList
 * and moves the offset past the consumed bytes. IDs with no case here go to the base parser, and
 * any exception is logged and turned into a false return plus an ApduParsingFailed code in
 * responseData.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Adds no fields of its own. ParameterID, CurrentParameterOffset and ParameterValueList are
    /// used here without being declared, so they come from the inherited chain. ParameterID picks
    /// the field to decode, CurrentParameterOffset acts as a read cursor into the response, and
    /// ParameterValueList is only appended to here, never cleared.
    /// </summary>
    public class NscAnalogInputRead : NscChannelParameterRead
    {
        #region ..Constructor..

        /// <summary>
        /// Hands the command parameters straight to the base constructor. Nothing analog-input
        /// specific is set up at construction time, so any state this parser relies on must already
        /// exist in the inherited class.
        /// </summary>
        public NscAnalogInputRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
        }

        #endregion ..Constructor..

        #region ..Methods..

        /// <summary>
        /// Create Apdu Command
        /// </summary>
        /// <returns> A list of bytes</returns>
        public override List<byte> CreateApdu()
        {
            // Adds no analog-input specific request bytes; the outgoing command is exactly what
            // the base class builds, so any change to request layout has to be made there rather
            // than here.
            return base.CreateApdu();
        }

        /// <summary>
        /// Applies Analog Input specific parsing to spiresponse
        /// </summary>
        /// <param name="spiResponse">The response, in bytes, received from the CPU</param>
        /// <param name="responseData">Reference to MIE converted object</param>
        /// <returns>True if successful; False otherwise</returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            // Reused by each case to hold the slice copied out of the response for the current
            // parameter; no case reads it after the switch.
            byte[] byteData;
            // Holds the ExtractBoolEnum result in the status-style cases, where the slice is
            // compared against the Yes and No codes rather than decoded as a number or string.
            int intData = 0;
            // Every handled case sets this to true, the default case takes whatever the base
            // parser returns, and the catch forces it back to false. It therefore ends false only
            // on an exception or a false result from the base.
            bool retVal = false;

            // The try covers all slicing and conversion, so a GetRange past the end of the
            // response or a failed numeric conversion does not escape to the caller. It ends in
            // the catch below instead, with neither an offset change nor a list entry for that
            // parameter.
            try
            {
                // A new ParameterIdValue is built on each call, so each entry appended to
                // ParameterValueList is a separate object carrying the ID that was active when it
                // was parsed.
                ParameterIdValue objResult = new ParameterIdValue();
                // This initial No is the fallback for the status-mapping cases. Any byte that
                // ExtractBoolEnum reports as neither Yes nor No, including NA, leaves No as the
                // stored value.
                BooleanResponseCodes doorOpenCloseResult = BooleanResponseCodes.No;

                //add parameter id in Channel Object
                objResult.ParameterId = ParameterID;

                // Exactly one parameter is decoded per call, the one named by ParameterID. Parsing
                // several parameters from one response means calling again with a different ID,
                // with the offset already advanced by the previous call.
                switch (ParameterID)
                {
                    // Byte-valued parameter: unless the slice reads as NA, only the first byte of
                    // the slice is kept, as a byte value.
                    case (int)ChannelObjectType.CID_LastResetReason:  //61
                        retVal = true;
                        // The slice length comes from the ChannelObjectDataSize entry for this
                        // parameter. GetRange throws if the response holds fewer than offset plus
                        // that many bytes, which lands in the catch.
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LastResetReason).ToArray();
                        // ExtractBoolEnum is used here only as a sentinel test. When the slice
                        // reads as NA, the field is treated as having no value instead of being
                        // decoded.
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            // Convert.ToByte on a byte returns the same value, so Value ends up
                            // holding the raw first byte of the slice as a byte.
                            objResult.Value = Convert.ToByte(byteData[0]);
                        }
                        else
                        {
                            // Value is loosely typed. For the same parameter it can hold either
                            // the decoded value or an empty string, so readers of
                            // ParameterValueList must handle both.
                            objResult.Value = string.Empty;
                        }
                        // The offset moves by the full field size whether or not the field was NA,
                        // so the cursor stays aligned with the next field in the response.
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LastResetReason);
                        // The entry is added only after the offset has moved. An exception earlier
                        // in the case adds nothing and leaves the offset where it was.
                        ParameterValueList.Add(objResult);
                        break;

                    // Floating-point parameter: when not NA, the slice is handed whole to
                    // ExtractFloat; otherwise an empty string is stored.
                    case (int)ChannelObjectType.CID_StartingValue:  //66
                        retVal = true;
                        // With an offset of 5, GetRange copies CDS_StartValue bytes beginning at
                        // index 5, and the offset afterwards equals 5 plus that size.
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_StartValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            // ExtractFloat receives only this parameter's bytes, never the full
                            // response, so it needs no knowledge of the offset.
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        // Moves the cursor by the same size used for the slice above. If the two
                        // ever differ, every field parsed afterwards would be read out of
                        // position.
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_StartValue);
                        ParameterValueList.Add(objResult);
                        break;

                    // Same NA-or-float pattern as the starting value, sized by CDS_InhibitValue.
                    case (int)ChannelObjectType.CID_InhibitValue:  //73
                        retVal = true;
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_InhibitValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_InhibitValue);
                        ParameterValueList.Add(objResult);
                        break;

                    // Float field sized by CDS_HighRangeValue, decoded the same way as the other
                    // float parameters.
                    case (int)ChannelObjectType.CID_HighRangeValue:  //71
                        retVal = true;
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighRangeValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighRangeValue);
                        ParameterValueList.Add(objResult);
                        break;

                    // Float field sized by CDS_Signal; an NA slice becomes an empty string.
                    case (int)ChannelObjectType.CID_Signal:  //67
                        retVal = true;
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_Signal).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_Signal);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_Delta, following the NA-or-float pattern.
                    case (int)ChannelObjectType.CID_Delta:  //68
                        retVal = true;
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_Delta).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_Delta);
                        ParameterValueList.Add(objResult);
                        break;
                    // The slice and the offset step both use CDS_HighRange, and the value goes
                    // through the usual NA-or-float test.
                    case (int)ChannelObjectType.CID_AutoMinMaxReset:  //74
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighRange).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        // Here retVal is set after decoding rather than before. An exception in
                        // ExtractFloat ends with false either way, because the catch overrides it.
                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighRange);
                        ParameterValueList.Add(objResult);
                        break;
                    // Status mapping with no NA branch: No becomes Closed and Yes becomes Open.
                    // Any other reading, NA included, keeps the initial No.
                    case (int)ChannelObjectType.CID_ChannelStatus:  //60
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_ChannelStatus).ToArray();
                        // The ExtractBoolEnum result is kept in intData so it can be compared
                        // against both the No and Yes codes without decoding twice.
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Closed;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Open;

                        // Value stores the mapped BooleanResponseCodes member, not the raw byte,
                        // so the consumer sees Closed, Open or No.
                        objResult.Value = doorOpenCloseResult;


                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_ChannelStatus);
                        ParameterValueList.Add(objResult);
                        break;
                    // Byte-valued field: only the first byte of the CDS_ChannelFunction slice is
                    // kept, or an empty string when the slice reads as NA.
                    case (int)ChannelObjectType.CID_ChannelFunction:  //18
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_ChannelFunction).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = Convert.ToByte(byteData[0]);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_ChannelFunction);
                        ParameterValueList.Add(objResult);
                        break;
                    // Integer field narrowed to 16 bits: the slice is decoded with ExtractInt32
                    // and then converted to ushort.
                    case (int)ChannelObjectType.CID_ChannelFilterRampboxcartime:  //36
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_ChannelFilterRampboxcartime).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            // ExtractInt32 yields a signed int, so the value can be negative or
                            // above the ushort range before the conversion below.
                            int range = ResponseParser.ExtractInt32(byteData);


                            // Convert.ToUInt16 on an int is checked. A decoded 300 is stored as
                            // (ushort)300, while 70000 or -1 throws OverflowException; that ends
                            // in the catch with false and no entry added.
                            objResult.Value = Convert.ToUInt16(range);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_ChannelFilterRampboxcartime);
                        ParameterValueList.Add(objResult);
                        break;
                    // Same decode-and-narrow path as the filter time, sized by
                    // CDS_ChannelScanRate.
                    case (int)ChannelObjectType.CID_ChannelScanRate:  //51
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_ChannelScanRate).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            int period = ResponseParser.ExtractInt32(byteData);

                            // The ushort conversion follows the same overflow rule as the filter
                            // time: an out-of-range period ends in the catch.
                            objResult.Value = Convert.ToUInt16(period);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_ChannelScanRate);
                        ParameterValueList.Add(objResult);
                        break;
                    // Uses the Closed/Open mapping. retVal is set before slicing, yet a GetRange
                    // failure still returns false because the catch resets it.
                    case (int)ChannelObjectType.CID_ChannelLocked:  //50
                        retVal = true;
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_ChannelLocked).ToArray();
                        // No NA test follows, so an NA reading leaves doorOpenCloseResult at its
                        // initial No.
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Closed;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Open;


                        objResult.Value = doorOpenCloseResult;

                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_ChannelLocked);
                        ParameterValueList.Add(objResult);
                        break;
                    // String field: when not NA, ExtractString decodes the fixed-width
                    // CDS_ChannelDescription slice.
                    case (int)ChannelObjectType.CID_ChannelDescription:  //11
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_ChannelDescription).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractString(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        // The offset advances by the full field width regardless of how long the
                        // decoded text turns out to be.
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_ChannelDescription);
                        ParameterValueList.Add(objResult);
                        break;

                    // Float field sized by CDS_MeasuredValue, following the NA-or-float pattern.
                    case (int)ChannelObjectType.CID_MeasuredValue:  //19
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_MeasuredValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_MeasuredValue);
                        ParameterValueList.Add(objResult);
                        break;

                    // Float field sized by CDS_HighAdjustment; an NA slice is stored as an empty
                    // string.
                    case (int)ChannelObjectType.CID_HighAdjustment:  //62
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighAdjustment).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighAdjustment);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_LowAdjustment, mirroring the high adjustment case.
                    case (int)ChannelObjectType.CID_LowAdjustment:  //63
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowAdjustment).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowAdjustment);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field whose slice and offset step both use CDS_MaxVal.
                    case (int)ChannelObjectType.CID_MaximumValue:  //64
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_MaxVal).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_MaxVal);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field whose slice and offset step both use CDS_MinVal.
                    case (int)ChannelObjectType.CID_MinimumValue:  //65
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_MinVal).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_MinVal);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_HighRepetitive, following the NA-or-float pattern.
                    case (int)ChannelObjectType.CID_HighRepetitive:  //20
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighRepetitive).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighRepetitive);
                        ParameterValueList.Add(objResult);
                        break;
                    // String field sized by CDS_EngineeringUnit, decoded by ExtractString unless
                    // the slice reads as NA.
                    case (int)ChannelObjectType.CID_EngineeringUnit:  //10
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_EngineeringUnit).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractString(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }


                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_EngineeringUnit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_HighCalibrationValue, decoded the same way as the
                    // other float parameters.
                    case (int)ChannelObjectType.CID_HighCalibrationValue:  //16
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighCalibrationValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighCalibrationValue);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_LowCalibrationValue, mirroring the high calibration
                    // case.
                    case (int)ChannelObjectType.CID_LowCalibrationValue:  //17
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowCalibrationValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowCalibrationValue);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_HighRange, decoded unless NA.
                    case (int)ChannelObjectType.CID_HighRange:  //14
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighRange).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighRange);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_LowRange, mirroring the high range case.
                    case (int)ChannelObjectType.CID_LowRange:  //15
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowRange).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowRange);
                        ParameterValueList.Add(objResult);
                        break;
                    // String field sized by CDS_ShortTag; an NA slice is stored as an empty
                    // string, like the other string fields.
                    case (int)ChannelObjectType.CID_ShortTag:  //13
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_ShortTag).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractString(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_ShortTag);
                        ParameterValueList.Add(objResult);
                        break;
                    // Status mapping with an explicit NA branch: No becomes Futureinhibiton and
                    // Yes becomes Futureinhibitoff. NA, or any code other than Yes or No, is
                    // stored as No.
                    case (int)ChannelObjectType.CID_UnitInhibited:  //45
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_UnitInhibited).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;
                        }
                        else
                        {
                            // This explicit No gives the same result the initial value would, so
                            // an NA reading and an unmapped reading are indistinguishable in the
                            // stored value.
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_UnitInhibited);
                        ParameterValueList.Add(objResult);
                        break;
                    // Closed/Open mapping with an explicit NA branch; an NA reading is stored as
                    // No.
                    case (int)ChannelObjectType.CID_InhibitStatus:  //43
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_InhibitStatus).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Closed;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Open;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_InhibitStatus);
                        ParameterValueList.Add(objResult);
                        break;
                    // Stored through ExtractFloat, like the analog values, after the NA test on
                    // the CDS_InhibitMode slice.
                    case (int)ChannelObjectType.CID_InhibitMode:  //44
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_InhibitMode).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_InhibitMode);
                        ParameterValueList.Add(objResult);
                        break;
                    // Byte-valued field: keeps the first byte of the CDS_FutureInhibitState slice,
                    // or an empty string when NA.
                    case (int)ChannelObjectType.CID_FutureInhibitState:  //42
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_FutureInhibitState).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = Convert.ToByte(byteData[0]);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_FutureInhibitState);
                        ParameterValueList.Add(objResult);
                        break;
                    // Uses the Futureinhibiton/Futureinhibitoff mapping with an NA branch that
                    // falls back to No.
                    case (int)ChannelObjectType.CID_SetPointAState:  //59
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_SetPointAState).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_SetPointAState);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_SetPointAValue, following the NA-or-float pattern.
                    case (int)ChannelObjectType.CID_SetPointAValue:  //58
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_SetPointAValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_SetPointAValue);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_Deadband; an NA slice is stored as an empty string.
                    case (int)ChannelObjectType.CID_Deadband:  //48
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_Deadband).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_Deadband);
                        ParameterValueList.Add(objResult);
                        break;
                    // Two-byte field read byte by byte instead of through GetRange: the hour comes
                    // first, the minute second. Each byte is checked on its own against the NA
                    // code, and a match is replaced with 0.
                    case (int)ChannelObjectType.CID_DaylightSaving:  //46

                        // A ShiftTime is always stored for this parameter, never an empty string,
                        // so an NA hour or minute shows up as 0.
                        ShiftTime shift = new ShiftTime();
                        // The post-increment reads the hour byte and moves the cursor to the
                        // minute byte in one step. Starting at offset 10, the hour comes from
                        // index 10 and the cursor becomes 11.
                        int hour = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                        // The raw byte, widened to int, is compared directly with the NA code;
                        // ExtractBoolEnum is not used here.
                        if (hour != (int)BooleanResponseCodes.NA)
                        {
                            shift.Hour = hour;
                        }
                        else
                        {
                            shift.Hour = 0;
                        }

                        // No increment here: the minute is read at the cursor left by the hour
                        // read, index 11 in the example above.
                        int minute = Convert.ToInt32(spiResponse[CurrentParameterOffset]);

                        if (minute != (int)BooleanResponseCodes.NA)
                        {
                            shift.Minute = minute;
                        }
                        else
                        {
                            shift.Minute = 0;
                        }

                        objResult.Value = shift;


                        retVal = true;
                        // This final step of 1 completes the two-byte advance. From a start of 10
                        // the cursor ends at 12, just past the minute byte.
                        CurrentParameterOffset += 1;
                        ParameterValueList.Add(objResult);
                        break;

                    // Closed/Open mapping with an explicit NA branch falling back to No.
                    case (int)ChannelObjectType.CID_HighAdjustmentInhibit:  //47
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighAdjustmentInhibit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Closed;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Open;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighAdjustmentInhibit);
                        ParameterValueList.Add(objResult);
                        break;

                    // Same Closed/Open mapping and NA fallback as the high adjustment inhibit,
                    // sized by CDS_LowAdjustmentInhibit.
                    case (int)ChannelObjectType.CID_LowAdjustmentInhibit:  //49
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowAdjustmentInhibit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Closed;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Open;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowAdjustmentInhibit);
                        ParameterValueList.Add(objResult);
                        break;

                    // Decoded as a Closed/Open status with an NA fallback to No, rather than as a
                    // number.
                    case (int)ChannelObjectType.CID_HardHighEngineeringUnitLimit:  //34
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HardHighEngineeringUnitLimit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Closed;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Open;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HardHighEngineeringUnitLimit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Mapped to Futureinhibiton/Futureinhibitoff, with NA stored as No; no numeric
                    // value is kept for this parameter.
                    case (int)ChannelObjectType.CID_RateConstant:  //38
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_RateConstant).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_RateConstant);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_LowEngineeringUnitAlarmLimit, following the
                    // NA-or-float pattern.
                    case (int)ChannelObjectType.CID_LowEngineeringUnitAlarmLimit:  //35
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowEngineeringUnitAlarmLimit).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowEngineeringUnitAlarmLimit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Enable-style mapping without an NA branch: No becomes disabled and Yes
                    // becomes enabled. Anything else keeps the initial No.
                    case (int)ChannelObjectType.CID_MedicalEquipment:  //37
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_MedicalEquipment).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.disabled;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.enabled;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_MedicalEquipment);
                        ParameterValueList.Add(objResult);
                        break;
                    // String field sized by CDS_LongTag, decoded by ExtractString unless the slice
                    // reads as NA.
                    case (int)ChannelObjectType.CID_LongTag:  //12
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LongTag).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractString(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LongTag);
                        ParameterValueList.Add(objResult);
                        break;


                    // Futureinhibiton/Futureinhibitoff mapping with no NA branch; an unmapped
                    // reading stays No.
                    case (int)ChannelObjectType.CID_HighEngineeringUnitAlarmInhibit:  //55
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighEngineeringUnitAlarmInhibit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighEngineeringUnitAlarmInhibit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field whose slice and offset step both use CDS_SignalProcessingStatus.
                    case (int)ChannelObjectType.CID_TwoWaySignalProcessingStatusValue:  //54
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_SignalProcessingStatus).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_SignalProcessingStatus);
                        ParameterValueList.Add(objResult);
                        break;
                    // Same mapping and No fallback as the high alarm inhibit, sized by
                    // CDS_LowEngineeringUnitAlarmInhibit.
                    case (int)ChannelObjectType.CID_LowEngineeringUnitAlarmInhibit:  //53
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowEngineeringUnitAlarmInhibit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowEngineeringUnitAlarmInhibit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field whose slice and offset step both use CDS_MeasuredVar.
                    case (int)ChannelObjectType.CID_TwoWayMeasuredVariable:  //52
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_MeasuredVar).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_MeasuredVar);
                        ParameterValueList.Add(objResult);
                        break;

                    // Closed/Open mapping with no NA branch, sized by CDS_CjcMode.
                    case (int)ChannelObjectType.CID_CJC_Mode:  //39
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_CjcMode).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Closed;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Open;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_CjcMode);
                        ParameterValueList.Add(objResult);
                        break;
                    // Mapped to Futureinhibiton/Futureinhibitoff rather than decoded as a
                    // temperature; unmapped readings stay No.
                    case (int)ChannelObjectType.CID_CJC_DetectedTemperature:  //41
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_CjcDetectedTemperature).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_CjcDetectedTemperature);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_CjcTemperature, following the NA-or-float pattern.
                    case (int)ChannelObjectType.CID_CJC_Temperature:  //40
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_CjcTemperature).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_CjcTemperature);
                        ParameterValueList.Add(objResult);
                        break;
                    // Closed/Open mapping with an explicit NA branch falling back to No.
                    case (int)ChannelObjectType.CID_NcMode:  //21
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_NcMode).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);
                        // ExtractBoolEnum is run again on the same slice for the NA test, while
                        // the mapping uses intData captured on the line above.
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Closed;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Open;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_NcMode);
                        ParameterValueList.Add(objResult);
                        break;
                    // Futureinhibiton/Futureinhibitoff mapping with an NA branch, sized by
                    // CDS_NcEnable.
                    case (int)ChannelObjectType.CID_NcEnable:  //24
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_NcEnable).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_NcEnable);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_NcValue; an NA slice is stored as an empty string.
                    case (int)ChannelObjectType.CID_NcValue:  //22
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_NcValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_NcValue);
                        ParameterValueList.Add(objResult);
                        break;
                    // disabled/enabled mapping with an explicit NA branch that stores No.
                    case (int)ChannelObjectType.CID_NcState:  //23
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_NcState).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            if (intData == (int)BooleanResponseCodes.No)
                                doorOpenCloseResult = BooleanResponseCodes.disabled;
                            else if (intData == (int)BooleanResponseCodes.Yes)
                                doorOpenCloseResult = BooleanResponseCodes.enabled;
                        }
                        else
                        {
                            doorOpenCloseResult = BooleanResponseCodes.No;
                        }

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_NcState);
                        ParameterValueList.Add(objResult);
                        break;

                    // Closed/Open status mapping without an NA branch, sized by
                    // CDS_LowEngineeringUnitLimit.
                    case (int)ChannelObjectType.CID_LowEngineeringUnitLimit:  //25
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowEngineeringUnitLimit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Closed;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Open;


                        objResult.Value = doorOpenCloseResult;


                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowEngineeringUnitLimit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Futureinhibiton/Futureinhibitoff mapping without an NA branch, sized by
                    // CDS_HardLowEngineeringUnitLimit.
                    case (int)ChannelObjectType.CID_HardLowEngineeringUnitLimit:  //28
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HardLowEngineeringUnitLimit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HardLowEngineeringUnitLimit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_LowResetHysteresisValue, following the NA-or-float
                    // pattern.
                    case (int)ChannelObjectType.CID_LowResetHysteresisValue:  //26
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowResetHysteresisValue).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowResetHysteresisValue);
                        ParameterValueList.Add(objResult);
                        break;
                    // disabled/enabled mapping without an NA branch; an unmapped reading stays No.
                    case (int)ChannelObjectType.CID_LowLowAlarmState:  //27
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_LowLowAlarmState).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.disabled;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.enabled;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_LowLowAlarmState);
                        ParameterValueList.Add(objResult);
                        break;
                    // The width here is a literal single byte rather than a ChannelObjectDataSize
                    // entry, and the offset step below matches it.
                    case (int)ChannelObjectType.CID_HighResetHysteresisValue:  //29
                        byteData = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Closed;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Open;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        // Advances by the same literal 1 used for the slice, keeping the cursor
                        // aligned.
                        CurrentParameterOffset += 1;
                        ParameterValueList.Add(objResult);
                        break;
                    // Futureinhibiton/Futureinhibitoff mapping sized by CDS_HighHighAlarmState;
                    // unmapped readings stay No.
                    case (int)ChannelObjectType.CID_HighHighAlarmState:  //32
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighHighAlarmState).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;


                        objResult.Value = doorOpenCloseResult;


                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighHighAlarmState);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_HardHighEngineeringUnitlimitValue30, following the
                    // NA-or-float pattern.
                    case (int)ChannelObjectType.CID_HardHighEngineeringUnitlimitValue30:  //30
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HardHighEngineeringUnitlimitValue30).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HardHighEngineeringUnitlimitValue30);
                        ParameterValueList.Add(objResult);
                        break;
                    // One-byte field given by a literal width, mapped to disabled/enabled with No
                    // as the fallback.
                    case (int)ChannelObjectType.CID_HighEngineeringUnitAlarmLimit:  //31
                        byteData = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.disabled;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.enabled;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += 1;
                        ParameterValueList.Add(objResult);
                        break;
                    // Four-byte float field with a literal width. From offset 20 it copies indexes
                    // 20 to 23, decodes them unless NA, and leaves the cursor at 24.
                    case (int)ChannelObjectType.CID_LowLowEngineeringUnitLimit:  //33
                        byteData = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }

                        retVal = true;
                        CurrentParameterOffset += 4;
                        ParameterValueList.Add(objResult);
                        break;
                    // The slice and offset step use the CDS_HighHighEngineeringUnitLimitInhibit
                    // size, and the byte is mapped to Futureinhibiton/Futureinhibitoff.
                    case (int)ChannelObjectType.CID_HighHighEngineeringUnitLimit:  //57
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighHighEngineeringUnitLimitInhibit).ToArray();
                        intData = ResponseParser.ExtractBoolEnum(byteData);

                        if (intData == (int)BooleanResponseCodes.No)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibiton;
                        else if (intData == (int)BooleanResponseCodes.Yes)
                            doorOpenCloseResult = BooleanResponseCodes.Futureinhibitoff;

                        objResult.Value = doorOpenCloseResult;

                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighHighEngineeringUnitLimitInhibit);
                        ParameterValueList.Add(objResult);
                        break;
                    // Float field sized by CDS_HighHighEngineeringUnitAlarmLimit, following the
                    // NA-or-float pattern.
                    case (int)ChannelObjectType.CID_HighHighEngineeringUnitAlarmLimitValue56:  //56
                        byteData = spiResponse.GetRange(CurrentParameterOffset, (int)ChannelObjectDataSize.CDS_HighHighEngineeringUnitAlarmLimit).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != (int)BooleanResponseCodes.NA)
                        {
                            objResult.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            objResult.Value = string.Empty;
                        }
                        retVal = true;
                        CurrentParameterOffset += ((int)ChannelObjectDataSize.CDS_HighHighEngineeringUnitAlarmLimit);
                        ParameterValueList.Add(objResult);
                        break;
                    // IDs without a case here are parsed by the base class. In this path nothing
                    // is added to ParameterValueList and the offset is not moved by this method.
                    default:
                        // responseData is passed by ref, so the base parser can change what the
                        // caller's variable refers to, not only its contents.
                        retVal = base.ParseResponseApdu(spiResponse, ref responseData);
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs the message and stack trace, then carries on without rethrowing, so callers
                // learn of the failure only through the return value and the response code.
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                // Overrides any true set earlier in the case, so a case that failed partway never
                // reports success.
                retVal = false;
                // Parsed values are not stored in responseData by the handled cases; this failure
                // code is the only thing this method writes into it directly.
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCodes.ApduParsingFailed;
            }

            // True means one parameter was decoded, or the base parser reported success. False
            // means parsing threw, or the base parser reported failure.
            return retVal;
        }

        #endregion ..Methods..
    }
}
