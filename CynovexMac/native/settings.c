/*
 * Watch settings image (the watch's SYSTEM/m087.set), read and written by SettingsFileManager.cs.
 *
 * The library holds one image; every g_Get_settings_X / g_Set_settings_X works on it.
 * Layout: one packed struct, little-endian, no padding other than the reserved bytes, 996 bytes.
 *
 *   off size  field
 *     0    4  version.firmware.major      (uint32)  } the first 16 bytes are the C# Settings
 *     4    4  version.firmware.minor      (uint32)  } struct of SettingsManager.cs: three
 *     8    4  version.firmware.build      (uint32)  } uint and a byte, sequential, padded to 16
 *    12    1  version.firmware.type       (uint8)   }
 *    13    3  reserved
 *    16   16  version.bootloader          (bytes, text padded with zeros)
 *    32   16  version.platform            (bytes, text padded with zeros)
 *    48    7  version.location: HostMajor, HostMinor, HostBuild, GPSImageType, GPSMajor,
 *             GPSMinor, GPSBuild          (uint8 each)
 *    55    1  version.fts_done            (uint8, 1 = first-time setup done)
 *    56   33  version.id                  (watch serial, text padded with zeros, XLINK_SERIAL_LEN)
 *    89    3  reserved
 *    92    4  version.ephemeris_date      (uint32 packed date, see below)
 *    96    8  version.ephemeris_time      (uint64 packed time, see below)
 *   104    1  user.flags: bits 0-1 gender, 2-3 height units, 4-5 weight units
 *   105    1  user.maxHeartRate           (beats per minute)
 *   106    2  reserved
 *   108    4  user.weight                 (hundredths of a kilogram)
 *   112    4  user.height                 (hundredths of a centimetre)
 *   116    4  user.birthDate              (packed date)
 *   120    4  globalFlags (uint32): bits 0-1 systemunits, 2-3 distanceunits, 4-5 paceunits,
 *             6-7 speedunits, 8-9 altitudeunits, 10 hourlychime, 11 buttonbeep, 12 tapenabled,
 *             13-15 tapsensitivity, 16-20 languageindex, 21-22 indiglo, 23-26 contrast,
 *             27-28 timeformat, 29-31 dateformat
 *   124   48  alarms[3], 16 bytes each: time (uint64 packed time), date (uint32 packed date),
 *             enableFlag, DOWMask, feedBack (uint8), reserved (1)
 *   172    8  timer: time (uint32 ms), feedBack (uint8), repeat (uint8), reserved (2)
 *   180  800  workoutProfiles[5], 160 bytes each (offsets inside a profile):
 *               0  sensors.GPS (uint8)
 *               1  display.flags (uint8): bit 0 autoScrollEN, bits 1-3 autoScrollSpeed
 *               2  display.pages[5] x { flags (uint8), lineItems[4] (uint8) }  (25 bytes)
 *              27  alert: eat_timeout, drink_timeout, runWalk_runTime, runWalk_walkTime,
 *                  targetTime_time (uint32 ms each), targetDistance_distance (uint32 m),
 *                  pacespeed_pace_target, pacespeed_pace_range (uint32 ms per km),
 *                  pacespeed_speed_target, pacespeed_speed_range (int64 m per hour)   (48 bytes)
 *              75  alert flags (uint8 each): eatAlertEN, drinkAlertEN, runwalkAlertEN,
 *                  targetTime_outbackEN, targetTime_timeAlertEN, targetDistance_outbackEN,
 *                  targetDistance_distanceAlertEN, pacespeed_mode, pacespeedAlertEN, feedBack
 *              85  handsFree: flags (uint8), autoLapDistance (uint32 m), autoLapTime (uint32 ms),
 *                  autoStopResumeThreshold (uint32 m per hour), autoStopResumeGracePeriod
 *                  (uint32 ms)                                                       (17 bytes)
 *             102  interval: reptitions (uint32), segments[4] x { flags (uint8),
 *                  distance (uint32 m), time (uint32 ms) }                           (40 bytes)
 *             142  raceMode: distance (uint32 m), enableFlag, mode, unit (uint8)      (7 bytes)
 *             149  reserved (11)
 *   980    5  multisport.sports[5]        (uint8 each)
 *   985    1  Multisports flags           (uint8)
 *   986    6  reserved
 *   992    4  crc (uint32): CRC-32 of bytes 0..991, set by the caller (Set_settings_crc)
 *
 * Packed date (uint32): bits 0-4 day, 5-8 month, 9-31 year.
 * Packed time (uint64): bits 0-9 milliseconds, 10-15 seconds, 16-21 minutes, 22-63 hours.
 * Out-of-range indexes read 0 and are ignored on write.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <stddef.h>

#define API __attribute__((visibility("default")))
#define NALARMS 3
#define NPROFILES 5
#define NPAGES 5
#define NLINES 4
#define NSEGMENTS 4
#define NSPORTS 5
#define VERSION_LEN 16
#define SERIAL_LEN 33

#pragma pack(push, 1)
typedef struct
{
    uint32_t fw_major, fw_minor, fw_build;
    uint8_t fw_type, res0[3];
    uint8_t bootloader[VERSION_LEN], platform[VERSION_LEN];
    uint8_t host_major, host_minor, host_build, gps_image_type, gps_major, gps_minor, gps_build;
    uint8_t fts_done;
    uint8_t id[SERIAL_LEN], res1[3];
    uint32_t ephemeris_date;
    uint64_t ephemeris_time;
} version_t;

typedef struct
{
    uint8_t gps, display_flags;
    struct { uint8_t flags, lineItems[NLINES]; } pages[NPAGES];
    uint32_t eat_timeout, drink_timeout, run_time, walk_time, target_time, target_distance;
    uint32_t pace_target, pace_range;
    int64_t speed_target, speed_range;
    uint8_t eat_en, drink_en, runwalk_en, time_outback_en, time_en, dist_outback_en, dist_en;
    uint8_t pacespeed_mode, pacespeed_en, alert_feedback;
    uint8_t hf_flags;
    uint32_t autolap_distance, autolap_time, autostop_threshold, autostop_grace;
    uint32_t repetitions;
    struct { uint8_t flags; uint32_t distance, time; } segments[NSEGMENTS];
    uint32_t race_distance;
    uint8_t race_enable, race_mode, race_unit, res[11];
} profile_t;

typedef struct
{
    version_t version;
    uint8_t user_flags, max_heart_rate, res0[2];
    uint32_t weight, height, birth_date;
    uint32_t global_flags;
    struct { uint64_t time; uint32_t date; uint8_t enable, dow_mask, feedback, res; } alarms[NALARMS];
    uint32_t timer_time;
    uint8_t timer_feedback, timer_repeat, res1[2];
    profile_t profiles[NPROFILES];
    uint8_t sports[NSPORTS], multisport_flags, res2[6];
    uint32_t crc;
} settings_t;
#pragma pack(pop)

typedef char size_check[(sizeof(settings_t) == 996 && sizeof(profile_t) == 160) ? 1 : -1];

static settings_t S;

static uint32_t crc_update(uint32_t crc, const uint8_t *buf, int len)
{
    crc = ~crc;
    while (len-- > 0)
    {
        crc ^= *buf++;
        for (int k = 0; k < 8; k++)
            crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
    }
    return ~crc;
}

/* zlib-style CRC-32: pass 0 to start, or a previous result to continue over another buffer. */
API int crc32(int crc, const uint8_t *buf, int len)
{
    return (int)crc_update((uint32_t)crc, buf, len);
}

