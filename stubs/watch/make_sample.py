#!/usr/bin/env python3
"""Makes stubs/watch/sample, the sample watch folder (test data; the output is committed and this
script reproduces it byte for byte): SYSTEM/identity.txt, SYSTEM/m087.set and SYSTEM/RECORDS.BIN
(built with the project's native library through ctypes), MONITOR/BATTERY.BIN and three FIT
activities in WORKOUT/MMYYYY/DDHHMMSS.FIT (a run, a bike ride, a pool swim).

Usage: dotnet build CynovexMac (it builds lib__Internal.so), then
       python3 stubs/watch/make_sample.py [LIBRARY] (default: the one in CynovexMac/bin/Debug/net10.0)"""
import ctypes, math, os, shutil, struct, sys, zlib
from datetime import datetime, timedelta, timezone

HERE = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.join(HERE, "sample")
STORAGE_ID, SERIAL, CAPACITY = "CX0417", 41726093, 134217728
WATCH_ID = STORAGE_ID + "5B219E0733D04A8C16F2B7E90A"  # 32 characters, the first six shown
LOCAL = timezone(timedelta(hours=-4))
FIT_EPOCH = datetime(1989, 12, 31, tzinfo=timezone.utc)

# ---- FIT (public format): header, definition and data messages, CRC-16 -------------------------

T = {"enum": (0x00, "B"), "uint8": (0x02, "B"), "sint8": (0x01, "b"), "uint16": (0x84, "H"),
     "sint32": (0x85, "i"), "uint32": (0x86, "I"), "uint32z": (0x8C, "I")}
INVALID = {"enum": 0xFF, "uint8": 0xFF, "sint8": 0x7F, "uint16": 0xFFFF, "sint32": 0x7FFFFFFF,
           "uint32": 0xFFFFFFFF, "uint32z": 0}
