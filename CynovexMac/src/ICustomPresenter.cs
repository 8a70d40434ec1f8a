namespace CynoVex.Mac
{
    /// <summary>
    /// The presenter as the home screen sees it: the split view registers itself as host of the
    /// screens shown in its right pane.
    /// </summary>
    public interface ICustomPresenter
    {
        void RegisterHost(HomeSplitViewController splitView);
    }
}
