namespace Cynovex
{
    /// <summary>
    /// A workout file read from the watch ("FOLDER-NAME.FIT" unless already synced under its name).
    /// </summary>
    public class FitFile
    {
        public string FileName { get; set; }
        public byte[] BinaryData { get; set; }
    }
}
