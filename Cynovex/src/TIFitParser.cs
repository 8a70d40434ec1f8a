using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MvvmCross.Platform;
using Newtonsoft.Json;

namespace Cynovex
{
    /// <summary>
    /// Decodes a FIT activity file by the FIT protocol: header, record headers (normal and
    /// compressed timestamp), definition messages (local types 0-15, either byte order, developer
    /// fields skipped) and data messages, whose invalid values are left out. Keeps file_id, activity,
    /// session, lap and record messages.
    /// </summary>
    public class TIFitParser : ITiFitParserService
    {
        const ushort MesgFileId = 0, MesgSession = 18, MesgLap = 19, MesgRecord = 20, MesgActivity = 34;
        const byte FieldTimestamp = 253;
        const double DegreesPerSemicircle = 180.0 / 2147483648.0;

        // Size of each FIT base type, by base type number (low five bits).
        static readonly int[] baseTypeSizes = { 1, 1, 1, 2, 2, 4, 4, 1, 4, 8, 1, 2, 4, 1, 8, 8, 8 };

        readonly FitShared.IFitManager fitManager = new FitShared.FitManager();

        class Definition
        {
            public ushort GlobalNumber;
            public bool BigEndian;
            public List<byte[]> Fields = new List<byte[]>();
            public int DeveloperSize;
        }

        public TIFitParser()
        {
        }

