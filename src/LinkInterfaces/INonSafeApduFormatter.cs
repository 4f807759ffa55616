using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// A non-safe command: forms the request APDU sent to the NSC and parses its response APDU.
    /// </summary>
    public interface INonSafeApduFormatter
    {
        /// <summary>
        /// Forms the request APDU of the command.
        /// </summary>
        /// <param name="formationType">Which request of the command to form.</param>
        /// <returns>Bytes to send to the NSC.</returns>
        List<byte> CreateApdu(CommandFormationType formationType);

        /// <summary>
        /// Parses a response APDU received from the NSC.
        /// </summary>
        /// <param name="formationType">Which response of the command is parsed.</param>
        /// <param name="responseApdu">Bytes received from the NSC.</param>
        /// <param name="parsedResponse">Receives the parsed fields.</param>
        /// <returns>True when the response was parsed successfully.</returns>
        bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse);
    }
}
