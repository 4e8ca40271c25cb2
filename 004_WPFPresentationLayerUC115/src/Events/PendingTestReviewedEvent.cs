/*
 * Carries the pending results just accepted or rejected, with a Handled flag, from the tab that
 * saved them to every Messenger recipient of this type; both values are fixed at construction.
 */
using System.Collections.Generic;
using renrelio.vbecs.BOL;

namespace WPF.PresentationLayer.UC115.Events
{
    /// <summary>
    /// Sent when pending results were accepted or rejected.
    /// </summary>
    public class PendingTestReviewedEvent
    {
        public PendingTestReviewedEvent(IEnumerable<IPendingTestModel> pendingTestList, bool handled)
        {
            PendingTestList = pendingTestList;
            Handled = handled;
        }

        public IEnumerable<IPendingTestModel> PendingTestList { get; private set; }

        public bool Handled { get; private set; }
    }
}
