namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the NSC CCB parameters in the response to a CCB parameter write;
    /// the same IDs as <see cref="NSCCCBWriteParams"/>.
    /// </summary>
    public enum NSCCCBReadWriteParams
    {
        /// <summary>Random timeout value (one byte).</summary>
        Param_nscCcbsRandomTimeoutValue = (int)NSCCCBWriteParams.Param_nscCcbsRandomTimeoutValue,

        /// <summary>Random delay value (one byte flag).</summary>
        Param_nscCcbsRandomDelayValue = (int)NSCCCBWriteParams.Param_nscCcbsRandomDelayValue,

        /// <summary>Interval from no communication activation to inactive (one byte flag).</summary>
        Param_nscCcbNoCommActivationToInactiveInterval = (int)NSCCCBWriteParams.Param_nscCcbNoCommActivationToInactiveInterval,

        /// <summary>Failure count value (one byte).</summary>
        Param_nscCcbFailureCountValue = (int)NSCCCBWriteParams.Param_nscCcbFailureCountValue,

        /// <summary>Repeated message check (one byte: 0 or 255).</summary>
        Param_nscCcbRepeatedMessageCheck = (int)NSCCCBWriteParams.Param_nscCcbRepeatedMessageCheck
    }
}
