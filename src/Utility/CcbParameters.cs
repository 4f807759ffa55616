namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the CCB status commands. The ANSC CCB detail status command uses the
    /// same IDs as the COBI CCB status command for the parameters both of them report.
    /// </summary>
    public enum CcbParameters
    {
        #region COBI CCB STATUS PARAMETERS

        /// <summary>Control block state and fault flags (4 bytes).</summary>
        CONTROL_BLOCK_STATE = 1,

        /// <summary>Firmware revision of the master CCB (4 bytes).</summary>
        MASTER_FW_REVISION,

        /// <summary>Firmware revision of the redundant CCB (4 bytes).</summary>
        REDUNDANT_FW_REVISION,

        /// <summary>UD_ID of the master CCB (6 bytes).</summary>
        MASTER_UDID,

        /// <summary>UD_ID of the redundant CCB (6 bytes).</summary>
        REDUNDANT_UDID,

        /// <summary>Active ring (1 byte).</summary>
        ACTIVE_RING,

        /// <summary>Ring A communication error counter (4 bytes).</summary>
        RING_A_COMM_ERROR_COUNTER,

        /// <summary>Ring B communication error counter (4 bytes).</summary>
        RING_B_COMM_ERROR_COUNTER,

        /// <summary>Power on self test ID of the active CCB (1 byte).</summary>
        ACTIVE_CCB_POST_ID,

        /// <summary>Offline diagnostic state of the master CCB (4 bytes).</summary>
        MASTER_CCB_OFFLINE_DIAGNOSTIC_STATE,

        /// <summary>Runtime diagnostic state of the master CCB (4 bytes).</summary>
        MASTER_CCB_RUNTIME_DIAGNOSTIC_STATE,

        /// <summary>Offline diagnostic state of the redundant CCB (4 bytes).</summary>
        REDUNDANT_CCB_OFFLINE_DIAGNOSTIC_STATE,

        /// <summary>Runtime diagnostic state of the redundant CCB (4 bytes).</summary>
        REDUNDANT_CCB_RUNTIME_DIAGNOSTIC_STATE,

        /// <summary>UD_ID of the newly detected I/O module (6 bytes).</summary>
        NEW_IO_UD_ID_DETECTED,

        /// <summary>Current state of the master CCB (1 byte).</summary>
        MASTER_STATE,

        /// <summary>Previous state of the master CCB (1 byte).</summary>
        MASTER_PREVIOUS_STATE,

        /// <summary>Current state of the redundant CCB (1 byte).</summary>
        REDUNDANT_STATE,

        /// <summary>Previous state of the redundant CCB (1 byte).</summary>
        REDUNDANT_PREVIOUS_STATE,

        /// <summary>Ring A fault location (1 byte).</summary>
        RING_A_FAULT_LOCATION,

        /// <summary>Ring B fault location (1 byte).</summary>
        RING_B_FAULT_LOCATION,

        /// <summary>COBI CCB status (1 byte).</summary>
        COBI_STATUS,

        /// <summary>Ring ID of the first ring fault (1 byte).</summary>
        RING_FAULT1_RING_ID,

        /// <summary>Ring ID of the second ring fault (1 byte).</summary>
        RING_FAULT2_RING_ID,

        #endregion COBI CCB STATUS PARAMETERS

        #region ANSC CCB DETAIL STATUS PARAMETERS

        /// <summary>Active CCB status and fault flags (4 bytes).</summary>
        Active_CCB_Status = 1,

        /// <summary>Firmware version of the master CCB (4 bytes).</summary>
        FirmwareVersion_Of_Master_CCB,

        /// <summary>Firmware version of the redundant CCB (4 bytes).</summary>
        FirmwareVersion_Of_Redundant_CCB,

        /// <summary>UD_ID of the master CCB (6 bytes).</summary>
        UDID_Of_Master_CCB,

        /// <summary>UD_ID of the redundant CCB (6 bytes).</summary>
        UDID_Of_Redundant_CCB,

        /// <summary>Active ring (1 byte).</summary>
        Active_Ring,

        /// <summary>Ring A communication error counter (4 bytes).</summary>
        RingANumberOfCommunicationErrors,

        /// <summary>Ring B communication error counter (4 bytes).</summary>
        RingBNumberOfCommunicationErrors,

        /// <summary>Power on self test ID of the active CCB (1 byte).</summary>
        Active_CCB_POST_ID,

        /// <summary>Offline diagnostic state of the master CCB (4 bytes).</summary>
        Master_CCB_Offline_Diagnostic_State,

        /// <summary>Runtime diagnostic state of the master CCB (4 bytes).</summary>
        Master_CCB_Runtime_Diagnostic_State,

        /// <summary>Offline diagnostic state of the redundant CCB (4 bytes).</summary>
        Redundant_CCB_Offline_Diagnostic_State,

        /// <summary>Runtime diagnostic state of the redundant CCB (4 bytes).</summary>
        Redundant_CCB_Runtime_Diagnostic_State,

        /// <summary>UD_ID of the newly detected I/O module (6 bytes).</summary>
        UD_ID_Of_The_Newly_Detected_I_O_Module,

        /// <summary>Current state of the master CCB (1 byte).</summary>
        Master_CCB_Current_State,

        /// <summary>Previous state of the master CCB (1 byte).</summary>
        Master_CCB_Previous_State,

        /// <summary>Current state of the redundant CCB (1 byte).</summary>
        Redundant_CCB_Current_State,

        /// <summary>Previous state of the redundant CCB (1 byte).</summary>
        Redundant_CCB_Previous_State,

        /// <summary>Ring network initialization state (1 byte).</summary>
        Network_Initialization_State

        #endregion ANSC CCB DETAIL STATUS PARAMETERS
    }
}