# global message number and its fields: name -> (field number, base type)
MESGS = {
    "file_id": (0, {"type": (0, "enum"), "manufacturer": (1, "uint16"), "product": (2, "uint16"),
                    "serial_number": (3, "uint32z"), "time_created": (4, "uint32")}),
    "event": (21, {"timestamp": (253, "uint32"), "event": (0, "enum"), "event_type": (1, "enum"),
                   "event_group": (4, "uint8")}),
    "record": (20, {"timestamp": (253, "uint32"), "position_lat": (0, "sint32"),
                    "position_long": (1, "sint32"), "altitude": (2, "uint16"), "heart_rate": (3, "uint8"),
                    "cadence": (4, "uint8"), "distance": (5, "uint32"), "speed": (6, "uint16")}),
    "length": (101, {"timestamp": (253, "uint32"), "message_index": (254, "uint16"), "event": (0, "enum"),
                     "event_type": (1, "enum"), "start_time": (2, "uint32"), "total_elapsed_time": (3, "uint32"),
                     "total_timer_time": (4, "uint32"), "total_strokes": (5, "uint16"), "avg_speed": (6, "uint16"),
                     "swim_stroke": (7, "enum"), "avg_swimming_cadence": (9, "uint8"),
                     "total_calories": (11, "uint16"), "length_type": (12, "enum")}),
    "lap": (19, {"timestamp": (253, "uint32"), "message_index": (254, "uint16"), "event": (0, "enum"),
                 "event_type": (1, "enum"), "start_time": (2, "uint32"), "start_position_lat": (3, "sint32"),
                 "start_position_long": (4, "sint32"), "end_position_lat": (5, "sint32"),
                 "end_position_long": (6, "sint32"), "total_elapsed_time": (7, "uint32"),
                 "total_timer_time": (8, "uint32"), "total_distance": (9, "uint32"), "total_cycles": (10, "uint32"),
                 "total_calories": (11, "uint16"), "avg_speed": (13, "uint16"), "max_speed": (14, "uint16"),
                 "avg_heart_rate": (15, "uint8"), "max_heart_rate": (16, "uint8"), "avg_cadence": (17, "uint8"),
                 "max_cadence": (18, "uint8"), "total_ascent": (21, "uint16"), "total_descent": (22, "uint16"),
                 "lap_trigger": (24, "enum"), "sport": (25, "enum"), "num_lengths": (32, "uint16"),
                 "first_length_index": (35, "uint16"), "swim_stroke": (38, "enum"), "sub_sport": (39, "enum"),
                 "num_active_lengths": (40, "uint16")}),
    "session": (18, {"timestamp": (253, "uint32"), "message_index": (254, "uint16"), "event": (0, "enum"),
                     "event_type": (1, "enum"), "start_time": (2, "uint32"), "start_position_lat": (3, "sint32"),
                     "start_position_long": (4, "sint32"), "sport": (5, "enum"), "sub_sport": (6, "enum"),
                     "total_elapsed_time": (7, "uint32"), "total_timer_time": (8, "uint32"),
                     "total_distance": (9, "uint32"), "total_cycles": (10, "uint32"), "total_calories": (11, "uint16"),
                     "avg_speed": (14, "uint16"), "max_speed": (15, "uint16"), "avg_heart_rate": (16, "uint8"),
                     "max_heart_rate": (17, "uint8"), "avg_cadence": (18, "uint8"), "max_cadence": (19, "uint8"),
                     "total_ascent": (22, "uint16"), "total_descent": (23, "uint16"), "first_lap_index": (25, "uint16"),
                     "num_laps": (26, "uint16"), "trigger": (28, "enum"), "num_lengths": (33, "uint16"),
                     "pool_length": (44, "uint16"), "pool_length_unit": (46, "enum"),
                     "num_active_lengths": (47, "uint16")}),
    "activity": (34, {"timestamp": (253, "uint32"), "total_timer_time": (0, "uint32"), "num_sessions": (1, "uint16"),
                      "type": (2, "enum"), "event": (3, "enum"), "event_type": (4, "enum"),
                      "local_timestamp": (5, "uint32")}),
}
CRC_TABLE = [0x0000, 0xCC01, 0xD801, 0x1400, 0xF001, 0x3C00, 0x2800, 0xE401,
             0xA001, 0x6C00, 0x7800, 0xB401, 0x5000, 0x9C01, 0x8801, 0x4400]


def crc16(data, crc=0):
    for b in data:
        for nib in (b & 0xF, b >> 4):
            tmp = CRC_TABLE[crc & 0xF]
            crc = ((crc >> 4) & 0x0FFF) ^ tmp ^ CRC_TABLE[nib]
    return crc


class FitWriter:
    def __init__(self):
        self.body, self.local = bytearray(), {}

    def write(self, mesg, **values):
        num, fields = MESGS[mesg]
        names = tuple(n for n in fields if n in values)
        key = (mesg, names)
        if key not in self.local:  # a definition message (header bit 6) for a new field set
            lt = len(self.local) % 16
            self.local[key] = lt
            self.body += struct.pack("<BBBHB", 0x40 | lt, 0, 0, num, len(names))
            for n in names:
                fnum, bt = fields[n]
                self.body += struct.pack("<BBB", fnum, struct.calcsize(T[bt][1]), T[bt][0])
        self.body.append(self.local[key])
        for n in names:
            bt = fields[n][1]
            v = values[n]
            self.body += struct.pack("<" + T[bt][1], INVALID[bt] if v is None else v)

    def bytes(self):
        head = struct.pack("<BBHI4s", 14, 0x10, 1600, len(self.body), b".FIT")
        head += struct.pack("<H", crc16(head))
        data = head + self.body
        return data + struct.pack("<H", crc16(data))


def fit_time(dt):
    return int((dt - FIT_EPOCH).total_seconds())


def semi(deg):
    return int(round(deg * 2 ** 31 / 180))


# ---- activities: deterministic, consistent values ------------------------------------------------

