/*
 * Builds parameter sets, expected request frames and fake response frames, and runs a formatter's
 * parse step for the tests. Every frame starts with the fixed SESSION and TRANSACTION bytes, which
 * Parameters also hands to the formatter, so requests and parsed responses agree on them unless a
 * test changes a byte. Frames are assembled by Concat, and CRC trailers are appended afterwards to
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.NonSafeApduFormatter;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter.Tests
{
    /// <summary>
    /// Builds the parameters a caller hands in and the response frames the controller would send.
    /// </summary>
    internal static class Frames
    {
        /// <summary>
        /// Tests change this first byte of a response to provoke a session mismatch.
        /// </summary>
        internal const byte SESSION = 0x21;
        internal const byte TRANSACTION = 0x07;

        /// <summary>Parameters with the session and transaction ids, plus the given pairs.</summary>
        internal static IDataProvider Parameters(params object[] keysAndValues)
        {
            IDataProvider parameters = new DataProvider();
            parameters[CcbCommandParameters.SESSION_ID] = SESSION;
            parameters[CcbCommandParameters.TRANSACTION_ID] = TRANSACTION;
            // Arguments are read as key, value pairs: an odd count throws at index + 1, and a key
            // that is not a string throws on the cast.
            for (int index = 0; index < keysAndValues.Length; index += 2)
            {
                parameters[(string)keysAndValues[index]] = keysAndValues[index + 1];
            }
            return parameters;
        }

        /// <summary>Request frame: [session][transaction][command code LE][body...]</summary>
        internal static byte[] Request(ushort commandCode, params object[] body)
        {
            // BitConverter uses host byte order, so on a little-endian host 0x8025 becomes 0x25,
            // 0x80.
            return Concat(SESSION, TRANSACTION, BitConverter.GetBytes(commandCode), Concat(body));
        }

        /// <summary>Response frame: [session][transaction][command code LE][data...]</summary>
        internal static List<byte> Response(ushort commandCode, params object[] data)
        {
            // Tests put the result byte first in data, so it lands right after the command code.
            return Request(commandCode, data).ToList();
        }

        /// <summary>The frame with its CRC32 appended little-endian.</summary>
        internal static List<byte> WithCrc32(List<byte> frame)
        {
            // Works on a copy so the caller's list stays unchanged; the CRC covers every byte of
            // the frame.
            List<byte> result = new List<byte>(frame);
            result.AddRange(BitConverter.GetBytes(CRC.CalculateCRC32(frame)));
            return result;
        }

        /// <summary>The frame with its CRC16 appended little-endian.</summary>
        internal static List<byte> WithCrc16(List<byte> frame)
        {
            List<byte> result = new List<byte>(frame);
            result.AddRange(BitConverter.GetBytes(CRC.CalculateCRC16(frame)));
            return result;
        }

        /// <summary>A user name as the NSC sends it: padded, encrypted, UTF-16.</summary>
        internal static byte[] UserName(string name)
        {
            // Pads with '\0' to the maximum name length before encrypting, then takes the UTF-16
            // bytes of the result.
            return Encoding.Unicode.GetBytes(CredentialsEncryptionUtility.Encrypt(name.PadRight(ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, '\0')));
        }

        /// <summary>Bytes of a decoded user name as text.</summary>
        internal static string Text(IEnumerable<byte> unicode)
        {
            return Encoding.Unicode.GetString(unicode.ToArray()).TrimEnd('\0');
        }

        internal static byte[] Concat(params object[] parts)
        {
            List<byte> bytes = new List<byte>();
            // Byte arrays and other byte sequences are appended whole; anything else must fit in
            // one byte, so Convert.ToByte throws OverflowException for a value such as 4096, which
            // callers turn into bytes with BitConverter first.
            foreach (object part in parts)
            {
                if (part is byte[] array)
                {
                    bytes.AddRange(array);
                }
                else if (part is IEnumerable<byte> list)
                {
                    bytes.AddRange(list);
                }
                else
                {
                    bytes.Add(Convert.ToByte(part));
                }
            }
            return bytes.ToArray();
        }

        internal static INonSafeApduFormatter Formatter(LinkCommandType command, IDataProvider parameters)
        {
            // Each call builds a new formatter from the given parameters.
            return new NonSafeApduFormatterInvoker().GetCommandApdu(command, parameters);
        }

        internal static IDataProvider Parse(INonSafeApduFormatter formatter, CommandFormationType formation, List<byte> response, out bool parsed)
        {
            // The provider is created here and passed by ref; whatever the formatter leaves in it
            // is returned even when parsing fails, so tests can read the error codes.
            IDataProvider result = new DataProvider();
            parsed = formatter.ParseResponseApdu(formation, response, ref result);
            return result;
        }
    }
}
