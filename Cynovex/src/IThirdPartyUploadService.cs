namespace Cynovex
{
    /// <summary>
    /// Uploads the queued workouts to the fitness sites the user chose for auto-upload.
    /// </summary>
    public interface IThirdPartyUploadService
    {
        void DoJob();
    }
}
