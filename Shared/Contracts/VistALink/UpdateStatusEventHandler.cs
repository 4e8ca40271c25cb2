namespace VBECS.Shared.Contracts.VistALink
{
    /// <summary>
    /// Tells that a connection became available (true) or was lost (false).
    /// </summary>
    public delegate void UpdateStatusEventHandler(bool isAvailable);
}
