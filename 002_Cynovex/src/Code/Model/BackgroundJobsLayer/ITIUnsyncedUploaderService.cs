namespace Cynovex.Code.Model.BackgroundJobsLayer
{
    /// <summary>
    /// Uploads to the cloud the workouts read from the watch that are not synced yet.
    /// </summary>
    public interface ITIUnsyncedUploaderService
    {
    }
}
