/*
 * Holds two lists of channel identifiers, one for inputs and one for outputs, with no behavior of
 * its own.
 */
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter.NscUtility
{
    public class EnabledChannelList
    {
        public List<ChannelIDType> InputChannels
        {
            get;
            set;
        }
        public List<ChannelIDType> OutputChannels
        {
            get;
            set;
        }
    }
}
