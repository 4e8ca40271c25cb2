using System;

namespace renrelio.vbecs.Common
{
    /// <summary>
    /// Conversions between the application's enums and the codes the database stores.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The code of the task status in the ordered test's taskstatuscode column.
        /// </summary>
        public static char GetTaskStatusCodeFromEnum(TaskStatus status)
        {
            switch (status)
            {
                case TaskStatus.PendingVerification:
                    return 'P';
                case TaskStatus.Completed:
                    return 'C';
                default:
                    throw new ArgumentException(string.Format("No task status code for {0}.", status), "status");
            }
        }
    }
}
