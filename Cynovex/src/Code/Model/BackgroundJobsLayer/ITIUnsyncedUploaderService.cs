using System.Threading.Tasks;
using Cynovex.Code.Model.DataLayer;

namespace Cynovex.Code.Model.BackgroundJobsLayer
{
    /// <summary>
    /// Uploads to the cloud the workouts read from the watch that are not synced yet.
    /// </summary>
    public interface ITIUnsyncedUploaderService
    {
        /// <summary>
        /// Reads the connected watch's new workout files into the database (when it is this watch),
        /// brings back the watch's cloud workouts the database lacks and uploads the unsynced ones;
        /// publishes WorkoutSyncedMessage at the end. One sync runs at a time.
        /// </summary>
        Task SyncAsync(DBWatches watch);

        /// <summary>Uploads one workout and marks it synced.</summary>
        Task<bool> UploadWorkoutAsync(DBWatches watch, DBWorkouts workout);

        /// <summary>Deletes one workout from the cloud and marks it unsynced and removed from the cloud.</summary>
        Task<bool> DeleteCloudWorkoutAsync(DBWorkouts workout);
    }
}
