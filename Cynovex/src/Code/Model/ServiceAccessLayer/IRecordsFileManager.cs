/*
 * Declares access to the watch's personal-records image, which ReadRecordsFromFile loads from a
 * path. Each record appears in up to three forms: a display getter returning a string or DateTime,
 * a Set method taking a raw uint, and a FromFile getter returning an int. The distance records
 * have no date forms. GetRecordsBinary returns the whole image as bytes.
 */
using System;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// The watch's personal-records image (RecordsFileManager over the native records library).
    /// </summary>
    public interface IRecordsFileManager
    {
        /// <summary>
        /// Returns an int rather than a bool, as every Set method does, so the result is a number
        /// and not a yes-or-no flag.
        /// </summary>
        int ReadRecordsFromFile(string SourcePath);
        string GetRunBestMileTime();
        DateTime GetRunBestMileDate();
        string GetBestKMTime();
        DateTime GetBestKMDate();
        string GetBest5KTime();
        DateTime GetBest5KDate();
        string GetBest10KTime();
        DateTime GetBest10KDate();
        string GetBestHalfMarathonTime();
        DateTime GetBestHalfMarathonDate();
        string GetBestMarathonTime();
        DateTime GetBestMarathonDate();
        string GetFarthestRunDuration();
        DateTime GetFarthestRunDate();
        string GetBikeBestMileTime();
        DateTime GetBikeBestMileDate();
        string GetBikeBestKMTime();
        DateTime GetBikeBestKMDate();
        string GetFarthestBikeDuration();
        DateTime GetFarthestBikeDate();
        /// <summary>
        /// The three distance getters return only strings; their int forms are
        /// GetRunDistanceFromFile, GetBikeDistanceFromFile and OverallDistanceFromFile near the
        /// end.
        /// </summary>
        string GetRunDistance();
        string GetBikeDistance();
        /// <summary>
        /// This getter and its FromFile and Set counterparts lack the Get prefix the other records
        /// use.
        /// </summary>
        string OverallDistance();
        /// <summary>
        /// Setters take uint, so a negative value cannot be passed in, while the FromFile getters
        /// of the same records return a signed int.
        /// </summary>
        int SetBikeDistance(uint value);
        int SetFarthestBikeDuration(uint value);
        /// <summary>
        /// Returns the whole image as one byte array, beside the field-by-field getters and setters
        /// around it.
        /// </summary>
        byte[] GetRecordsBinary();
        int SetRunBestMileTime(uint value);
        int SetRunBestMileDate(uint value);
        int SetBestKMTime(uint value);
        int SetBestKMDate(uint value);
        int SetBest5KTime(uint value);
        int SetBest5KDate(uint value);
        int SetBest10KTime(uint value);
        int SetBest10KDate(uint value);
        int SetBestHalfMarathonTime(uint value);
        int SetBestHalfMarathonDate(uint value);
        int SetBestMarathonTime(uint value);
        int SetBestMarathonDate(uint value);
        int SetBikeBestMileTime(uint value);
        int SetBikeBestMileDate(uint value);
        int SetBikeBestKMTime(uint value);
        int SetBikeBestKMDate(uint value);
        int SetFarthestBikeDate(uint value);
        int SetRunDistance(uint value);
        int SetOverallDistance(uint value);
        int SetFarthestRunDuration(uint value);
        int SetFarthestRunDate(uint value);
        /// <summary>
        /// The FromFile getters return the raw int form of the records whose display forms, strings
        /// for times and DateTime for dates, are returned above.
        /// </summary>
        int GetRunBestMileTimeFromFile();
        int GetRunBestMileDateFromFile();
        int GetBestKMTimeFromFile();
        int GetBestKMDateFomeFile();
        int GetBest5KTimeFromFile();
        int GetBest5KDateFromFile();
        int GetBest10KTimeFromFile();
        int GetBest10KDateFromFile();
        int GetBestHalfMarathonTimeFromFile();
        int GetBestHalfMarathonDateFromFile();
        int GetBestMarathonDateFromFile();
        int GetBestMarathonTimeFromFile();
        int GetFarthestRunDurationFromFile();
        int GetFarthestRunDateFromFile();
        int GetBikeBestMileTimeFromFile();
        int GetBikeBestMileDateFromFile();
        int GetBikeBestKMTimeFromFile();
        int GetBikeBestKMDateFromFile();
        int GetFarthestBikeDurationFromFile();
        int GetFarthestBikeDateFromFile();
        int GetRunDistanceFromFile();
        int GetBikeDistanceFromFile();
        int OverallDistanceFromFile();
    }
}
