/*
 * Gives the byte count of each analog input channel object as an enum value, so a size is read
 * with a cast to int, e.g. (int)ChannelObjectDataSize.CDS_LongTag is 62. Many members share a
 * value, which the enum type cannot tell apart.
 */
namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Data sizes, in bytes, of the objects of an analog input channel.
    /// </summary>
    public enum ChannelObjectDataSize
    {
        #region TEXT

        /// <summary>Channel description: 31 UTF-16 characters.</summary>
        CDS_ChannelDescription = 62,

        /// <summary>Long tag: 31 UTF-16 characters.</summary>
        CDS_LongTag = 62,

        /// <summary>Short tag: 21 UTF-16 characters.</summary>
        CDS_ShortTag = 42,

        /// <summary>Engineering unit: 6 UTF-16 characters.</summary>
        CDS_EngineeringUnit = 12,

        #endregion TEXT

        #region FLOAT

        /// <summary>
        /// These members all equal 4, so CDS_Deadband == CDS_MaxVal is true, Enum.ToString of a
        /// value of 4 may print any of their names, and a switch cannot list two of them as
        /// separate cases.
        /// </summary>
        CDS_CjcTemperature = 4,
        CDS_Deadband = 4,
        CDS_Delta = 4,
        CDS_HardHighEngineeringUnitlimitValue30 = 4,
        CDS_HighAdjustment = 4,
        CDS_HighCalibrationValue = 4,
        CDS_HighHighEngineeringUnitAlarmLimit = 4,
        CDS_HighRange = 4,
        CDS_HighRangeValue = 4,
        CDS_HighRepetitive = 4,
        CDS_InhibitMode = 4,
        CDS_InhibitValue = 4,
        CDS_LowAdjustment = 4,
        CDS_LowCalibrationValue = 4,
        CDS_LowEngineeringUnitAlarmLimit = 4,
        CDS_LowRange = 4,
        CDS_LowResetHysteresisValue = 4,
        CDS_MaxVal = 4,
        CDS_MeasuredValue = 4,
        CDS_MeasuredVar = 4,
        CDS_MinVal = 4,
        CDS_NcValue = 4,
        CDS_SetPointAValue = 4,
        CDS_Signal = 4,
        CDS_SignalProcessingStatus = 4,
        CDS_StartValue = 4,

        #endregion FLOAT

        #region UINT16

        /// <summary>
        /// The two 2-byte members compare equal to each other, like the groups of equal size above
        /// and below.
        /// </summary>
        CDS_ChannelFilterRampboxcartime = 2,
        CDS_ChannelScanRate = 2,

        #endregion UINT16

        #region BYTE AND FLAG

        /// <summary>
        /// Members equal to 1 span bytes and flags alike; each takes one byte, so the 25 members
        /// here add up to 25 bytes.
        /// </summary>
        CDS_ChannelFunction = 1,
        CDS_ChannelLocked = 1,
        CDS_ChannelStatus = 1,
        CDS_CjcDetectedTemperature = 1,
        CDS_CjcMode = 1,
        CDS_FutureInhibitState = 1,
        CDS_HardHighEngineeringUnitLimit = 1,
        CDS_HardLowEngineeringUnitLimit = 1,
        CDS_HighAdjustmentInhibit = 1,
        CDS_HighEngineeringUnitAlarmInhibit = 1,
        CDS_HighHighAlarmState = 1,
        CDS_HighHighEngineeringUnitLimitInhibit = 1,
        CDS_InhibitStatus = 1,
        CDS_LastResetReason = 1,
        CDS_LowAdjustmentInhibit = 1,
        CDS_LowEngineeringUnitAlarmInhibit = 1,
        CDS_LowEngineeringUnitLimit = 1,
        CDS_LowLowAlarmState = 1,
        CDS_MedicalEquipment = 1,
        CDS_NcEnable = 1,
        CDS_NcMode = 1,
        CDS_NcState = 1,
        CDS_RateConstant = 1,
        CDS_SetPointAState = 1,
        CDS_UnitInhibited = 1

        #endregion BYTE AND FLAG
    }
}
