namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The outcome of checking a pending result against the business rules.
    /// </summary>
    public enum TestValidationStatus
    {
        Pending = 0,
        Valid,
        Warning,
        ExceptionOverride
    }
}
