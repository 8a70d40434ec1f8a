namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// A workout stored on the server (for an upload of a file name the same watch already uploaded,
    /// the stored one).
    /// </summary>
    public class WebWorkout
    {
        public int Id { get; set; }
        public string FileName { get; set; }
    }
}
