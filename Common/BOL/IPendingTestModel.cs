namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// An instrument result waiting for a technologist's review.
    /// </summary>
    public interface IPendingTestModel
    {
        string ReviewComment { get; set; }
        TestValidationModel TestValidation { get; set; }
    }
}