def gps_activity(sport, sub_sport, start, base_speed, total_m, lap_m, lat0, lon0, step, hr_rest, hr_work,
                 cadence, cycles_per_min, kcal_per_km, alt0):
    """A loop route sampled every `step` seconds; laps every lap_m metres (the last one shorter)."""
    f = FitWriter()
    t0 = fit_time(start)
    f.write("file_id", type=4, manufacturer=255, product=1, serial_number=SERIAL, time_created=t0)
    f.write("event", timestamp=t0, event=0, event_type=0, event_group=0)
    recs, t, d, lat, lon, nxt = [], 0, 0.0, lat0, lon0, lap_m
    k1, k2 = max(1, round(total_m / 5655)), max(1, round(total_m / 2199))  # hills, back to alt0 at the end
    while True:
        v = base_speed * (1 + 0.06 * math.sin(t / 97.0) + 0.03 * math.sin(t / 23.0))
        alt = alt0 + 12 * math.sin(2 * math.pi * d / total_m * k1) + 5 * math.sin(2 * math.pi * d / total_m * k2)
        hr = hr_rest + (hr_work - hr_rest) * (1 - math.exp(-t / 150.0)) + 4 * math.sin(t / 210.0) + t / 600.0
        cad = cadence + 2 * math.sin(t / 61.0)
        recs.append(dict(t=t, d=d, lat=lat, lon=lon, v=v, alt=alt, hr=int(round(hr)), cad=int(round(cad))))
        if d >= total_m:
            break
        ds = min(v * step, total_m - d, nxt - d)  # a record falls on every lap end
        heading = 2 * math.pi * d / total_m + 0.35 * math.sin(2 * math.pi * d / 700.0)
        lat += ds * math.cos(heading) / 111320.0
        lon += ds * math.sin(heading) / (111320.0 * math.cos(math.radians(lat)))
        t += step if ds == v * step else max(1, int(round(ds / v)))
        d = min(d + ds, total_m)
        if d >= nxt - 1e-6:
            d, nxt = nxt, nxt + lap_m
    laps, cur = [], [recs[0]]
    for r in recs[1:]:
        cur.append(r)
        if r["d"] % lap_m == 0 or r is recs[-1]:
            laps.append(cur)
            cur = [r]
    tot = dict(cycles=0, kcal=0, asc=0, desc=0)
    hr_sum = cad_sum = 0
    for i, lap in enumerate(laps):
        for r in lap[1:] if i else lap:
            f.write("record", timestamp=t0 + r["t"], position_lat=semi(r["lat"]), position_long=semi(r["lon"]),
                    altitude=int(round((r["alt"] + 500) * 5)), heart_rate=r["hr"], cadence=r["cad"],
                    distance=int(round(r["d"] * 100)), speed=int(round(r["v"] * 1000)))
        a, b = lap[0], lap[-1]
        secs, dist = b["t"] - a["t"], b["d"] - a["d"]
        alts = [int(round((r["alt"] + 500) * 5)) for r in lap]
        asc = sum(max(0, y - x) for x, y in zip(alts, alts[1:])) // 5
        desc = sum(max(0, x - y) for x, y in zip(alts, alts[1:])) // 5
        hr_avg = int(round(sum(r["hr"] for r in lap[1:]) / (len(lap) - 1)))
        cad_avg = int(round(sum(r["cad"] for r in lap[1:]) / (len(lap) - 1)))
        cycles, kcal = int(round(secs * cycles_per_min / 60)), int(round(dist / 1000 * kcal_per_km))
        hr_sum += hr_avg * secs
        cad_sum += cad_avg * secs
        for k, val in (("cycles", cycles), ("kcal", kcal), ("asc", asc), ("desc", desc)):
            tot[k] += val
        f.write("lap", timestamp=t0 + b["t"], message_index=i, event=9, event_type=1, start_time=t0 + a["t"],
                start_position_lat=semi(a["lat"]), start_position_long=semi(a["lon"]),
                end_position_lat=semi(b["lat"]), end_position_long=semi(b["lon"]),
                total_elapsed_time=secs * 1000, total_timer_time=secs * 1000, total_distance=int(round(dist * 100)),
                total_cycles=cycles, total_calories=kcal, avg_speed=int(round(dist / secs * 1000)),
                max_speed=int(round(max(r["v"] for r in lap) * 1000)), avg_heart_rate=hr_avg,
                max_heart_rate=max(r["hr"] for r in lap), avg_cadence=cad_avg, max_cadence=max(r["cad"] for r in lap),
                total_ascent=asc, total_descent=desc, lap_trigger=7 if i == len(laps) - 1 else 2,
                sport=sport, sub_sport=sub_sport)
    end, secs = t0 + recs[-1]["t"], recs[-1]["t"]
    f.write("event", timestamp=end, event=0, event_type=4, event_group=0)
    f.write("session", timestamp=end, message_index=0, event=8, event_type=1, start_time=t0,
            start_position_lat=semi(lat0), start_position_long=semi(lon0), sport=sport, sub_sport=sub_sport,
            total_elapsed_time=secs * 1000, total_timer_time=secs * 1000, total_distance=int(round(total_m * 100)),
            total_cycles=tot["cycles"], total_calories=tot["kcal"], avg_speed=int(round(total_m / secs * 1000)),
            max_speed=int(round(max(r["v"] for r in recs) * 1000)), avg_heart_rate=int(round(hr_sum / secs)),
            max_heart_rate=max(r["hr"] for r in recs), avg_cadence=int(round(cad_sum / secs)),
            max_cadence=max(r["cad"] for r in recs), total_ascent=tot["asc"], total_descent=tot["desc"],
            first_lap_index=0, num_laps=len(laps), trigger=0)
    f.write("activity", timestamp=end, total_timer_time=secs * 1000, num_sessions=1, type=0, event=26,
            event_type=1, local_timestamp=end + int(LOCAL.utcoffset(None).total_seconds()))
    return f.bytes()


