namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the digital output module (DOM) configuration read.
    /// </summary>
    public enum ParameterValue
    {
        /// <summary>Validation enabled (one byte flag).</summary>
        VALIDATION_ENABLED,

        /// <summary>Test enabled (one byte flag).</summary>
        TEST_ENABLED,

        /// <summary>Validation delay (minutes, seconds).</summary>
        VALIDATION_DELAY,

        /// <summary>Minimum hold time (minutes, seconds).</summary>
        MINIMUM_HOLD_TIME,

        /// <summary>Stuck channels (64 channel bit field).</summary>
        STUCK_CHANNELS,

        /// <summary>Shorted channels (64 channel bit field).</summary>
        SHORTED_CHANNELS,

        /// <summary>Validated channels (64 channel bit field).</summary>
        VALIDATED_CHANNELS,

        /// <summary>Available channels (64 channel bit field).</summary>
        CHANNELS_AVAILABLE,

        /// <summary>Channels commanded to be on (64 channel bit field).</summary>
        COMMANDED_TO_BE_ON_CHANNELS,

        /// <summary>Channels whose device is not ready (64 channel bit field).</summary>
        DN_NOT_READY_FOR_CHANNEL,

        /// <summary>Device voltage limit (one byte).</summary>
        DEVICE_VOLTAGE_LIMIT,

        /// <summary>Device current threshold (one byte).</summary>
        DEVICE_CURRENT_THRESHOLD,

        /// <summary>Device temperature threshold (one byte).</summary>
        DEVICE_TEMPERATURE_THRESHOLD,

        /// <summary>Voltage limit of the device node (one byte).</summary>
        DN_VOLTAGE_LIMIT,

        /// <summary>Current threshold of the device node (one byte).</summary>
        DN_CURRENT_THRESHOLD,

        /// <summary>Temperature threshold of the device node (one byte).</summary>
        DN_TEMPERATURE_THRESHOLD
    }
}
