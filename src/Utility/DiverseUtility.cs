using System;

namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Byte operations on the data of the write answers, which the NSC sends inverted and in reverse order.
    /// </summary>
    public static class DiverseUtility
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Inverts each byte (exclusive OR with 0xFF).
        /// </summary>
        /// <param name="data">Bytes to invert.</param>
        /// <returns>A new array of the inverted bytes.</returns>
        public static byte[] exculsiveOR(byte[] data)
        {
            byte[] result = new byte[data.Length];
            for (int index = 0; index < data.Length; index++)
            {
                result[index] = (byte)(data[index] ^ 0xFF);
            }
            return result;
        }

        /// <summary>
        /// Reverses the order of the bytes.
        /// </summary>
        /// <param name="data">Bytes to reverse.</param>
        /// <returns>A new array of the bytes in reverse order.</returns>
        public static byte[] reverseByteArray(byte[] data)
        {
            byte[] result = (byte[])data.Clone();
            Array.Reverse(result);
            return result;
        }
        #endregion
    }
}
