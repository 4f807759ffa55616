namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Sizes of the acknowledge / alarm data of the digital outputs.
    /// </summary>
    public static class AckArdData
    {
        #region CONSTANTS

        /// <summary>Bytes of a 64 channel mask sent as two 32 bit words.</summary>
        public const int MASK_SIZE_IN_2x32_BITS = 8;

        #endregion CONSTANTS
    }
}
