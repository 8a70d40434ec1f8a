namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// A drop-down choice handed to a settings view model: which picker, and what was chosen.
    /// </summary>
    public class Picker
    {
        public string PickerName { get; set; }
        public int SelectedIndex { get; set; }
        public string SelectedValue { get; set; }
    }
}
