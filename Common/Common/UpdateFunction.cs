namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The function that last updated a record; its number is the lastupdatefunctionid column.
    /// </summary>
    public enum UpdateFunction
    {
        HL7Parser = 1
    }
}