API int g_GetSettingsSize(void) { return (int)sizeof(settings_t); }
API void g_GetSettingsBinary(uint8_t *buf) { memcpy(buf, &S, sizeof S); }

API void g_ReadSettingsBinary(const uint8_t *bytes, int count)
{
    if (count > 0)
        memcpy(&S, bytes, (size_t)count < sizeof S ? (size_t)count : sizeof S);
}

/* Reads a whole settings file into img: 0 on success, -1 if it can't be read, -2 if its size
 * is not the settings size (img is then left as it was). */
static int read_file(const char *path, settings_t *img)
{
    uint8_t buf[sizeof(settings_t) + 1];
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f)
        return -1;
    size_t n = fread(buf, 1, sizeof buf, f);
    fclose(f);
    if (n != sizeof(settings_t))
        return -2;
    memcpy(img, buf, sizeof *img);
    return 0;
}

API int g_ReadSettingsFromFile(const char *path) { return read_file(path, &S); }

/* Puts the settings of from onto to: out keeps to's version block (watch identity, firmware,
 * ephemeris) and takes everything else from from, with a new crc. */
static void merge(const settings_t *from, const settings_t *to, uint8_t *out)
{
    settings_t m = *from;
    m.version = to->version;
    m.crc = crc_update(0, (const uint8_t *)&m, (int)offsetof(settings_t, crc));
    memcpy(out, &m, sizeof m);
}

