/*
 * Holds what Validate found for one pending result and lets it be copied and compared. Clone
 * builds new lists, and Equals matches status, the warnings' resource strings in order, and the
 * exceptions in order.
 */
using System.Collections.Generic;
using System.Linq;
using renrelio.vbecs.Common.StrRes;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The result of Validate: the status, the warnings shown once to the reviewer, and the exceptions each
    /// needing an override comment.
    /// </summary>
    public class TestValidationModel
    {
        public TestValidationStatus TestValidationStatus { get; set; }
        public IList<StringResourceItem> UserWarningPromptList { get; set; } = new List<StringResourceItem>();
        public IList<ExceptionForDisplayModel> ExceptionForDisplayList { get; set; } = new List<ExceptionForDisplayModel>();

        /// <summary>
        /// The warning items themselves are shared with the original and only their list is new,
        /// while each exception goes through its own Clone.
        /// </summary>
        public TestValidationModel Clone()
        {
            return new TestValidationModel
            {
                TestValidationStatus = TestValidationStatus,
                UserWarningPromptList = UserWarningPromptList.ToList(),
                ExceptionForDisplayList = ExceptionForDisplayList.Select(x => x.Clone()).ToList()
            };
        }

        public override bool Equals(object obj)
        {
            TestValidationModel other = obj as TestValidationModel;
            return other != null && TestValidationStatus == other.TestValidationStatus
                && UserWarningPromptList.Select(x => x.ResString).SequenceEqual(other.UserWarningPromptList.Select(x => x.ResString))
                && ExceptionForDisplayList.SequenceEqual(other.ExceptionForDisplayList);
        }

        /// <summary>
        /// Only the status is hashed, so any two models that Equals calls equal get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return TestValidationStatus.GetHashCode();
        }
    }
}
