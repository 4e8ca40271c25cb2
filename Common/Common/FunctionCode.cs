namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The functions whose use depends on the user's role; each value is the lowest role id allowed to use it.
    /// </summary>
    public enum FunctionCode
    {
        EditLicensureOrBloodProduct = 5
    }
}
