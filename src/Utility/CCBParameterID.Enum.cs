namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the CCB parameter read.
    /// </summary>
    public enum CCBParameterID
    {
        /// <summary>Audible alarm status (one byte).</summary>
        PARAM_AUDIBLE_ALARM_STATUS,

        /// <summary>End door 1 active (one byte flag).</summary>
        PARAM_END_DOOR_01_ACTIVE,

        /// <summary>End door 2 active (one byte flag).</summary>
        PARAM_END_DOOR_02_ACTIVE,

        /// <summary>End devices (one byte).</summary>
        PARAM_END_DEVICES,

        /// <summary>CCB timers (one byte flag, 0xFF when off).</summary>
        PARAM_CCB_TIMERS
    }
}
