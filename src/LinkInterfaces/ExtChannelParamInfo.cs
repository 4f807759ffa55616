namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Parameter IDs of the local power supply parameters.
    /// </summary>
    public enum ExtChannelParamInfo
    {
        /// <summary>Supply selection of the local power supply (one byte).</summary>
        ANSC_NSC_NONSAFE_LOCAL_PSU_SUPPLY_SELECT,

        /// <summary>Rating of the local power supply (one byte).</summary>
        ANSC_NSC_NONSAFE_PSU_RATING,

        /// <summary>Cut-off voltage of the external power supply (one byte, 255 when not applicable).</summary>
        ANSC_NSC_NONSAFE_EXT_PSU_CUTOFFVOLTAGE
    }
}
