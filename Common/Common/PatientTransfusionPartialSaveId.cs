namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The last step of a transfusion reaction workup that was saved; each step comes after the one before.
    /// </summary>
    public enum PatientTransfusionPartialSaveId
    {
        None = 0,
        SpecimenSaved = 1,
        ImplicatedUnitListSaved = 2,
        SymptomsSaved = 3,
        Complete = 4
    }
}
