namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The status of a pending (instrument) test result; its number is the pendingteststatusid column.
    /// </summary>
    public enum PendingTestStatus
    {
        New = 1,
        PendingVerification = 2
    }
}
