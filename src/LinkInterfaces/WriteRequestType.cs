namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Kind of write request a formatter forms. Each formatter names the two modes in its own words:
    /// the names of a write that carries the parameter values stand for the persistent write,
    /// the names of a request that carries the parameter IDs only stand for the other mode.
    /// </summary>
    public enum WriteRequestType
    {
        /// <summary>Write of parameter values, kept by the controller.</summary>
        ePersistentWrite = 0,
        NormalWrite = ePersistentWrite,
        WRITE_REQUEST = ePersistentWrite,
        PARAM_WITH_VALUE = ePersistentWrite,
        WRITE_MODIFYPARAMETERVALUE = ePersistentWrite,
        WRITE = ePersistentWrite,
        WRITE_PARAMETER = ePersistentWrite,
        ValueBased = ePersistentWrite,
        WriteParam = ePersistentWrite,
        WriteShortModuleParameter = ePersistentWrite,

        /// <summary>Request that carries the parameter IDs only.</summary>
        MassiveDownLoad = 1,
        WRITE_REQUEST_PARAMETERIDS = MassiveDownLoad,
        PARAM_WITH_OUT_VALUE = MassiveDownLoad,
        WRITE_CLEARPARAMETERVALUE = MassiveDownLoad,
        READ = MassiveDownLoad,
        WRITE_COMMAND = MassiveDownLoad,
        IdBased = MassiveDownLoad,
        ReadParam = MassiveDownLoad,
        WriteDefaultValuesOfAllParameterId = MassiveDownLoad
    }
}
