using System;

namespace FitShared
{
    /// <summary>
    /// FIT file checks of the FIT protocol: a 12 or 14 byte header (size, protocol, profile,
    /// data size, ".FIT", optional header CRC), the data records, then a CRC-16 of header and data.
    /// </summary>
    public class FitManager : IFitManager
    {
        static readonly ushort[] crcTable =
        {
            0x0000, 0xCC01, 0xD801, 0x1400, 0xF001, 0x3C00, 0x2800, 0xE401,
            0xA001, 0x6C00, 0x7800, 0xB401, 0x5000, 0x9C01, 0x8801, 0x4400
        };

        public FitManager()
        {
        }

        /// <summary>
        /// True when the bytes hold a whole FIT file: a known header size, the ".FIT" tag, a data
        /// size that fits, a matching header CRC (0 means not computed) and a matching file CRC.
        /// </summary>
        public bool IsFitFile(byte[] fitBytes)
        {
            if (fitBytes == null || fitBytes.Length < 14)
            {
                return false;
            }
            int headerSize = fitBytes[0];
            if ((headerSize != 12 && headerSize != 14) || fitBytes[8] != '.' || fitBytes[9] != 'F' || fitBytes[10] != 'I' || fitBytes[11] != 'T')
            {
                return false;
            }
            long end = headerSize + (long)BitConverter.ToUInt32(fitBytes, 4);
            if (end + 2 > fitBytes.Length)
            {
                return false;
            }
            if (headerSize == 14)
            {
                ushort headerCrc = BitConverter.ToUInt16(fitBytes, 12);
                if (headerCrc != 0 && headerCrc != GetCrc(fitBytes, 0, 12))
                {
                    return false;
                }
            }
            return BitConverter.ToUInt16(fitBytes, (int)end) == GetCrc(fitBytes, 0, (int)end);
        }

        /// <summary>
        /// CRC-16 of the FIT protocol (polynomial 0xA001, start 0), four bits at a time.
        /// </summary>
        public ushort GetCrc(byte[] data, int offset, int count)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                byte b = data[i];
                ushort tmp = crcTable[crc & 0xF];
                crc = (ushort)(((crc >> 4) & 0x0FFF) ^ tmp ^ crcTable[b & 0xF]);
                tmp = crcTable[crc & 0xF];
                crc = (ushort)(((crc >> 4) & 0x0FFF) ^ tmp ^ crcTable[(b >> 4) & 0xF]);
            }
            return crc;
        }

        /// <summary>
        /// FIT date_time (seconds since 1989-12-31 00:00 UTC) as a UTC System.DateTime.
        /// </summary>
        public System.DateTime GetDateTime(uint fitTime)
        {
            return new Dynastream.Fit.DateTime(fitTime).GetDateTime();
        }
    }
}
