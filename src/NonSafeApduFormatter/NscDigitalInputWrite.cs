using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Write Channel & Parameter Command
    /// </summary>
    
    public class NscDigitalInputWrite : NscChannelParameterWrite
    {       

        /// <summary>
        /// Write Channel & Parameter Command class intialization
        /// </summary>
        /// <param name="cmdParameters">Input from COB</param>
        public NscDigitalInputWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
        }        
    }
}
