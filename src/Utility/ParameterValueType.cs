namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Values of the ring status parameters; the same values as
    /// <see cref="Link.Cob.LinkInterfaces.RingNetworkStatus"/>.
    /// </summary>
    public enum ParameterValueType
    {
        /// <summary>Ring network not initialised.</summary>
        PARAM_VALUE_NETWORK_STATUS_NOT_INITIALIZED = (int)Link.Cob.LinkInterfaces.RingNetworkStatus.NOT_INITIALIZED,

        /// <summary>Ring network initialisation in progress.</summary>
        PARAM_VALUE_NETWORK_STATUS_INREPROGESS = (int)Link.Cob.LinkInterfaces.RingNetworkStatus.INTIALIZING,

        /// <summary>Ring network initialised.</summary>
        PARAM_VALUE_NETWORK_STATUS_INITIALIZED = (int)Link.Cob.LinkInterfaces.RingNetworkStatus.INTIALIZED,

        /// <summary>Ring communication normal.</summary>
        PARAM_VALUE_RING_COMM_STATUS_NORMAL = (int)Link.Cob.LinkInterfaces.RingNetworkStatus.NORMAL
    }
}
