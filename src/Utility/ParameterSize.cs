namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Sizes in bytes of parameter values in a response.
    /// </summary>
    public enum ParameterSize
    {
        /// <summary>A 64 channel bit field: two 32 bit words.</summary>
        SIXTY_FOUR_CHANNEL_BITFIELD_SIZE = 8
    }
}
