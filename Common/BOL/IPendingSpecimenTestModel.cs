namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A pending result on a patient specimen.
    /// </summary>
    public interface IPendingSpecimenTestModel : IPendingTestModel
    {
        string SpecimenUid { get; }
    }
}