/* 0 on success; on a failed read buf gets the image currently held, and the read's status is
 * returned. The image held by the library is not changed. */
API int g_CopySettingsFromFile(const char *fromPath, const char *toPath, uint8_t *buf)
{
    settings_t from, to;
    int rc = read_file(fromPath, &from);
    if (rc == 0)
        rc = read_file(toPath, &to);
    if (rc != 0)
    {
        memcpy(buf, &S, sizeof S);
        return rc;
    }
    merge(&from, &to, buf);
    return 0;
}

/* Both arrays must hold a whole settings image. */
API int g_CopySettingsFromData(const uint8_t *fromSource, const uint8_t *toSource, uint8_t *buf)
{
    settings_t from, to;
    if (!fromSource || !toSource)
    {
        memcpy(buf, &S, sizeof S);
        return -1;
    }
    memcpy(&from, fromSource, sizeof from);
    memcpy(&to, toSource, sizeof to);
    merge(&from, &to, buf);
    return 0;
}

/* Plain field: g_Get_settings_NAME(void) -> T, g_Set_settings_NAME(T). */
#define FIELD(name, T, lvalue) \
    API T g_Get_settings_##name(void) { return (T)(lvalue); } \
    API void g_Set_settings_##name(T v) { lvalue = v; }

/* Bits [shift, shift+width) of a word. */
#define BITS(name, word, shift, width) \
    API int g_Get_settings_##name(void) { return (int)((word >> shift) & ((1u << width) - 1)); } \
    API void g_Set_settings_##name(int v) \
    { \
        uint32_t m = ((1u << width) - 1) << shift; \
        word = (word & ~m) | (((uint32_t)v << shift) & m); \
    }

/* Array field: g_Get_settings_NAME(IT i) -> T, g_Set_settings_NAME(IT i, T). */
#define AFIELD(name, IT, T, n, lvalue) \
    API T g_Get_settings_##name(IT i) { return (uint32_t)i < n ? (T)(lvalue) : 0; } \
    API void g_Set_settings_##name(IT i, T v) { if ((uint32_t)i < n) lvalue = v; }

#define PFIELD(name, IT, T, member) AFIELD(workoutProfiles_##name, IT, T, NPROFILES, S.profiles[i].member)

#define PBITS(name, shift, width) \
    API int g_Get_settings_workoutProfiles_##name(int p) \
    { \
        return (uint32_t)p < NPROFILES ? (S.profiles[p].display_flags >> shift) & ((1 << width) - 1) : 0; \
    } \
    API void g_Set_settings_workoutProfiles_##name(int p, int v) \
    { \
        uint8_t m = (uint8_t)(((1 << width) - 1) << shift); \
        if ((uint32_t)p < NPROFILES) \
            S.profiles[p].display_flags = (uint8_t)((S.profiles[p].display_flags & ~m) | ((v << shift) & m)); \
    }

/* version */
FIELD(version_firmware_major, int, S.version.fw_major)
FIELD(version_firmware_minor, int, S.version.fw_minor)
FIELD(version_firmware_build, int, S.version.fw_build)
FIELD(version_firmware_type, uint8_t, S.version.fw_type)
FIELD(version_location_HostMajor, uint8_t, S.version.host_major)
FIELD(version_location_HostMinor, uint8_t, S.version.host_minor)
FIELD(version_location_HostBuild, uint8_t, S.version.host_build)
FIELD(version_location_GPSImageType, uint8_t, S.version.gps_image_type)
FIELD(version_location_GPSMajor, uint8_t, S.version.gps_major)
FIELD(version_location_GPSMinor, uint8_t, S.version.gps_minor)
FIELD(version_location_GPSBuild, uint8_t, S.version.gps_build)
FIELD(version_ephemeris_date, int, S.version.ephemeris_date)
FIELD(version_ephemeris_time, uint64_t, S.version.ephemeris_time)
FIELD(version_fts_done, uint8_t, S.version.fts_done)

