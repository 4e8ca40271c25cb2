namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The function a screen locks records for.
    /// </summary>
    public enum LockFunctions
    {
        AutomatedTestTesting
    }
}