def pool_swim(start, pool_m=25, laps=((8, 0), (8, 0), (4, 2), (8, 0), (12, 0))):
    """Lengths of pool_m metres (25-29 s each) with 20 s idle rests between laps; laps given as
    (number of lengths, swim stroke): 0 freestyle, 2 breaststroke."""
    f = FitWriter()
    t0 = fit_time(start)
    f.write("file_id", type=4, manufacturer=255, product=1, serial_number=SERIAL, time_created=t0)
    f.write("event", timestamp=t0, event=0, event_type=0, event_group=0)
    t, d, li, tot_strokes, tot_kcal, lengths_all, active_all = 0, 0, 0, 0, 0, 0, 0
    max_speed = 0
    for i, (n, stroke) in enumerate(laps):
        lap_t0, first = t, li
        strokes_lap = kcal_lap = 0
        for k in range(n):
            secs = (26 if stroke == 0 else 31) + (li * 7) % 4
            strokes = (17 if stroke == 0 else 14) + (li * 5) % 3
            kcal = 7 if stroke == 0 else 8
            speed = int(round(pool_m / secs * 1000))
            max_speed = max(max_speed, speed)
            f.write("length", timestamp=t0 + t + secs, message_index=li, event=28, event_type=1, start_time=t0 + t,
                    total_elapsed_time=secs * 1000, total_timer_time=secs * 1000, total_strokes=strokes,
                    avg_speed=speed, swim_stroke=stroke, avg_swimming_cadence=int(round(strokes * 60 / secs)),
                    total_calories=kcal, length_type=1)
            t, d, li = t + secs, d + pool_m, li + 1
            strokes_lap, kcal_lap = strokes_lap + strokes, kcal_lap + kcal
            f.write("record", timestamp=t0 + t, distance=d * 100, speed=speed)
        lap_secs, nlen = t - lap_t0, n
        rest = 20 if i < len(laps) - 1 else 0
        if rest:
            f.write("length", timestamp=t0 + t + rest, message_index=li, event=28, event_type=1, start_time=t0 + t,
                    total_elapsed_time=rest * 1000, total_timer_time=rest * 1000, total_strokes=0, avg_speed=0,
                    swim_stroke=None, avg_swimming_cadence=0, total_calories=0, length_type=0)
            li, nlen = li + 1, n + 1
        f.write("lap", timestamp=t0 + t + rest, message_index=i, event=9, event_type=1, start_time=t0 + lap_t0,
                total_elapsed_time=(lap_secs + rest) * 1000, total_timer_time=(lap_secs + rest) * 1000,
                total_distance=n * pool_m * 100, total_cycles=strokes_lap, total_calories=kcal_lap,
                avg_speed=int(round(n * pool_m / lap_secs * 1000)), lap_trigger=0, sport=5, sub_sport=17,
                num_lengths=nlen, first_length_index=first, swim_stroke=stroke, num_active_lengths=n,
                avg_cadence=int(round(strokes_lap * 60 / lap_secs)))
        t += rest
        tot_strokes, tot_kcal, lengths_all, active_all = tot_strokes + strokes_lap, tot_kcal + kcal_lap, \
            lengths_all + nlen, active_all + n
    end = t0 + t
    f.write("event", timestamp=end, event=0, event_type=4, event_group=0)
    f.write("session", timestamp=end, message_index=0, event=8, event_type=1, start_time=t0, sport=5, sub_sport=17,
            total_elapsed_time=t * 1000, total_timer_time=t * 1000, total_distance=d * 100, total_cycles=tot_strokes,
            total_calories=tot_kcal, avg_speed=int(round(d / t * 1000)), max_speed=max_speed, first_lap_index=0,
            num_laps=len(laps), trigger=0, num_lengths=lengths_all, pool_length=pool_m * 100, pool_length_unit=0,
            num_active_lengths=active_all)
    f.write("activity", timestamp=end, total_timer_time=t * 1000, num_sessions=1, type=0, event=26, event_type=1,
            local_timestamp=end + int(LOCAL.utcoffset(None).total_seconds()))
    return f.bytes()


