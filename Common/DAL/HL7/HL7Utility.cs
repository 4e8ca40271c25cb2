/*
 * Turns an OBX-11 status character, such as ObxSegment.SpecimenActionCode, into the
 * ObservationResultStatus the rest of the code works with. The match is exact and case-sensitive.
 */
namespace renrelio.vbecs.DAL.HL7.OpenLibrary
{
    /// <summary>
    /// Conversions between HL7 v2 table codes and the library's enums.
    /// </summary>
    public static class HL7Utility
    {
        /// <summary>
        /// The OBX-11 result status that the code character stands for (table 0085).
        /// </summary>
        public static ObservationResultStatus GetObservationResultStatusEnumFromChar(char code)
        {
            // Lower-case codes and any other character fall to Unknown: 'f' gives Unknown, not
            // FinalResult. The ' ' that ObxSegment stores for an empty OBX-11 gives Unknown too.
            switch (code)
            {
                case 'C': return ObservationResultStatus.CorrectedResult;
                case 'D': return ObservationResultStatus.DeletedResult;
                case 'F': return ObservationResultStatus.FinalResult;
                case 'I': return ObservationResultStatus.SpecimenInLab;
                case 'N': return ObservationResultStatus.NotAsked;
                case 'O': return ObservationResultStatus.OrderDetail;
                case 'P': return ObservationResultStatus.PreliminaryResult;
                case 'R': return ObservationResultStatus.ResultsEnteredNotVerified;
                case 'S': return ObservationResultStatus.PartialResults;
                case 'U': return ObservationResultStatus.ChangedToFinal;
                case 'W': return ObservationResultStatus.PostedToWrongPatient;
                case 'X': return ObservationResultStatus.CannotObtainObservation;
                // Unknown is the enum's first member, value 0, so it is also what a default
                // ObservationResultStatus holds.
                default: return ObservationResultStatus.Unknown;
            }
        }
    }
}