API void g_Get_settings_version_bootloader(uint8_t *out) { memcpy(out, S.version.bootloader, VERSION_LEN); }
API void g_Set_settings_version_bootloader(const uint8_t *v) { memcpy(S.version.bootloader, v, VERSION_LEN); }
API void g_Get_settings_version_platform(uint8_t *out) { memcpy(out, S.version.platform, VERSION_LEN); }
API void g_Set_settings_version_platform(const uint8_t *v) { memcpy(S.version.platform, v, VERSION_LEN); }
API void g_Get_settings_version_id(uint8_t *out) { memcpy(out, S.version.id, SERIAL_LEN); }

/* user */
BITS(user_flags_gender, S.user_flags, 0, 2)
BITS(user_flags_Height_Units, S.user_flags, 2, 2)
BITS(user_flags_Weight_Units, S.user_flags, 4, 2)
FIELD(user_weight, int, S.weight)
FIELD(user_height, int, S.height)
FIELD(user_birthDate, int, S.birth_date)
FIELD(user_maxHeartRate, int, S.max_heart_rate)

/* global flags */
FIELD(globalFlags, uint32_t, S.global_flags)
BITS(globalflags_systemunits, S.global_flags, 0, 2)
BITS(globalflags_distanceunits, S.global_flags, 2, 2)
BITS(globalflags_paceunits, S.global_flags, 4, 2)
BITS(globalflags_speedunits, S.global_flags, 6, 2)
BITS(globalflags_altitudeunits, S.global_flags, 8, 2)
BITS(globalflags_hourlychime, S.global_flags, 10, 1)
BITS(globalflags_buttonbeep, S.global_flags, 11, 1)
BITS(globalflags_tapenabled, S.global_flags, 12, 1)
BITS(globalflags_tapsensitivity, S.global_flags, 13, 3)
BITS(globalflags_languageindex, S.global_flags, 16, 5)
BITS(globalflags_indiglo, S.global_flags, 21, 2)
BITS(globalflags_contrast, S.global_flags, 23, 4)
BITS(globalflags_timeformat, S.global_flags, 27, 2)
BITS(globalflags_dateformat, S.global_flags, 29, 3)

/* alarms and timer */
AFIELD(alarms_time, uint32_t, uint64_t, NALARMS, S.alarms[i].time)
AFIELD(alarms_enableFlag, uint32_t, uint8_t, NALARMS, S.alarms[i].enable)
AFIELD(alarms_date, uint32_t, int, NALARMS, S.alarms[i].date)
AFIELD(alarms_DOWMask, uint32_t, uint8_t, NALARMS, S.alarms[i].dow_mask)
AFIELD(alarms_feedBack, uint32_t, uint8_t, NALARMS, S.alarms[i].feedback)
FIELD(timer_feedBack, int, S.timer_feedback)
FIELD(timer_repeat, uint8_t, S.timer_repeat)
FIELD(timer_time, int, S.timer_time)