        /// <summary>
        /// Returns the workout with its summaries filled, or null when the bytes are not a whole FIT
        /// file (bad header or CRC) or a message cannot be decoded.
        /// </summary>
        public FitActivity Parse(byte[] fitBytes)
        {
            if (!fitManager.IsFitFile(fitBytes))
            {
                return null;
            }
            try
            {
                FitActivity activity = new FitActivity();
                Definition[] definitions = new Definition[16];
                int pos = fitBytes[0];
                int end = pos + (int)BitConverter.ToUInt32(fitBytes, 4);
                uint lastTimestamp = 0;
                while (pos < end)
                {
                    byte header = fitBytes[pos++];
                    if ((header & 0x80) == 0 && (header & 0x40) != 0)
                    {
                        Definition definition = new Definition();
                        definition.BigEndian = fitBytes[pos + 1] == 1;
                        definition.GlobalNumber = (ushort)ReadUnsigned(fitBytes, pos + 2, 2, definition.BigEndian);
                        int count = fitBytes[pos + 4];
                        pos += 5;
                        for (int i = 0; i < count; i++, pos += 3)
                        {
                            definition.Fields.Add(new byte[] { fitBytes[pos], fitBytes[pos + 1], fitBytes[pos + 2] });
                        }
                        if ((header & 0x20) != 0)
                        {
                            int developerCount = fitBytes[pos++];
                            for (int i = 0; i < developerCount; i++, pos += 3)
                            {
                                definition.DeveloperSize += fitBytes[pos + 1];
                            }
                        }
                        definitions[header & 0x0F] = definition;
                        continue;
                    }
                    bool compressed = (header & 0x80) != 0;
                    Definition current = definitions[compressed ? (header >> 5) & 0x03 : header & 0x0F];
                    if (current == null)
                    {
                        throw new InvalidDataException("FIT data message without definition at " + (pos - 1));
                    }
                    Dictionary<byte, double> fields = new Dictionary<byte, double>();
                    foreach (byte[] field in current.Fields)
                    {
                        double? value = ReadValue(fitBytes, pos, field[1], field[2], current.BigEndian);
                        if (value.HasValue)
                        {
                            fields[field[0]] = value.Value;
                        }
                        pos += field[1];
                    }
                    pos += current.DeveloperSize;
                    if (compressed)
                    {
                        // The 5-bit offset replaces the low bits of the last full timestamp, rolling
                        // over into the next 32 seconds when it is smaller than them.
                        uint offset = (uint)(header & 0x1F);
                        lastTimestamp = (lastTimestamp & ~0x1Fu) + offset + (offset < (lastTimestamp & 0x1F) ? 0x20u : 0u);
                        fields[FieldTimestamp] = lastTimestamp;
                    }
                    else if (fields.ContainsKey(FieldTimestamp))
                    {
                        lastTimestamp = (uint)fields[FieldTimestamp];
                    }
                    AddMessage(activity, current.GlobalNumber, fields);
                }
                FillSummary(activity);
                return activity;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Fills what the sessions and laps lack from the records: start and end, elapsed and timer
        /// time, distance (from the records' distance), ascent and descent (from altitude), average
        /// and maximum speed. A file with records but no session gets one session.
        /// </summary>
        public void FillSummary(FitActivity activity)
        {
            if (activity.Sessions.Count == 0 && (activity.Records.Count > 0 || activity.Laps.Count > 0))
            {
                FitSession session = new FitSession();
                List<DateTime> times = activity.Records.Select(r => r.Timestamp).Concat(activity.Laps.Select(l => l.StartTime)).Concat(activity.Laps.Select(l => l.EndTime)).ToList();
                session.StartTime = times.Min();
                session.Timestamp = times.Max();
                session.Sport = activity.Laps.Select(l => l.Sport).FirstOrDefault();
                session.TotalCalories = activity.Laps.Sum(l => l.TotalCalories);
                activity.Sessions.Add(session);
            }
            foreach (FitLap item in activity.Laps.Concat(activity.Sessions))
            {
                if (item.StartTime == default(DateTime) && item.Timestamp != default(DateTime) && item.TotalElapsedTime > 0)
                {
                    item.StartTime = item.Timestamp.AddSeconds(-item.TotalElapsedTime);
                }
                else if (item.StartTime == default(DateTime) && activity.Records.Count > 0)
                {
                    item.StartTime = activity.Records[0].Timestamp;
                }
                if (item.Timestamp == default(DateTime) && item.TotalElapsedTime == 0 && activity.Records.Count > 0)
                {
                    item.Timestamp = activity.Records[activity.Records.Count - 1].Timestamp;
                }
                List<FitRecord> records = activity.GetRecords(item);
                if (item.TotalElapsedTime == 0)
                {
                    item.TotalElapsedTime = (item.EndTime - item.StartTime).TotalSeconds;
                }
                if (item.TotalTimerTime == 0)
                {
                    item.TotalTimerTime = item.TotalElapsedTime;
                }
                List<FitRecord> withDistance = records.Where(r => r.Distance.HasValue).ToList();
                if (item.TotalDistance == 0 && withDistance.Count > 0)
                {
                    // Record distance counts from the start of the file, so the distance at the
                    // start of this lap is taken off, unless it restarted from zero.
                    double last = withDistance[withDistance.Count - 1].Distance.Value;
                    FitRecord before = activity.Records.LastOrDefault(r => r.Timestamp <= item.StartTime && r.Distance.HasValue);
                    item.TotalDistance = last - (before != null && before.Distance.Value <= last ? before.Distance.Value : 0);
                }
                if (item.TotalAscent == 0 && item.TotalDescent == 0)
                {
                    List<double> altitudes = records.Where(r => r.Altitude.HasValue).Select(r => r.Altitude.Value).ToList();
                    for (int i = 1; i < altitudes.Count; i++)
                    {
                        double change = altitudes[i] - altitudes[i - 1];
                        item.TotalAscent += Math.Max(change, 0);
                        item.TotalDescent += Math.Max(-change, 0);
                    }
                }
                if (item.AvgSpeed == 0 && item.TotalTimerTime > 0)
                {
                    item.AvgSpeed = item.TotalDistance / item.TotalTimerTime;
                }
                if (item.MaxSpeed == 0)
                {
                    item.MaxSpeed = Math.Max(item.AvgSpeed, records.Select(r => r.Speed ?? 0).DefaultIfEmpty(0).Max());
                }
            }
        }

        /// <summary>
        /// The route as the map page reads it (TIMapHtml): a JSON array of PositionsWriterHtml,
        /// [{"Latitude":"47.123456","Longitude":"8.654321"}, ...], degrees with six decimals.
        /// Empty string when no record has a position (a workout without GPS).
        /// </summary>
        public string GetRouteJson(IEnumerable<FitRecord> records)
        {
            List<PositionsWriterHtml> positions = records.Where(r => r.Latitude.HasValue && r.Longitude.HasValue).Select(r => new PositionsWriterHtml
            {
                Latitude = r.Latitude.Value.ToString("F6", CultureInfo.InvariantCulture),
                Longitude = r.Longitude.Value.ToString("F6", CultureInfo.InvariantCulture)
            }).ToList();
            return positions.Count == 0 ? string.Empty : JsonConvert.SerializeObject(positions);
        }

        void AddMessage(FitActivity activity, ushort globalNumber, Dictionary<byte, double> fields)
        {
            switch (globalNumber)
            {
                case MesgFileId:
                    activity.TimeCreated = GetTime(fields, 4);
                    break;
                case MesgActivity:
                    activity.Type = (Dynastream.Fit.Activity)(byte)(Get(fields, 2) ?? 255);
                    break;
                case MesgSession:
                    FitSession session = new FitSession();
                    FillLap(session, fields, 14, 22, 124, 5);
                    activity.Sessions.Add(session);
                    break;
                case MesgLap:
                    FitLap lap = new FitLap();
                    FillLap(lap, fields, 13, 21, 110, 25);
                    activity.Laps.Add(lap);
                    break;
                case MesgRecord:
                    double? latitude = Get(fields, 0), longitude = Get(fields, 1);
                    activity.Records.Add(new FitRecord
                    {
                        Timestamp = GetTime(fields, FieldTimestamp),
                        Latitude = latitude * DegreesPerSemicircle,
                        Longitude = longitude * DegreesPerSemicircle,
                        Altitude = Get(fields, 78, 5, 500) ?? Get(fields, 2, 5, 500),
                        Distance = Get(fields, 5, 100),
                        Speed = Get(fields, 73, 1000) ?? Get(fields, 6, 1000)
                    });
                    break;
            }
        }

        /// <summary>
        /// Lap and session share start time (2), times (7, 8), distance (9) and calories (11); their
        /// speed, ascent, enhanced speed and sport fields sit at different numbers.
        /// </summary>
        void FillLap(FitLap lap, Dictionary<byte, double> fields, byte avgSpeed, byte ascent, byte enhancedAvgSpeed, byte sport)
        {
            lap.Timestamp = GetTime(fields, FieldTimestamp);
            lap.StartTime = GetTime(fields, 2);
            lap.TotalElapsedTime = Get(fields, 7, 1000) ?? 0;
            lap.TotalTimerTime = Get(fields, 8, 1000) ?? 0;
            lap.TotalDistance = Get(fields, 9, 100) ?? 0;
            lap.TotalCalories = Get(fields, 11) ?? 0;
            lap.AvgSpeed = Get(fields, enhancedAvgSpeed, 1000) ?? Get(fields, avgSpeed, 1000) ?? 0;
            lap.MaxSpeed = Get(fields, (byte)(enhancedAvgSpeed + 1), 1000) ?? Get(fields, (byte)(avgSpeed + 1), 1000) ?? 0;
            lap.TotalAscent = Get(fields, ascent) ?? 0;
            lap.TotalDescent = Get(fields, (byte)(ascent + 1)) ?? 0;
            lap.Sport = (byte)(Get(fields, sport) ?? 0);
        }

        static double? Get(Dictionary<byte, double> fields, byte number, double scale = 1, double offset = 0)
        {
            double value;
            return fields.TryGetValue(number, out value) ? value / scale - offset : (double?)null;
        }

        DateTime GetTime(Dictionary<byte, double> fields, byte number)
        {
            double? value = Get(fields, number);
            return value.HasValue ? fitManager.GetDateTime((uint)value.Value) : default(DateTime);
        }

        /// <summary>
        /// The first value of a field (arrays and strings give no number), or null for the base
        /// type's invalid value: all ones for unsigned, enum, byte and float types, the largest
        /// positive value for signed types, zero for the "z" types.
        /// </summary>
        static double? ReadValue(byte[] data, int pos, int size, byte baseType, bool bigEndian)
        {
            int type = baseType & 0x1F;
            if (type >= baseTypeSizes.Length || type == 7 || size < baseTypeSizes[type])
            {
                return null;
            }
            int length = baseTypeSizes[type];
            ulong raw = ReadUnsigned(data, pos, length, bigEndian);
            ulong allOnes = length == 8 ? ulong.MaxValue : (1UL << (8 * length)) - 1;
            switch (type)
            {
                case 1: case 3: case 5: case 14:
                    if (raw == allOnes >> 1)
                    {
                        return null;
                    }
                    int shift = 64 - 8 * length;
                    return (double)(((long)(raw << shift)) >> shift);
                case 10: case 11: case 12: case 16:
                    return raw == 0 ? (double?)null : raw;
                case 8:
                    return raw == allOnes ? (double?)null : BitConverter.Int32BitsToSingle((int)raw);
                case 9:
                    return raw == allOnes ? (double?)null : BitConverter.Int64BitsToDouble((long)raw);
                default:
                    return raw == allOnes ? (double?)null : raw;
            }
        }

        static ulong ReadUnsigned(byte[] data, int pos, int length, bool bigEndian)
        {
            ulong value = 0;
            for (int i = 0; i < length; i++)
            {
                value |= (ulong)data[pos + (bigEndian ? length - 1 - i : i)] << (8 * i);
            }
            return value;
        }
    }
}
