namespace Cynovex
{
    /// <summary>
    /// Result of a firmware-file integrity check.
    /// </summary>
    public enum etGlLtoIntegrityCheckStatus
    {
        eLTO_INTEGRITY_OK = 0,
        eLTO_INTEGRITY_FAIL
    }
}
