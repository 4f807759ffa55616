/*
 * Static helpers that turn one field of a response frame into a string, integer, float, channel
 * bit words or a timestamp. Each takes an array already cut to that field and reads from offset
 * zero with BitConverter in host byte order.
 */
using System;
using System.Linq;
using System.Text;
using System.MessagingCE;
using static System.BitConverter;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class ResponseParser
    {
        public static string ExtractString(byte[] response)
        {
            string parsedVal = String.Empty;
            // Decodes UTF-16 little-endian and trims NUL padding and spaces from both ends, so a
            // padded fixed-size field yields just its text.
            parsedVal = Encoding.Unicode.GetString(response, 0, response.Length);
            parsedVal = parsedVal.Trim(new char[] { '\0', ' ' });
            return parsedVal;
        }

        public static int ExtractInt32(byte[] response)
        {
            int parsedVal = 0;
            // Width follows array length; two bytes are read unsigned, so FF FF gives 65535, not
            // -1, and any length other than 1, 2 or 4 returns 0.
            if (response.Length == 4)//Four bytes for Int32
            {
                parsedVal = ToInt32(response, 0);
            }
            else if (response.Length == 2) //2 bytes for UInt
            {
                parsedVal = Convert.ToInt32(ToUInt16(response, 0));
            }
            else if (response.Length == 1) //1 bytes for byte value
            {
                parsedVal = Convert.ToInt32(response[0]);
            }
            return parsedVal;
        }
        /// <summary>
        /// Extract Float value from response.
        /// </summary>
        public static float ExtractFloat(byte[] response)
        {
            return ToSingle(response, 0);
        }

        public static int ExtractBoolEnum(byte[] response)
        { 
            // Reads only the first byte; an empty array throws IndexOutOfRangeException.
            return Convert.ToInt32(response[0]);
        }

        public static uint[] Extract64ChannelArray(byte[] response)
        {
            uint[] parsedVal = new uint[2];
            // Eight bytes become two 32-bit words, bytes 0 to 3 then 4 to 7.
            parsedVal[0] = ToUInt32(response, 0);
            parsedVal[1] = ToUInt32(response, 4);
            return parsedVal;
        }

        public static uint[] Extract192ChannelArray(byte[] response)
        {
            uint[] parsedVal = new uint[6];
            // Word i comes from bytes 4i to 4i+3, so 24 bytes are needed.
            parsedVal[0] = ToUInt32(response, 0);
            parsedVal[1] = ToUInt32(response, 4);
            parsedVal[2] = ToUInt32(response, 8);
            parsedVal[3] = ToUInt32(response, 12);
            parsedVal[4] = ToUInt32(response, 16);
            parsedVal[5] = ToUInt32(response, 20);
            return parsedVal;
        }

        public static DateTime ExtractDateTime(byte[] response)
        {
            // Any length other than 7 returns the current local time instead of failing.
            DateTime datetime = DateTime.Now;
            int month, day, year, hour, minute, second;
            int index = 0;
            if (response.Length == 7)
            {
                // Layout: month, day, two-byte unsigned year, hour, minute, second; year bytes E8
                // 03 give 1000 on a little-endian host, and out-of-range fields make the DateTime
                // constructor throw ArgumentOutOfRangeException.
                month = Convert.ToInt32(response[index]);
                index += 1;
                day = Convert.ToInt32(response[index]);
                index += 1;
                year = ResponseParser.ExtractInt32(response.ToList().GetRange(index, 2).ToArray());
                index += Message.BYTE_TWO;
                hour = Convert.ToInt32(response[index]);
                index += 1;
                minute = Convert.ToInt32(response[index]);
                index += 1;
                second = Convert.ToInt32(response[index]);
                datetime = new DateTime(year, month, day, hour, minute, second);
            }
            return datetime;
        }
    }
}