def workout_path(start):
    local = start.astimezone(LOCAL)
    return os.path.join("WORKOUT", local.strftime("%m%Y"), local.strftime("%d%H%M%S") + ".FIT")


# ---- settings and records images, through the project's native library -------------------------

def packed_date(y, m, d):
    return d | m << 5 | y << 9


def packed_time(h, m, s=0):
    return s << 10 | m << 16 | h << 22


def settings_image(lib):
    C = ctypes

    def f(name, *args):
        fn = getattr(lib, "g_Set_settings_" + name)
        fn.restype = None
        fn.argtypes = [C.c_uint64 if isinstance(a, tuple) else C.c_int for a in args]
        fn(*[a[0] if isinstance(a, tuple) else a for a in args])

    lib.g_ReadSettingsBinary.argtypes = [C.c_char_p, C.c_int]
    lib.g_ReadSettingsBinary(bytes(996), 996)  # start from an empty image
    for name, v in (("firmware_major", 1), ("firmware_minor", 12), ("firmware_build", 27), ("firmware_type", 0),
                    ("location_HostMajor", 1), ("location_HostMinor", 4), ("location_HostBuild", 2),
                    ("location_GPSImageType", 1), ("location_GPSMajor", 3), ("location_GPSMinor", 1),
                    ("location_GPSBuild", 4), ("fts_done", 0), ("ephemeris_date", packed_date(2017, 5, 13))):
        f("version_" + name, v)
    f("version_ephemeris_time", (packed_time(6, 0),))
    for name in ("bootloader", "platform"):
        fn = getattr(lib, "g_Set_settings_version_" + name)
        fn.argtypes, fn.restype = [C.c_char_p], None
        fn({"bootloader": b"1.02", "platform": b"M087-B"}[name].ljust(16, b"\0"))
    # the user: male, metric, 72.50 kg, 178.00 cm, born 21 June 1985, max heart rate 188
    for name, v in (("flags_gender", 0), ("flags_Height_Units", 1), ("flags_Weight_Units", 1), ("weight", 7250),
                    ("height", 17800), ("birthDate", packed_date(1985, 6, 21)), ("maxHeartRate", 188)):
        f("user_" + name, v)
    # metric units, English (language 0), beep and tap on, 24-hour time, day-month dates
    for name, v in (("systemunits", 1), ("distanceunits", 1), ("paceunits", 1), ("speedunits", 1),
                    ("altitudeunits", 1), ("hourlychime", 0), ("buttonbeep", 1), ("tapenabled", 1),
                    ("tapsensitivity", 2), ("languageindex", 0), ("indiglo", 1), ("contrast", 8),
                    ("timeformat", 1), ("dateformat", 1)):
        f("globalflags_" + name, v)
    # alarms: 06:15 on weekdays (on), 08:00 at weekends (off), 21:30 daily (off); DOW bit 0 = Sunday
    for i, (h, m, on, dow) in enumerate(((6, 15, 1, 0x3E), (8, 0, 0, 0x41), (21, 30, 0, 0x7F))):
        f("alarms_time", i, (packed_time(h, m),))
        f("alarms_date", i, packed_date(2017, 5, 1))
        f("alarms_enableFlag", i, on)
        f("alarms_DOWMask", i, dow)
        f("alarms_feedBack", i, 1)
    f("timer_time", 600000)
    f("timer_feedBack", 1)
    f("timer_repeat", 0)
    # workout profiles: Run 0, Bike 1, Swim 2, Multisport 3, Other 4
    pages = {0: ((1, 3, 5), (13, 14, 6), (16, 2, 7)), 1: ((1, 3, 8), (9, 11, 13)), 2: ((1, 2, 16),),
             3: ((1, 3, 5),), 4: ((1, 2, 3),)}
    for p in range(5):
        f("workoutProfiles_sensors_GPS", p, 0 if p == 2 else 1)
        f("workoutProfiles_display_flags_autoScrollEN", p, 1 if p == 1 else 0)
        f("workoutProfiles_display_flags_autoScrollSpeed", p, 2)
        for g, items in enumerate(pages[p]):
            f("workoutProfiles_display_pages_flags", p, g, 1 | len(items) << 1)
            for k, item in enumerate(items):
                f("workoutProfiles_display_pages_lineItems", p, g, k, item)
        f("workoutProfiles_alert_drink_timeout", p, 900000)
        f("workoutProfiles_alert_eat_timeout", p, 2700000)
        f("workoutProfiles_alert_feedBack", p, 1)
    f("workoutProfiles_alert_drink_drinkAlertEN", 1, 1)
    f("workoutProfiles_alert_pacespeed_pace_target", 0, 320000)  # 5:20 per km
    f("workoutProfiles_alert_pacespeed_pace_range", 0, 15000)
    f("workoutProfiles_alert_pacespeed_speed_target", 1, (28000,))  # 28 km/h
    f("workoutProfiles_alert_pacespeed_speed_range", 1, (2000,))
    f("workoutProfiles_alert_runWalk_runTime", 0, 540000)
    f("workoutProfiles_alert_runWalk_walkTime", 0, 60000)
    for p, lap in ((0, 1000), (1, 10000)):  # auto lap by distance, auto stop/resume
        f("workoutProfiles_handsFree_flags", p, 1 | 1 << 2)
        f("workoutProfiles_handsFree_autoLapDistance", p, lap)
        f("workoutProfiles_handsFree_autoStopResumeThreshold", p, 3000 if p == 0 else 6000)
        f("workoutProfiles_handsFree_autoStopResumeGracePeriod", p, 5000)
    f("workoutProfiles_raceMode_distance", 0, 10000)
    f("workoutProfiles_raceMode_unit", 0, 1)
    f("workoutProfiles_interval_reptitions", 4, 6)  # 6 x 400 m with 90 s rests, 10 min warm-up and cool-down
    for s, (mode, dist, ms) in enumerate(((1, 0, 600000), (2, 400, 0), (1, 0, 90000), (1, 0, 600000))):
        fn = lib.g_Set_settings_workoutProfiles_interval_segments_flags
        fn.argtypes, fn.restype = [C.c_uint32, C.c_uint32, C.c_uint8], None
        fn(4, s, mode)
        for name, v in (("distance", dist), ("time", ms)):
            fn = getattr(lib, "g_Set_settings_workoutProfiles_interval_segments_" + name)
            fn.argtypes, fn.restype = [C.c_uint32, C.c_uint32, C.c_uint32], None
            fn(4, s, v)
    for i, sport in enumerate((2, 1, 0)):  # swim, bike, run
        f("multisport_sports", i, sport)
    f("Multisports_flags", 1 | 3 << 1)
    buf = C.create_string_buffer(996)
    lib.g_GetSettingsBinary.argtypes, lib.g_GetSettingsBinary.restype = [C.c_char_p], None
    lib.g_GetSettingsBinary(buf)
    img = bytearray(buf.raw)
    img[56:89] = WATCH_ID.encode().ljust(33, b"\0")  # the id has no setter
    img[992:996] = struct.pack("<I", zlib.crc32(bytes(img[:992])))
    return bytes(img)


