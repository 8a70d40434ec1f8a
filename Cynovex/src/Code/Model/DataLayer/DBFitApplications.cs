using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>A fitness site the app can link to: its OAuth client and its URLs.</summary>
    public class DBFitApplications
    {
        [PrimaryKey]
        public string AppName { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        /// <summary>The authorize URL the sign-in page loads; it redirects with "code=".</summary>
        public string AppUrl { get; set; }
        public string TokenURL { get; set; }
        public string UploadActivityURL { get; set; }
    }
}
