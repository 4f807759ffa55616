namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Type of an I/O module, which is the type of the channels it carries.
    /// </summary>
    public enum ModuleType
    {
    }
}
