namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Bytes the CCB sends for a two-state parameter.
    /// </summary>
    public enum CCBBooleanResponseType
    {
        /// <summary>Parameter byte 0: false.</summary>
        CCB_PARAM_FALSE = 0,

        /// <summary>Parameter byte 1: true.</summary>
        CCB_PARAM_TRUE = 1
    }
}