/* workout profiles */
PFIELD(sensors_GPS, uint32_t, uint8_t, gps)
PFIELD(display_flags, int, uint8_t, display_flags)
PBITS(display_flags_autoScrollEN, 0, 1)
PBITS(display_flags_autoScrollSpeed, 1, 3)
PFIELD(alert_eat_timeout, uint32_t, int, eat_timeout)
PFIELD(alert_eat_eatAlertEN, uint32_t, int, eat_en)
PFIELD(alert_drink_timeout, uint32_t, int, drink_timeout)
PFIELD(alert_drink_drinkAlertEN, uint32_t, int, drink_en)
PFIELD(alert_runWalk_runTime, uint32_t, int, run_time)
PFIELD(alert_runWalk_walkTime, uint32_t, int, walk_time)
PFIELD(alert_runWalk_runwalkAlertEN, uint32_t, int, runwalk_en)
PFIELD(alert_targetTime_time, uint32_t, int, target_time)
PFIELD(alert_targetTime_outbackEN, uint32_t, int, time_outback_en)
PFIELD(alert_targetTime_timeAlertEN, uint32_t, int, time_en)
PFIELD(alert_targetDistance_distance, uint32_t, int, target_distance)
PFIELD(alert_targetDistance_outbackEN, uint32_t, int, dist_outback_en)
PFIELD(alert_targetDistance_distanceAlertEN, uint32_t, int, dist_en)
PFIELD(alert_pacespeed_pace_target, uint32_t, int, pace_target)
PFIELD(alert_pacespeed_pace_range, uint32_t, int, pace_range)
PFIELD(alert_pacespeed_speed_target, uint32_t, int64_t, speed_target)
PFIELD(alert_pacespeed_speed_range, uint32_t, int64_t, speed_range)
PFIELD(alert_pacespeed_mode, uint32_t, uint8_t, pacespeed_mode)
PFIELD(alert_pacespeed_pacespeedAlertEN, uint32_t, uint8_t, pacespeed_en)
PFIELD(alert_feedBack, uint32_t, uint8_t, alert_feedback)
PFIELD(handsFree_flags, uint32_t, uint8_t, hf_flags)
PFIELD(handsFree_autoLapDistance, uint32_t, int, autolap_distance)
PFIELD(handsFree_autoLapTime, uint32_t, int, autolap_time)
PFIELD(handsFree_autoStopResumeThreshold, uint32_t, int, autostop_threshold)
PFIELD(handsFree_autoStopResumeGracePeriod, uint32_t, int, autostop_grace)
PFIELD(interval_reptitions, uint32_t, int, repetitions)
PFIELD(raceMode_distance, int, int, race_distance)
PFIELD(raceMode_enableFlag, int, int, race_enable)
PFIELD(raceMode_mode, int, int, race_mode)
PFIELD(raceMode_unit, int, int, race_unit)

API uint8_t g_Get_settings_workoutProfiles_display_pages_flags(int p, int page)
{
    return (uint32_t)p < NPROFILES && (uint32_t)page < NPAGES ? S.profiles[p].pages[page].flags : 0;
}

API void g_Set_settings_workoutProfiles_display_pages_flags(int p, int page, uint8_t v)
{
    if ((uint32_t)p < NPROFILES && (uint32_t)page < NPAGES)
        S.profiles[p].pages[page].flags = v;
}

API uint8_t g_Get_settings_workoutProfiles_display_pages_lineItems(int p, int page, int line)
{
    if ((uint32_t)p < NPROFILES && (uint32_t)page < NPAGES && (uint32_t)line < NLINES)
        return S.profiles[p].pages[page].lineItems[line];
    return 0;
}

API void g_Set_settings_workoutProfiles_display_pages_lineItems(int p, int page, int line, uint8_t v)
{
    if ((uint32_t)p < NPROFILES && (uint32_t)page < NPAGES && (uint32_t)line < NLINES)
        S.profiles[p].pages[page].lineItems[line] = v;
}

/* interval segments: read back as int, written as byte (flags) or uint (distance, time) */
#define SEGMENT(name, T, member) \
    API int g_Get_settings_workoutProfiles_interval_segments_##name(uint32_t p, uint32_t s) \
    { \
        return p < NPROFILES && s < NSEGMENTS ? (int)S.profiles[p].segments[s].member : 0; \
    } \
    API void g_Set_settings_workoutProfiles_interval_segments_##name(uint32_t p, uint32_t s, T v) \
    { \
        if (p < NPROFILES && s < NSEGMENTS) \
            S.profiles[p].segments[s].member = v; \
    }

SEGMENT(flags, uint8_t, flags)
SEGMENT(distance, uint32_t, distance)
SEGMENT(time, uint32_t, time)

/* multisport and crc */
AFIELD(multisport_sports, uint32_t, uint8_t, NSPORTS, S.sports[i])
FIELD(Multisports_flags, uint8_t, S.multisport_flags)
FIELD(crc, int, S.crc)
