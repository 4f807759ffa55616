using System.Collections.Generic;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Status of the CCB (central control block) pair as reported by the CCB status commands.
    /// </summary>
    public class Ccb
    {
        #region STATE PROPERTIES

        /// <summary>Control block state (bits 0 - 3 of the first control block state byte).</summary>
        public CcbState State { get; set; }

        /// <summary>Currently active control block (bit 4: master, bit 5: redundant).</summary>
        public ActiveCcb CurrentlyActiveCcb { get; set; }

        /// <summary>CCB system image failure (bit 6 of the first control block state byte).</summary>
        public BooleanResponseCodes SystemImageError { get; set; }

        /// <summary>Ring A interrupted (bit 0 of the second control block state byte).</summary>
        public BooleanResponseCodes RingAInterrupted { get; set; }

        /// <summary>Ring B interrupted (bit 1 of the second control block state byte).</summary>
        public BooleanResponseCodes RingBInterrupted { get; set; }

        /// <summary>New I/O module detected (bit 2 of the second control block state byte).</summary>
        public BooleanResponseCodes NewIoModuleDetected { get; set; }

        /// <summary>Firmware mismatch between the CCBs (bit 3 of the second control block state byte).</summary>
        public BooleanResponseCodes FirmwareMismatch { get; set; }

        /// <summary>Current state of the master CCB.</summary>
        public CcbState MasterCcbCurrentState { get; set; }

        /// <summary>Previous state of the master CCB.</summary>
        public CcbState MasterCcbPreviousState { get; set; }

        /// <summary>Current state of the redundant CCB.</summary>
        public CcbState RedundantCcbCurrentState { get; set; }

        /// <summary>Previous state of the redundant CCB.</summary>
        public CcbState RedundantCcbPreviousState { get; set; }

        /// <summary>COBI CCB status byte.</summary>
        public byte GetCobiCcbStatus { get; set; }

        /// <summary>State of the ring network initialization.</summary>
        public RingNetworkStatus NetworkInitializationState { get; set; }

        #endregion STATE PROPERTIES

        #region IDENTIFICATION PROPERTIES

        /// <summary>Firmware version of the master CCB (4 bytes).</summary>
        public List<byte> MasterCcbFirmwareVersion { get; set; }

        /// <summary>Firmware version of the redundant CCB (4 bytes).</summary>
        public List<byte> RedundantCcbFirmwareVersion { get; set; }

        /// <summary>UD_ID of the master CCB (6 bytes).</summary>
        public List<byte> MasterCcbUdId { get; set; }

        /// <summary>UD_ID of the redundant CCB (6 bytes).</summary>
        public List<byte> RedundantCcbUdId { get; set; }

        /// <summary>UD_ID of the newly detected I/O module (6 bytes).</summary>
        public List<byte> UdIdNewlyDetectedIoModule { get; set; }

        /// <summary>Power on self test ID of the active CCB.</summary>
        public byte ActiveCcbPowerOnSelfTestID { get; set; }

        #endregion IDENTIFICATION PROPERTIES

        #region RING PROPERTIES

        /// <summary>Active ring.</summary>
        public byte ActiveRing { get; set; }

        /// <summary>Communication error counter of ring A.</summary>
        public int RingACommunicationErrorCounter { get; set; }

        /// <summary>Communication error counter of ring B.</summary>
        public int RingBCommunicationErrorCounter { get; set; }

        /// <summary>Fault location on ring A.</summary>
        public byte RingAFaultLocation { get; set; }

        /// <summary>Fault location on ring B.</summary>
        public byte RingBFaultLocation { get; set; }

        /// <summary>Ring on which the first ring fault was detected.</summary>
        public RingID RingFault1RingID { get; set; }

        /// <summary>Ring on which the second ring fault was detected.</summary>
        public RingID RingFault2RingID { get; set; }

        #endregion RING PROPERTIES

        #region DIAGNOSTIC PROPERTIES

        /// <summary>Offline diagnostic state of the master CCB.</summary>
        public uint MasterCcbOfflineDiagnosticState { get; set; }

        /// <summary>Runtime diagnostic state of the master CCB.</summary>
        public uint MasterCcbRuntimeDiagnosticState { get; set; }

        /// <summary>Offline diagnostic state of the redundant CCB.</summary>
        public uint RedundantCcbOfflineDiagnosticState { get; set; }

        /// <summary>Runtime diagnostic state of the redundant CCB.</summary>
        public uint RedundantCcbRuntimeDiagnosticState { get; set; }

        #endregion DIAGNOSTIC PROPERTIES
    }
}
