using System;
using System.Data;
using renrelio.vbecs.Common;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// An exception report: a record that a rule was overridden or a check failed, with the user's comment.
    /// The Generate method of its kind fills ExceptionData, which the save of the step stores.
    /// </summary>
    public class ExceptionReport
    {
        private readonly ExceptionType _exceptionType;
        private readonly string _comment;
        private readonly string _userName;

        public ExceptionReport(ExceptionType exceptionType, string comment, string userName)
        {
            _exceptionType = exceptionType;
            _comment = comment;
            _userName = userName;
        }

        /// <summary>
        /// The report's row; its table's name tells where it is stored ("Insert" + table name).
        /// </summary>
        public DataRow ExceptionData { get; private set; }

        /// <summary>
        /// A transfusion reaction workup found that the returned bag of an implicated unit failed the clerical checks.
        /// </summary>
        public void GenerateExceptionTrwUnitClericalCheckFailed(PatientTransfusionReaction patientTransfusionReaction, Patient patient, BloodUnit bloodUnit, TransfusionReaction transfusionReaction)
        {
            DataTable table = new DataTable("ExceptionTrwUnitClericalCheck");
            foreach (string column in new[] { "ExceptionGuid", "ExceptionTypeId", "PatientTransfusionReactionGuid", "PatientGuid", "PatientName", "BloodUnitGuid",
                                              "EyeReadableUnitId", "BagClericalChecksOkIndicator", "ExceptionComment", "ExceptionUser", "ExceptionDate" })
            {
                table.Columns.Add(column, typeof(object));
            }
            ExceptionData = table.NewRow();
            ExceptionData.ItemArray = new object[] { Guid.NewGuid(), (int)_exceptionType, patientTransfusionReaction.PatientTransfusionReactionGuid, patient.PatientGuid,
                patient.DisplayName, bloodUnit.BloodUnitGuid, bloodUnit.EyeReadableUnitId, transfusionReaction.BagClericalChecksOkIndicator, _comment,
                _userName, VBECSDateTime.GetDivisionCurrentDateTime() };
        }
    }
}
