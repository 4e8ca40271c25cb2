namespace renrelio.vbecs.DAL.HL7.OpenLibrary
{
    /// <summary>
    /// OBX-11 Observation Result Status (HL7 v2 table 0085); Unknown for any other code.
    /// </summary>
    public enum ObservationResultStatus
    {
        Unknown,
        CorrectedResult,
        DeletedResult,
        FinalResult,
        SpecimenInLab,
        NotAsked,
        OrderDetail,
        PreliminaryResult,
        ResultsEnteredNotVerified,
        PartialResults,
        ChangedToFinal,
        PostedToWrongPatient,
        CannotObtainObservation
    }
}
