/*
 * Turns a stored parsed workout into the JSON body for a Runkeeper fitness activity upload. The
 * constructor deserializes the FIT activity once and derives every serialized property from it.
 * Json.NET then writes those properties under the snake_case names given by the JsonProperty
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Cynovex.Code.Model.DataLayer;

namespace Cynovex.MapMyFitness
{
    /// <summary>
    /// A parsed workout as a Runkeeper new fitness activity (JSON body of the upload): type, local
    /// start time, totals in meters, seconds and kcal, and the GPS path with seconds from the start.
    /// </summary>
    public class RunKeeperWorkout
    {
        /// <summary>
        /// Totals are sums over every session, so a multisport workout reports the combined
        /// distance, active time and calories of all its legs.
        /// </summary>
        public RunKeeperWorkout(DBParsedWorkouts parsedWorkout)
        {
            FitActivity activity = JsonConvert.DeserializeObject<FitActivity>(parsedWorkout.ActivityJson);
            // With no session, the activity's creation time serves as the start. Every path
            // timestamp is measured from this same instant.
            DateTime start = activity.Sessions.Count > 0 ? activity.Sessions[0].StartTime : activity.TimeCreated;
            // The multisport flag takes priority over the first session's sport. With no session,
            // FirstOrDefault yields 0.
            byte sport = activity.IsMultiSport ? FitSession.SportMultisport : activity.Sessions.Select(s => s.Sport).FirstOrDefault();
            // Any sport other than running, cycling or swimming is sent as "Other".
            Type = sport == FitSession.SportRunning ? "Running" : sport == FitSession.SportCycling ? "Cycling" : sport == FitSession.SportSwimming ? "Swimming" : "Other";
            // The FIT time is treated as UTC whatever its Kind, then shifted to the device's local
            // zone. It is written with invariant English day and month names and 24-hour time.
            StartTime = DateTime.SpecifyKind(start, DateTimeKind.Utc).ToLocalTime().ToString("ddd, d MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            TotalDistance = activity.Sessions.Sum(s => s.TotalDistance);
            // Duration is the summed timer (active) time, not the elapsed time, so pauses are left
            // out.
            Duration = activity.Sessions.Sum(s => s.TotalTimerTime);
            TotalCalories = activity.Sessions.Sum(s => s.TotalCalories);
            // Only samples with both coordinates become path points, and the indices used below
            // count within this filtered list.
            List<FitRecord> points = activity.Records.Where(r => r.Latitude.HasValue && r.Longitude.HasValue).ToList();
            Path = points.Select((r, i) => (object)new
            {
                // Seconds since the start: for example, a sample 90.5 s after the start gives
                // 90.5.
                timestamp = (r.Timestamp - start).TotalSeconds,
                latitude = r.Latitude.Value,
                longitude = r.Longitude.Value,
                altitude = r.Altitude ?? 0,
                type = i == 0 ? "start" : i == points.Count - 1 ? "end" : "gps"
            }).ToList();
        }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("start_time")]
        public string StartTime { get; set; }

        [JsonProperty("total_distance")]
        public double TotalDistance { get; set; }

        [JsonProperty("duration")]
        public double Duration { get; set; }

        [JsonProperty("total_calories")]
        public double TotalCalories { get; set; }

        /// <summary>
        /// Anonymous objects are stored as object, and Json.NET serializes them by their property
        /// names.
        /// </summary>
        [JsonProperty("path")]
        public List<object> Path { get; set; }
    }
}
