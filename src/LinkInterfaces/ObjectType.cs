namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Kinds of object a configuration message addresses (sent as one byte).
    /// </summary>
    public enum ObjectType : byte
    {
        CCB,
        LocalPsu,
        Module,
        STANDARDIoChannel,
        SafetyIoChannel
    }
}
