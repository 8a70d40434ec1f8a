namespace Cynovex.Code.DataModels
{
    /// <summary>
    /// One row of the records list: a header (HeaderType 1) or a record with its value and date.
    /// </summary>
    public class RecordsModelItem
    {
        public int HeaderType { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string SubTitle1 { get; set; }
    }
}
