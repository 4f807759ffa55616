namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Supply selection of the local power supply.
    /// </summary>
    public enum LocalPsuSupplySelct
    {
        /// <summary>Non-safe supply.</summary>
        NON_SAFE,

        /// <summary>Safety supply.</summary>
        SAFETY
    }
}
