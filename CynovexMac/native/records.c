/*
 * Personal records image, read and written by RecordsFileManager.cs.
 *
 * The library holds one image of 23 little-endian uint32 values, 92 bytes:
 *
 *   off  field                      off  field
 *     0  run best mile time          48  farthest run distance
 *     4  run best mile date          52  farthest run date
 *     8  run best km time            56  bike best mile time
 *    12  run best km date            60  bike best mile date
 *    16  best 5K time                64  bike best km time
 *    20  best 5K date                68  bike best km date
 *    24  best 10K time               72  farthest bike distance
 *    28  best 10K date               76  farthest bike date
 *    32  best half marathon time     80  run distance (total)
 *    36  best half marathon date     84  bike distance (total)
 *    40  best marathon time          88  overall distance (total)
 *    44  best marathon date
 *
 * Times are milliseconds, distances metres (the "FarthestXDuration" entries hold the distance
 * of the farthest workout), dates packed as bits 0-4 day, 5-8 month, 9-31 year, 0 = no record.
 * Setters return 0.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define API __attribute__((visibility("default")))

static uint32_t R[23];

/* 0 on success, -1 if the file can't be read, -2 if its size is not the records size (the
 * image is then left as it was). */
API int g_ReadRecordsFromFile(const char *path)
{
    uint8_t buf[sizeof R + 1];
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f)
        return -1;
    size_t n = fread(buf, 1, sizeof buf, f);
    fclose(f);
    if (n != sizeof R)
        return -2;
    memcpy(R, buf, sizeof R);
    return 0;
}

API short g_GetRecordssSize(void) { return (short)sizeof R; }
API void g_GetRecordsBinary(uint8_t *buf) { memcpy(buf, R, sizeof R); }

#define RECORD(get, set, i) \
    API int get(void) { return (int)R[i]; } \
    API int set(uint32_t v) { R[i] = v; return 0; }

RECORD(GetRunBestMileTime, SetRunBestMileTime, 0)
RECORD(GetRunBestMileDate, SetRunBestMileDate, 1)
RECORD(GetBestKMTime, SetBestKMTime, 2)
RECORD(GetBestKMDate, SetBestKMDate, 3)
RECORD(GetBest5KTime, SetBest5KTime, 4)
RECORD(GetBest5KDate, SetBest5KDate, 5)
RECORD(GetBest10KTime, SetBest10KTime, 6)
RECORD(GetBest10KDate, SetBest10KDate, 7)
RECORD(GetBestHalfMarathonTime, SetBestHalfMarathonTime, 8)
RECORD(GetBestHalfMarathonDate, SetBestHalfMarathonDate, 9)
RECORD(GetBestMarathonTime, SetBestMarathonTime, 10)
RECORD(GetBestMarathonDate, SetBestMarathonDate, 11)
RECORD(GetFarthestRunDuration, SetFarthestRunDuration, 12)
RECORD(GetFarthestRunDate, SetFarthestRunDate, 13)
RECORD(GetBikeBestMileTime, SetBikeBestMileTime, 14)
RECORD(GetBikeBestMileDate, SetBikeBestMileDate, 15)
RECORD(GetBikeBestKMTime, SetBikeBestKMTime, 16)
RECORD(GetBikeBestKMDate, SetBikeBestKMDate, 17)
RECORD(GetFarthestBikeDuration, SetFarthestBikeDuration, 18)
RECORD(GetFarthestBikeDate, SetFarthestBikeDate, 19)
RECORD(GetRunDistance, SetRunDistance, 20)
RECORD(GetBikeDistance, SetBikeDistance, 21)
RECORD(OverallDistance, SetOverallDistance, 22)
