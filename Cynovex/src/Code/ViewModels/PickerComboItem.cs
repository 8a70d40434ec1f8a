namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// A choice of a picker row whose shown text differs from the value handed back.
    /// </summary>
    public class PickerComboItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}
