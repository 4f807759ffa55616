/*
 * Digital-input read command whose request building and response parsing both pass unchanged to
 * NscChannelParameterRead.
 */
using System.Collections.Generic;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    class NscDigitalInputRead : NscChannelParameterRead
    {
        public NscDigitalInputRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {

        }
        /// <summary>
        /// Both overrides only forward to the base, so any change belongs there.
        /// </summary>
        public override List<byte> CreateApdu()
        {
            return base.CreateApdu();
        }

        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            return base.ParseResponseApdu(spiResponse, ref responseData);
        }
    }
}
