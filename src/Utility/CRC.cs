using System;
using System.Collections.Generic;
using System.Linq;

namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// CRCs of the NSC frames: CRC-16/CCITT-FALSE (polynomial 0x1021, initial value 0xFFFF)
    /// and CRC-32 of IEEE 802.3 (reflected polynomial 0xEDB88320, initial value and final XOR 0xFFFFFFFF).
    /// A frame carries its CRC little-endian in its last bytes, over all the bytes before it.
    /// </summary>
    public static class CRC
    {
        #region CONSTANTS
        private const ushort CRC16_POLYNOMIAL = 0x1021;
        private const ushort CRC16_INITIAL_VALUE = 0xFFFF;
        private const uint CRC32_POLYNOMIAL = 0xEDB88320;
        private const uint CRC32_INITIAL_VALUE = 0xFFFFFFFF;
        private const int CRC16_SIZE = 2;
        private const int CRC32_SIZE = 4;
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Calculates the CRC-16 of the given bytes.
        /// </summary>
        /// <param name="data">Bytes to cover.</param>
        /// <returns>The CRC-16.</returns>
        public static ushort CalculateCRC16(IList<byte> data)
        {
            ushort crc = CRC16_INITIAL_VALUE;
            foreach (byte dataByte in data)
            {
                crc ^= (ushort)(dataByte << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ CRC16_POLYNOMIAL) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Calculates the CRC-32 of the given bytes.
        /// </summary>
        /// <param name="data">Bytes to cover.</param>
        /// <returns>The CRC-32.</returns>
        public static uint CalculateCRC32(IList<byte> data)
        {
            uint crc = CRC32_INITIAL_VALUE;
            foreach (byte dataByte in data)
            {
                crc ^= dataByte;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ CRC32_POLYNOMIAL : crc >> 1;
                }
            }
            return ~crc;
        }

        /// <summary>
        /// Checks the trailing little-endian CRC-16 of a frame against the bytes before it.
        /// </summary>
        /// <param name="frame">Frame ending with its CRC-16.</param>
        /// <returns>True when the CRC matches.</returns>
        public static bool VerifyCRC16(IList<byte> frame)
        {
            if (frame == null || frame.Count < CRC16_SIZE)
            {
                return false;
            }
            int dataLength = frame.Count - CRC16_SIZE;
            ushort received = BitConverter.ToUInt16(frame.Skip(dataLength).ToArray(), 0);
            return received == CalculateCRC16(frame.Take(dataLength).ToList());
        }

        /// <summary>
        /// Checks the trailing little-endian CRC-32 of a frame against the bytes before it.
        /// </summary>
        /// <param name="frame">Frame ending with its CRC-32.</param>
        /// <returns>True when the CRC matches.</returns>
        public static bool VerifyCRC32(IList<byte> frame)
        {
            if (frame == null || frame.Count < CRC32_SIZE)
            {
                return false;
            }
            int dataLength = frame.Count - CRC32_SIZE;
            uint received = BitConverter.ToUInt32(frame.Skip(dataLength).ToArray(), 0);
            return received == CalculateCRC32(frame.Take(dataLength).ToList());
        }
        #endregion
    }
}
