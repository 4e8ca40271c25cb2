namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The status of an ordered test's task (stored as a code, see Utility.GetTaskStatusCodeFromEnum).
    /// </summary>
    public enum TaskStatus
    {
        PendingVerification,
        Completed
    }
}
