namespace Cynovex
{
    /// <summary>
    /// Network reachability; changes are published as NetworkChangeMessage once the listener is set.
    /// </summary>
    public interface INetworkService
    {
        bool IsNetworkAvailable();
        void SetNeworkListener();
    }
}
