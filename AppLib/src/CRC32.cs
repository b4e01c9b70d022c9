/*
 * Computes the zip-style CRC-32 of a stream's remaining bytes. A 256-entry table, built once when
 * the type is first used, holds each byte value's CRC, so Compute does one lookup per byte.
 */
using System.IO;

namespace AppLib
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320), as zip uses.
    /// </summary>
    public static class CRC32
    {
        private static readonly uint[] _table = CreateTable();

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    // Works low bit first: a set low bit means the polynomial is XORed in after
                    // the shift.
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        /// <summary>
        /// Reads the stream from its current position to the end.
        /// </summary>
        public static uint Compute(Stream stream)
        {
            uint crc = 0xFFFFFFFF;
            var buffer = new byte[4096];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    crc = _table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
                }
            }
            // The register starts as all ones and is inverted here, so an empty stream gives 0.
            return crc ^ 0xFFFFFFFF;
        }
    }
}
