/*
 * Forms a session open request from the first two arguments and prints it in hex. When a third
 * argument holds a response in hex, parses it with the same formatter. Then prints the parse flag,
 * the result code and every public property of the parsed details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.NonSafeApduFormatter;
using Link.Cob.NonSafe.Utility;

namespace SessionOpenExample
{
    /// <summary>
    /// Forms the SessionOpen request for a user name and password and, given the NSC's response in hex, parses it.
    /// Usage: SessionOpenExample USER PASSWORD [RESPONSE_HEX]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Fewer than two arguments print usage and return 1; past this point the exit code is
            // 0 whatever the parse result.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: SessionOpenExample USER PASSWORD [RESPONSE_HEX]");
                return 1;
            }

            IDataProvider parameters = new DataProvider();
            parameters[CcbCommandParameters.USERNAME] = args[0];
            parameters[CcbCommandParameters.PASSWORD] = args[1];

            INonSafeApduFormatter formatter = new NonSafeApduFormatterInvoker().GetCommandApdu(LinkCommandType.SessionOpen, parameters);
            List<byte> request = formatter.CreateApdu(CommandFormationType.GENERAL);
            Console.WriteLine("request: " + Convert.ToHexString(request.ToArray()));

            if (args.Length > 2)
            {
                IDataProvider parsed = new DataProvider();
                // Convert.FromHexString throws FormatException on an odd digit count or a non-hex
                // character, ending the run with an exception.
                bool parsedOk = formatter.ParseResponseApdu(CommandFormationType.GENERAL, Convert.FromHexString(args[2]).ToList(), ref parsed);
                Console.WriteLine("parsed: " + parsedOk + ", response code: " + parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
                // The as cast gives null for a missing field or a value of another type; nothing
                // is printed then.
                ObjectDetailsForSessionManager details = parsed[CommandResponseDesc.PARSED_DATA] as ObjectDetailsForSessionManager;
                if (details != null)
                {
                    foreach (PropertyInfo property in typeof(ObjectDetailsForSessionManager).GetProperties())
                    {
                        Console.WriteLine(property.Name + ": " + Describe(property.Name, property.GetValue(details)));
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Shows user names as text and other byte lists in hex.
        /// </summary>
        private static string Describe(string name, object value)
        {
            List<byte> bytes = value as List<byte>;
            if (bytes == null)
            {
                return Convert.ToString(value);
            }
            // Example: bytes 41 00 42 00 00 00 decode as UTF-16 little-endian to A, B and a NUL,
            // and the trim leaves AB.
            if (name.EndsWith("UserName"))
            {
                return Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
            }
            return Convert.ToHexString(bytes.ToArray());
        }
    }
}
