/*
 * Builds a specimen and its patient from one data row, reading both from that same row.
 */
using System;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A patient specimen with pending results, and its patient.
    /// </summary>
    public class PatientSpecimenModel
    {
        internal PatientSpecimenModel(DataRow row)
        {
            PatientSpecimenGuid = (Guid)row["PatientSpecimenGuid"];
            SpecimenUid = (string)row["SpecimenUid"];
            // So the row must also hold every column that the Patient row constructor reads.
            Patient = new Patient(row);
        }

        public Guid PatientSpecimenGuid { get; private set; }
        public string SpecimenUid { get; private set; }
        public Patient Patient { get; private set; }
    }
}