def records_image(lib):
    d = packed_date
    values = (("RunBestMileTime", 398000), ("RunBestMileDate", d(2017, 4, 9)), ("BestKMTime", 244000),
              ("BestKMDate", d(2017, 4, 9)), ("Best5KTime", 1301000), ("Best5KDate", d(2017, 3, 26)),
              ("Best10KTime", 2712000), ("Best10KDate", d(2017, 4, 23)), ("BestHalfMarathonTime", 6138000),
              ("BestHalfMarathonDate", d(2017, 4, 30)), ("BestMarathonTime", 0), ("BestMarathonDate", 0),
              ("FarthestRunDuration", 21097), ("FarthestRunDate", d(2017, 4, 30)), ("BikeBestMileTime", 162000),
              ("BikeBestMileDate", d(2017, 5, 15)), ("BikeBestKMTime", 98000), ("BikeBestKMDate", d(2017, 5, 15)),
              ("FarthestBikeDuration", 62400), ("FarthestBikeDate", d(2017, 4, 16)), ("RunDistance", 187420),
              ("BikeDistance", 412650), ("OverallDistance", 601070))
    for name, v in values:
        fn = getattr(lib, "Set" + name)
        fn.argtypes, fn.restype = [ctypes.c_uint32], ctypes.c_int
        fn(v)
    buf = ctypes.create_string_buffer(92)
    lib.g_GetRecordsBinary.argtypes, lib.g_GetRecordsBinary.restype = [ctypes.c_char_p], None
    lib.g_GetRecordsBinary(buf)
    return buf.raw


