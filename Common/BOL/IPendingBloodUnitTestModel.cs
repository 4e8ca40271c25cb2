namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A pending result on a blood unit; BloodUnitModel is null while the unit id names no single unit.
    /// </summary>
    public interface IPendingBloodUnitTestModel : IPendingTestModel
    {
        string BloodUnitId { get; }
        BloodUnitModel BloodUnitModel { get; set; }
        TestValidationModel Validate(BloodUnitModel unit);
    }
}
