using System;
using Newtonsoft.Json.Linq;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// A workout stored on the server: Duplicate is set when an upload found the same file name of the
    /// same watch already there (Id is then the stored one); Summary holds the fields the app sent.
    /// </summary>
    public class WebWorkout
    {
        public int Id { get; set; }
        public string WatchUniqueId { get; set; }
        public string FileName { get; set; }
        public int Size { get; set; }
        public DateTime UploadedAt { get; set; }
        public bool Duplicate { get; set; }
        public JObject Summary { get; set; }
    }
}
