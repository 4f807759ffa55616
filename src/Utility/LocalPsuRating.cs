namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Rating of the local power supply.
    /// </summary>
    public enum LocalPsuRating
    {
        /// <summary>500 mA rating.</summary>
        Local_PSU_500mA,

        /// <summary>18 V rating.</summary>
        Local_PSU_18V
    }
}
