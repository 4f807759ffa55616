namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// State of an I/O module, as coded in the low nibble of the module state byte.
    /// </summary>
    public enum ModuleState
    {
    }
}
