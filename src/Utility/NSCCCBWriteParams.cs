namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the NSC CCB parameters a CCB parameter write sends.
    /// </summary>
    public enum NSCCCBWriteParams
    {
        /// <summary>Random timeout value (one byte).</summary>
        Param_nscCcbsRandomTimeoutValue,

        /// <summary>Random delay value (one byte).</summary>
        Param_nscCcbsRandomDelayValue,

        /// <summary>Interval from no communication activation to inactive (one byte).</summary>
        Param_nscCcbNoCommActivationToInactiveInterval,

        /// <summary>Failure count value (one byte).</summary>
        Param_nscCcbFailureCountValue,

        /// <summary>Repeated message check (one byte).</summary>
        Param_nscCcbRepeatedMessageCheck
    }
}
