namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Miscellaneous marker values found in response data.
    /// </summary>
    public enum EnumMisc
    {
        /// <summary>First byte 255 of a field: no valid value stored.</summary>
        INVALID = 255
    }
}