def main():
    lib = ctypes.CDLL(sys.argv[1] if len(sys.argv) > 1 else os.path.join(HERE, "..", "..", "CynovexMac", "bin", "Debug", "net10.0", "lib__Internal.so"))
    run = datetime(2017, 5, 14, 7, 30, tzinfo=LOCAL)
    bike = datetime(2017, 5, 15, 9, 5, tzinfo=LOCAL)
    swim = datetime(2017, 5, 17, 18, 10, tzinfo=LOCAL)
    files = {
        "SYSTEM/identity.txt": ("storage_id=%s\ncapacity=%d\n" % (STORAGE_ID, CAPACITY)).encode(),
        "SYSTEM/m087.set": settings_image(lib),
        "SYSTEM/RECORDS.BIN": records_image(lib),
        "MONITOR/BATTERY.BIN": bytes([78]),  # charge in percent
        workout_path(run): gps_activity(1, 0, run, 3.15, 8200, 1000, 42.35545, -71.06550, 5, 92, 148,
                                        86, 172, 68, 12),
        workout_path(bike): gps_activity(2, 7, bike, 7.9, 40500, 10000, 42.44120, -71.22810, 5, 88, 136,
                                         89, 89, 24, 60),
        workout_path(swim): pool_swim(swim),
    }
    shutil.rmtree(OUT, ignore_errors=True)
    for rel, data in files.items():
        path = os.path.join(OUT, rel)
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, "wb") as fh:
            fh.write(data)


if __name__ == "__main__":
    main()
