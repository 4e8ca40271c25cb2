using System;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The division's ready-made comments, by category.
    /// </summary>
    public static class CannedComment
    {
        /// <summary>
        /// The category's comments (CannedCommentGuid, CannedCommentText), in the order they are offered.
        /// </summary>
        public static DataTable GetCannedComments(string cannedCommentCategoryCode)
        {
            return StoredProcedure.GetDataTable("GetCannedComments", new[] { new SqlParameter("@CannedCommentCategoryCode", cannedCommentCategoryCode) });
        }

        /// <summary>
        /// The canned comment's text followed by the free text ("canned: free"), or whichever of the two there is.
        /// </summary>
        public static string CombinedComment(Guid cannedCommentGuid, string freeText)
        {
            if (cannedCommentGuid == Guid.Empty)
            {
                return freeText;
            }
            DataTable canned = StoredProcedure.GetDataTable("GetCannedComment", new[] { new SqlParameter("@CannedCommentGuid", cannedCommentGuid) });
            string cannedText = (string)canned.Rows[0]["CannedCommentText"];
            return string.IsNullOrEmpty(freeText) ? cannedText : cannedText + ": " + freeText;
        }
    }
}
