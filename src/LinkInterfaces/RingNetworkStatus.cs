namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// State of the ring network as the module reports it (one byte on the wire).
    /// </summary>
    public enum RingNetworkStatus
    {
        /// <summary>Ring network not initialised.</summary>
        NOT_INITIALIZED,

        /// <summary>Ring network initialisation in progress.</summary>
        INTIALIZING,

        /// <summary>Ring network initialised.</summary>
        INTIALIZED,

        /// <summary>Ring communication normal.</summary>
        NORMAL
    }
}
