namespace renrelio.vbecs.Common
{
    /// <summary>
    /// Exception reports; a report's table in a unit's history report is named after its member.
    /// </summary>
    public enum ExceptionReportType
    {
        ExceptionReportRemoveFinalUnitStatus,
        ExceptionReportReturnIssuedUnit,
    }
}
