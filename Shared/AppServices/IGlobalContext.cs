namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// The process-wide context shared by every program: its settings and the current user.
    /// </summary>
    public interface IGlobalContext
    {
    }
}
