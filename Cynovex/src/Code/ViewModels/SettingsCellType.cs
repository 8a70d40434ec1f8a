namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Row kind of a settings table.
    /// </summary>
    public enum SettingsCellType
    {
        Arrow,
        Switch,
        Text,
        NoSelectText,
        Picker,
        DOBPicker,
        PageAddCell
    }
}
