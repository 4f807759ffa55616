/*
 * Names the two channel directions: source as 0 and sink as 1.
 */
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public enum ChannelOrientation : int
    {
        Source = 0x00,
        Sink = 0x01     
    }
}
