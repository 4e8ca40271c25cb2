using System;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A comment of a transfusion reaction workup: a canned comment, free text, or both. Its category is
    /// TB (bag not returned) or TC (clerical check) for a transfusion, T4 (symptom details) for the workup.
    /// </summary>
    public class PatientTransfusionComment
    {
        public PatientTransfusionComment(Guid patientTransfusionGuid, string commentCategoryCode)
        {
            PatientTransfusionGuid = patientTransfusionGuid;
            CommentCategoryCode = commentCategoryCode;
            PatientTransfusionCommentText = string.Empty;
        }

        public PatientTransfusionComment(DataRow row)
            : this(row["PatientTransfusionGuid"] as Guid? ?? Guid.Empty, (string)row["CommentCategoryCode"])
        {
            CannedCommentGuid = row["CannedCommentGuid"] as Guid? ?? Guid.Empty;
            PatientTransfusionCommentText = (string)row["PatientTransfusionCommentText"];
        }

        /// <summary>
        /// Empty for a comment on the whole workup.
        /// </summary>
        public Guid PatientTransfusionGuid { get; private set; }

        public Guid CannedCommentGuid { get; set; }

        public string PatientTransfusionCommentText { get; set; }

        public string CommentCategoryCode { get; private set; }
    }
}
