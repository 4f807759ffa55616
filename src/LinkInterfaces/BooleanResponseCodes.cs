using Link.Cob.NonSafe.Utility;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result codes and two-state parameter values a parser reports. Each two-state value equals
    /// the byte the controller sends for it, so a value read back can be written unchanged.
    /// </summary>
    public enum BooleanResponseCodes
    {
        /// <summary>Result byte 0: command done, data follows.</summary>
        SUCCESS = 0,

        /// <summary>Result byte 0: command done, data follows.</summary>
        Success = 0,

        /// <summary>Result byte 0: command acknowledged.</summary>
        ACK = 0,

        /// <summary>Result byte 0 of a digital output write: parameter report follows.</summary>
        Error = 0,

        /// <summary>Result byte 1: request accepted, result to be fetched after the reported wait cycles.</summary>
        PENDING = 1,

        /// <summary>Result byte 1 of a digital output write: accepted, wait cycles follow.</summary>
        Processed = 1,

        /// <summary>Result byte 1 (accepted, wait) and parameter byte 1.</summary>
        True = 1,

        /// <summary>Parameter byte 0.</summary>
        False = 0,

        /// <summary>Flag set.</summary>
        TRUE = 1,

        /// <summary>Flag clear.</summary>
        FALSE = 0,

        /// <summary>Fault flag set.</summary>
        Failure = 1,

        /// <summary>Fault byte 1.</summary>
        FAILURE = 1,

        /// <summary>Fault byte 0.</summary>
        NORMAL = 0,

        Yes = 1,
        No = 0,
        Open = 1,
        Closed = 0,

        /// <summary>Unit inhibited byte 1.</summary>
        Futureinhibitoff = 1,

        /// <summary>Unit inhibited byte 0.</summary>
        Futureinhibiton = 0,

        enabled = 1,
        disabled = 0,
        ENABLED = 1,
        DISABLED = 0,
        Enabled = 1,
        Disabled = 0,
        NotEnabled = 0,
        Done = 1,
        NotDone = 0,

        Digout_out_of_Tamper = 1,
        Digout_is_in_Tamper = 0,
        Digin_and_Digout_Secure_are_out_of_Tamper = 1,
        Digin_or_Digout_Secure_are_in_Tamper = 0,
        Digout_SetTo_PreviousStatus = 1,
        Digout_SetTo_FaultStatus = 0,
        UsePermT1 = 0,
        UseHoldT1 = 1,
        TestEnabled_1 = 0,
        TestDisabled_1 = 1,
        TestEnabled_2 = 0,
        TestDisabled_2 = 1,
        DisableBank2 = 0,
        EnableBank2 = 1,

        High = 0,
        Low = 1,

        ALARM_OFF = 0,
        ALARM_ON = 1,
        ALARM_DELAY_OFF = 0,
        ALARM_DELAY_ON = 1,
        ALARM_NOT_DELAYED = 0,
        ALARM_DELAYED = 1,
        ALARM_SENSOR_FAULT_OFF = 0,
        ALARM_SENSOR_FAULT_ON = 1,

        BOOLSHORTIDDISABLED = 0,
        BOOLSHORTIDENABLED = 1,
        BOOLSHORTIDNOTPRESENT = 0,
        BOOLSHORTIDPRESENT = 1,
        BOOLSHORTTESTISDISABLED = 0,
        BOOLSHORTTESTISENABLED = 1,
        AIM4ORNSC48ANSCSHORTIDEXPLICIT = 0,
        AIM4ORNSC48NSCSHORTIDIMPLICIT = 1,

        NumericReplyTrue = 0,
        NumericReplyFalse = 1,
        NumericReplyLatched = 0,
        NumericReplyNonLatched = 1,
        NumericReplyTriggered = 0,
        NumericReplyNotTriggered = 1,

        ACLOW_VALUE_ABOVE_SPECIAL = 0,
        ACLOW_VALUE_BELOW_SPECIAL = 1,
        PSU_CONFIG_ON_DELAY_100MSEC = 0,
        PSU_CONFIG_ON_DELAY_500MSEC = 1,
        PSU_CONFIG_ON_DELAY_4SEC = 2,
        NSC_DIMMING_DISABLED = 0,
        NSC_DIMMING_ENABLED = 1,
        AC_SWITCH_DISABLED = 0,
        AC_SWITCH_ENABLED = 1,

        BATTERY_NORMAL = 0,
        BATTERY_LOW = 1,
        OUTSIDE_RANGE = 0,
        IN_RANGE = 1,
        POWER_SUPPLY_NOT_DETECTED = 2,
        OPERATIONAL = 0,
        MODULE_FAULT = 1,

        SAFETY_FR_ENABLED = 0,
        SAFETY_FR_DISABLED = 1,
        SAFE_TIMEOUT_DISABLED = 0,
        SAFE_TIMEOUT_ENABLED = 1,

        DOOR_OPEN = ConstantValue.CCB_ENUM_OPEN,
        DOOR_CLOSE = ConstantValue.CCB_ENUM_CLOSED,
        READY_YES = ConstantValue.CCB_ENUM_YES,
        READY_NO = ConstantValue.CCB_ENUM_NO,

        /// <summary>Local PSU supply select: non-safe supply.</summary>
        NON_SAFE = (int)LocalPsuSupplySelct.NON_SAFE,

        /// <summary>Local PSU supply select: safety supply.</summary>
        SAFETY = (int)LocalPsuSupplySelct.SAFETY,

        /// <summary>Local PSU rating: 500 mA.</summary>
        SAFETY500 = (int)LocalPsuRating.Local_PSU_500mA,

        /// <summary>Local PSU rating: 18 V.</summary>
        NON_SAFE18 = (int)LocalPsuRating.Local_PSU_18V,

        SET_ENABLE_THERMAL_OVERLOAD_TO_TRUE = (int)NscConstants.TRUE_VALUE,
        SET_ENABLE_THERMAL_OVERLOAD_TO_FALSE = (int)NscConstants.FALSE_VALUE,
        SET_ENABLE_BOLCKING_SET_TO_TRUE = (int)NscConstants.TRUE_VALUE,
        SET_ENABLE_BOLCKING_SET_TO_FALSE = (int)NscConstants.FALSE_VALUE,

        /// <summary>Parameter byte 255: value not applicable.</summary>
        NA = 255,

        /// <summary>Parameter byte 255: value not applicable.</summary>
        NOT_APPLICABLE = 255,

        /// <summary>Initial value of a parsed parameter, kept when the byte matches no known state.</summary>
        CONFIGURATION_RSP_ERROR,

        /// <summary>Initial value of a parsed parameter, kept when the byte matches no known state.</summary>
        INVALID,

        /// <summary>Initial value of a parsed parameter, kept when the byte matches no known state.</summary>
        Invalid,

        /// <summary>Initial value of a parsed parameter, kept when the byte matches no known state.</summary>
        None,

        /// <summary>Initial value of a parsed parameter, kept when the byte matches no known state.</summary>
        UNKOWN_VALID,

        /// <summary>Response too short for the parameters it announces.</summary>
        STATUS_BUFFER_TOOSMALL
    }
}
