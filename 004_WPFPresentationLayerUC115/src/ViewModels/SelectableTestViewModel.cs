/*
 * Base for a selectable test row in the review list. It holds selection state, a tooltip, the
 * pending test model, a review comment and the current validation. Each setter raises a
 * property-change notification. Subclasses decide what counts as dirty. The internal helpers work
 * only on TestValidation. One shows every user warning in a message box. One asks for an override
 * comment on each exception that lacks one. AreAllExceptionOverridesProcessed then reports whether
 * any exception is still uncommented, so it belongs after the prompting step.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public abstract class SelectableTestViewModel : NotifyPropertyChanged, ISelectableTestViewModel
    {
        #region Fields
        private bool isSelected;
        private bool isSelectable;
        private string selectToolTip;
        private IPendingTestModel pendingTestModel;
        private string _reviewComment;
        private TestValidationModel _testValidation;
        #endregion

        #region Properties

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public bool IsSelectable
        {
            get => isSelectable;
            set
            {
                isSelectable = value;
                RaisePropertyChanged(() => IsSelectable);
            }
        }

        public string SelectToolTip
        {
            get => selectToolTip;
            set
            {
                selectToolTip = value;
                RaisePropertyChanged(() => SelectToolTip);
            }
        }

        public IPendingTestModel PendingTestModel
        {
            get => pendingTestModel;
            set
            {
                pendingTestModel = value;
                RaisePropertyChanged(() => PendingTestModel);
            }
        }

        public string ReviewComment
        {
            get => _reviewComment;
            set
            {
                _reviewComment = value;
                RaisePropertyChanged(() => ReviewComment);
            }
        }

        public TestValidationModel TestValidation
        {
            get => _testValidation;
            set
            {
                _testValidation = value;
                RaisePropertyChanged(() => TestValidation);
            }
        }
        #endregion

        public SelectableTestViewModel(IPendingTestModel pendingTestModel)
        {
            // Rows start selectable, and IsSelected keeps its default of false.
            this.IsSelectable = true;

            this.PendingTestModel = pendingTestModel;
        }

        public abstract bool IsDirty();

        /// <summary>
        /// Shows warnings one at a time in list order. It does nothing when the validation or its
        /// warning list is null.
        /// </summary>
        internal void PromptUserWithWarnings(VbecsBaseForm vbecsBaseForm)
        {
            if (TestValidation?.UserWarningPromptList == null) return;

            foreach (var warning in TestValidation.UserWarningPromptList)
            {
                GuiMessenger.ShowMessageBox(warning);
            }
        }


        /// <summary>
        /// Exceptions that already have non-whitespace override text are skipped, so calling this
        /// again asks only about the ones still missing.
        /// </summary>
        internal void PromptForExceptionOverrides(VbecsBaseForm vbecsBaseForm)
        {
            if (TestValidation?.ExceptionForDisplayList == null) return;

            foreach (var overrideModel in TestValidation?.ExceptionForDisplayList)
            {
                if (!string.IsNullOrWhiteSpace(overrideModel.OverrideMessage)) continue;

                var form = new DlgOverrideComment(overrideModel.PromptCaption, overrideModel.PromptMessage, overrideModel.CannedCommentCategory);
                form.ShowDialog(vbecsBaseForm);

                // On any result other than OK the loop stops, and every later exception keeps its
                // empty override. Trimming turns a comment of spaces into an empty string, which
                // AreAllExceptionOverridesProcessed still counts as unprocessed.
                if (form.DialogResult == DialogResult.OK)
                {
                    // Make certain the comment isn't an empty space
                    overrideModel.OverrideMessage = form.Comment.Trim();
                }
                else
                    break;
            }
        }

        

        /// <summary>
        /// Returns true when there is no validation, no exception list, or every entry has
        /// non-whitespace override text. For example, three exceptions with one blank override give
        /// false.
        /// </summary>
        internal bool AreAllExceptionOverridesProcessed()
        {
            return TestValidation?.ExceptionForDisplayList == null || !TestValidation.ExceptionForDisplayList.Any(x => string.IsNullOrWhiteSpace(x.OverrideMessage));
        }

       
    }
}
