using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// The parameter part of a channel or object configuration message: the parameter IDs
    /// (and values) of one kind of object, and the parsing of their answer.
    /// </summary>
    public interface INonSafeConfigApdu
    {
        /// <summary>
        /// Forms the parameter part of the message.
        /// </summary>
        /// <returns>Bytes of the parameter part.</returns>
        List<byte> CreateApdu();

        /// <summary>
        /// Parses the answer of the controller.
        /// </summary>
        /// <param name="spiResponse">Bytes received from the NSC.</param>
        /// <param name="responseData">Receives the parsed fields.</param>
        /// <returns>True when the response was parsed successfully.</returns>
        bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData);
    }
}
