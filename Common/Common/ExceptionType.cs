namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The kinds of exception report; the number is the report's exception type id.
    /// </summary>
    public enum ExceptionType
    {
        TRW_UNIT_CLERICAL_CHECKS_FAILED = 1
    }
}
