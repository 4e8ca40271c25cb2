using System.Collections.Generic;
using System.Linq;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI;
using renrelio.vbecs.GUI.WPF;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    /// <summary>
    /// Base of the review tabs: the form they run in and the help topic of the tab.
    /// </summary>
    public abstract class PendingTestViewModelBase : ViewModelBase
    {
        protected PendingTestViewModelBase(VbecsBaseForm vbecsBaseForm, StringResourceItem helpFileTopic)
        {
            VbecsBaseForm = vbecsBaseForm;
            HelpFileTopic = helpFileTopic;
        }

        public StringResourceItem HelpFileTopic { get; private set; }

        /// <summary>
        /// Unchecks every row and makes each selectable again.
        /// </summary>
        protected void UncheckAll(IEnumerable<ISelectableTestViewModel> list)
        {
            foreach (ISelectableTestViewModel test in list)
            {
                test.IsSelected = false;
                test.IsSelectable = true;
                test.SelectToolTip = Tooltips.UC115.SelectTest().ResString;
            }
        }

        /// <summary>
        /// Results are reviewed together only when they have the same validation status: while rows are checked,
        /// rows of another status cannot be; with none checked, all can.
        /// </summary>
        protected void ToggleCheckBoxesEnabledState(ISelectableTestViewModel selected, IEnumerable<ISelectableTestViewModel> list)
        {
            ISelectableTestViewModel first = list.FirstOrDefault(x => x.IsSelected);
            foreach (ISelectableTestViewModel test in list)
            {
                test.IsSelectable = first == null || test.IsSelected || Status(test) == Status(first);
                test.SelectToolTip = test.IsSelectable ? Tooltips.UC115.SelectTest().ResString : Tooltips.UC115.OtherValidationStatusSelected().ResString;
            }
        }

        private static renrelio.vbecs.BOL.TestValidationStatus Status(ISelectableTestViewModel test)
        {
            return test.TestValidation == null ? default(renrelio.vbecs.BOL.TestValidationStatus) : test.TestValidation.TestValidationStatus;
        }
    }
}
