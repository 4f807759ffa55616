namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the non-secure digital output (Digout) and analog output (Aom) data elements.
    /// The two families are read by different commands, so their ID ranges overlap.
    /// </summary>
    public enum DataElementIDs
    {
        #region DIGITAL OUTPUT (ROM) PARAMETERS

        /// <summary>Legacy tamper state mask of the isolated outputs (one byte flag).</summary>
        DigoutIsolatedLegacyTamperStateMask = 10,

        /// <summary>Secure tamper state mask of the isolated outputs (one byte flag).</summary>
        DigoutIsolatedSecureTamperStateMask = 11,

        /// <summary>Expiration counter of the isolated outputs (minutes, seconds).</summary>
        DigoutIsolatedExpirationCounterValue = 12,

        /// <summary>Expiration time limit of the isolated outputs (minutes, seconds).</summary>
        DigoutIsolatedExpirationTimeLimit = 13,

        /// <summary>Non-secure tamper state mask of the isolated outputs (one byte flag).</summary>
        DigoutIsolatedNonSecureTamperStateMask = 14,

        /// <summary>Channels monitored for the high state (64 channel bit field).</summary>
        DigoutMonitorHighChannelEnableMask = 15,

        /// <summary>Channels monitored for the low state (64 channel bit field).</summary>
        DigoutMonitorLowChannelEnableMask = 16,

        /// <summary>Channels with an unacknowledged alarm (64 channel bit field).</summary>
        DigoutMonitorState_UnAckAlarm = 17,

        /// <summary>Channels with an unacknowledged fault (64 channel bit field).</summary>
        DigoutMonitorState_UnAckFault = 18,

        /// <summary>Channels acknowledged (64 channel bit field).</summary>
        DigoutMonitorState_UnAckAcknowledged = 19,

        /// <summary>Channels reset (64 channel bit field).</summary>
        DigoutMonitorState_UnAckReset = 20,

        /// <summary>Status flags of the outputs (one raw byte).</summary>
        DigoutStateStatusFlags = 21,

        /// <summary>Output goes to its previous or to its fault state (one byte flag).</summary>
        DigoutStateChangeToPreviousStatus = 22,

        /// <summary>Safe tamper state mask of the isolated outputs (one byte flag).</summary>
        DigoutIsolatedSafeTamperStateMask = 23,

        /// <summary>Alarm of the status monitor (one byte flag).</summary>
        DigoutStateStatusMonitorAlarm = 24,

        /// <summary>Alarm enable of the state mask (one byte flag).</summary>
        DigoutStateMaskAlarmEnable = 25,

        #endregion

        #region ANALOG OUTPUT (AOM) PARAMETERS

        /// <summary>Filter status (one byte).</summary>
        AomFilterStatus = 10,

        /// <summary>Time offset monitoring error of the variable zero (one byte flag).</summary>
        AomZeroVarTimeOffsetMonitoringError = 11,

        /// <summary>Constant zero monitoring enabled (one byte flag).</summary>
        AomZeroConstMonitorEnabled = 12,

        /// <summary>Constant zero monitoring paused (one byte flag).</summary>
        AomZeroConstPauseMonitoring = 13,

        /// <summary>Pause value of the constant zero monitoring (float).</summary>
        AomZeroConstPauseMonitoringValue = 14,

        /// <summary>Direction check of the constant zero enabled (one byte flag).</summary>
        AomZeroConstDirectionEnable = 15,

        /// <summary>Direction value of the constant zero (float).</summary>
        AomZeroConstDirectionValue = 16,

        /// <summary>Direct count of the filter (four bytes).</summary>
        AomFilterDirectCount = 17,

        /// <summary>Unstable count of the filter (four bytes).</summary>
        AomFilterUnstableCount = 18

        #endregion
    }
}
