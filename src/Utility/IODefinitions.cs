namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the digital input module (DIM) read.
    /// </summary>
    public enum IODefinitions
    {
        /// <summary>Last power supply / system event (one byte, a <see cref="PsuEventType"/>).</summary>
        READ_DIM,

        /// <summary>AC input status (one byte).</summary>
        AC_IN_STATUS,

        /// <summary>Backup battery status (one byte).</summary>
        BACKUP_BATTERY_STATUS,

        /// <summary>Voltage alarm: outside range, in range or no power supply (one byte).</summary>
        VOLTAGE_ALARM,

        /// <summary>Module fault (one byte).</summary>
        MODULE_FAULT,

        /// <summary>Ring fault (one byte).</summary>
        RING_FAULT,

        /// <summary>Tamper (one byte).</summary>
        TAMPER,

        /// <summary>Channels with a system supervision fault (64 channel bit field).</summary>
        SYSTEM_CH_SUPERVISION_FAULT,

        /// <summary>Disabled channels (192 channel bit field).</summary>
        CH_DISABLED,

        /// <summary>Faulty channels (192 channel bit field).</summary>
        CH_FAULT
    }
}
