/*
 * Builds the JSON body for uploading one parsed workout to MapMyFitness. The constructor
 * deserializes the stored activity JSON and takes the start time from the first session. It picks
 * the activity type and name from the sport, sums the session totals and lists every located
 * record as an offset in seconds with its position. The JsonProperty names set the field names of
 * the serialized body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Cynovex.Code.Model.DataLayer;

namespace Cynovex.MapMyFitness
{
    /// <summary>
    /// A parsed workout as a MapMyFitness workout (JSON body of the upload): name, UTC start,
    /// activity type, aggregates (meters, seconds, joules) and the position time series.
    /// </summary>
    public class MapMyFitnessWorkout
    {
        public MapMyFitnessWorkout(DBParsedWorkouts parsedWorkout)
        {
            FitActivity activity = JsonConvert.DeserializeObject<FitActivity>(parsedWorkout.ActivityJson);
            // A file without sessions falls back to the activity's creation time, which also
            // anchors the time-series offsets.
            DateTime start = activity.Sessions.Count > 0 ? activity.Sessions[0].StartTime : activity.TimeCreated;
            // A multisport flag overrides the first session's sport; with no sessions
            // FirstOrDefault gives the byte default.
            byte sport = activity.IsMultiSport ? FitSession.SportMultisport : activity.Sessions.Select(s => s.Sport).FirstOrDefault();
            // Running maps to 16, cycling to 11, swimming to 15 and any other sport to 9.
            int activityType = sport == FitSession.SportRunning ? 16 : sport == FitSession.SportCycling ? 11 : sport == FitSession.SportSwimming ? 15 : 9;
            Name = (sport == FitSession.SportRunning ? "Run" : sport == FitSession.SportCycling ? "Ride" : sport == FitSession.SportSwimming ? "Swim" : "Workout") + " " + start.ToString("yyyy-MM-dd");
            // SpecifyKind only relabels the time as UTC without shifting it, and the format writes
            // the Z literally.
            StartDateTime = DateTime.SpecifyKind(start, DateTimeKind.Utc).ToString("yyyy-MM-ddTHH:mm:ssZ");
            StartLocaleTimezone = TimeZoneInfo.Local.Id;
            ActivityType = "/v7.1/activity_type/" + activityType + "/";
            // Totals are summed over all sessions, so a multisport workout reports every leg
            // together; calories times 4184 give joules, so 500 kcal becomes 2,092,000.
            Aggregates = new Dictionary<string, double>
            {
                { "distance_total", activity.Sessions.Sum(s => s.TotalDistance) },
                { "active_time_total", activity.Sessions.Sum(s => s.TotalTimerTime) },
                { "elapsed_time_total", activity.Sessions.Sum(s => s.TotalElapsedTime) },
                { "metabolic_energy_total", activity.Sessions.Sum(s => s.TotalCalories) * 4184 }
            };
            // Each entry pairs the seconds since start with the position, so a record 90 s after
            // the start gives 90; a missing altitude is sent as 0.
            TimeSeries = new Dictionary<string, List<object[]>>
            {
                { "position", activity.Records.Where(r => r.Latitude.HasValue && r.Longitude.HasValue).Select(r => new object[] { (r.Timestamp - start).TotalSeconds, new { lat = r.Latitude.Value, lng = r.Longitude.Value, elevation = r.Altitude ?? 0 } }).ToList() }
            };
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("start_datetime")]
        public string StartDateTime { get; set; }

        [JsonProperty("start_locale_timezone")]
        public string StartLocaleTimezone { get; set; }

        [JsonProperty("activity_type")]
        public string ActivityType { get; set; }

        [JsonProperty("aggregates")]
        public Dictionary<string, double> Aggregates { get; set; }

        [JsonProperty("time_series")]
        public Dictionary<string, List<object[]>> TimeSeries { get; set; }
    }
}
