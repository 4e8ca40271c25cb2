namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The status of a pending (instrument) test result; its number is the pendingteststatusid column.
    /// </summary>
    public enum PendingTestStatus
    {
        New = PendingVerification,
        PendingVerification = 2,
        Accepted = 3,
        Rejected = 4
    }
}
