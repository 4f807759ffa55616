namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Counter operations and power supply / system events reported by the digital input module.
    /// </summary>
    public enum PsuEventType
    {
        #region COUNTER OPERATIONS

        /// <summary>Increment (wire value 0).</summary>
        INCREMENT = 0,

        /// <summary>Decrement (wire value 1).</summary>
        DECREMENT = 1,

        /// <summary>Set to zero (wire value 2).</summary>
        SET_TO_ZERO = 2,

        /// <summary>Set to one (wire value 3).</summary>
        SET_TO_ONE = 3,

        #endregion

        #region EVENTS

        /// <summary>System warm start.</summary>
        SYSTEM_WARMSTART,

        /// <summary>System cold start.</summary>
        SYSTEM_COLDSTART,

        /// <summary>Backup power of the power supply recovered.</summary>
        PSU_BACKUP_POWER_RECOVERED,

        /// <summary>Power supply failed.</summary>
        PSU_POWER_FAILED

        #endregion
    }
}
