/*
 * Writes workout position JSON to WorkoutMapData.JSON in the Maps subfolder of the resource
 * folder. The resolved help service supplies both the folder path and the write itself.
 */
using Newtonsoft.Json;
using System.IO;

using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace Cynovex
{
    public class TIMapHtml
    {
        /// <summary>
        /// Only writes the positions file and then returns an empty string, so callers get no HTML
        /// back.
        /// </summary>
        public static string ReadHtml(string recordJson)
        {
            WritePositions(recordJson);
            return string.Empty;
        }

        public static void WritePositions(string recordJson)
        {
            string _resourceFolderPath = Mvx.Resolve<ICynovexHelpService>().getResourceFolderPath();
            string _mapHtmlFolder = Path.Combine(_resourceFolderPath, "Maps");
            string _path = Path.Combine(_mapHtmlFolder, "WorkoutMapData.JSON");
            Mvx.Resolve<ICynovexHelpService>().writePositions(recordJson, _path);
        }

    }

    /// <summary>
    /// A latitude and longitude pair, both held as strings.
    /// </summary>
    public class PositionsWriterHtml
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
