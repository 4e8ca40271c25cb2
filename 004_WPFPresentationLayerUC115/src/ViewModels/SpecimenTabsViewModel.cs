/*
 * Loads a patient specimen's new pending results for the logged-on division and locks the specimen
 * through the form. It splits the results into six tab view models by blood test panel name, and
 * crossmatches get their own tab. Each tab's saves come back as PendingTestReviewedEvent messages,
 * and after each one the form closes if all six tabs are empty. The registration with the shared
 * Messenger ends when the form closes, and IsDirty reports whether any tab holds edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI;
using renrelio.vbecs.GUI.WPF;
using WPF.PresentationLayer.Resources;
using WPF.PresentationLayer.UC115.Events;
using WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    /// <summary>
    /// The review of one patient specimen: the specimen is locked for the form, and its pending results are
    /// split into one tab per kind of test. The form closes once every result is reviewed; it is aborted
    /// (DialogResult Abort) when the specimen is locked by another user or has nothing left to review.
    /// </summary>
    public class SpecimenTabsViewModel : ViewModelBase
    {
        private PendingTestViewModelBase _selectedTab;

        public SpecimenTabsViewModel(Patient patient, Guid patientSpecimenGuid, FrmWPFContainer form)
        {
            PatientSpecimenGuid = patientSpecimenGuid;
            VbecsBaseForm = form;
            IList<IPendingSpecimenTestModel> tests = PendingSpecimenTest.GetPendingSpecimenTests(patientSpecimenGuid, LogonUser.LogonUserDivisionCode, PendingTestStatus.New);
            // The first result's uid names the specimen in the message and titles; it is null when
            // there are no results.
            string specimenUid = tests.Select(x => x.SpecimenUid).FirstOrDefault();
            // When there is nothing to review, the lock is not attempted, because || stops at the
            // first true test.
            if (!tests.Any() || !form.SetLocks(patientSpecimenGuid))
            {
                // The locked message is shown only when results exist; an empty specimen aborts
                // without a message.
                if (tests.Any()) GuiMessenger.ShowMessageBox(ValidMsg.UC115.SpecimenLocked(specimenUid));
                form.DialogResult = DialogResult.Abort;
                // Returning here leaves every tab property null and registers no message handler,
                // which is why IsDirty skips null tabs.
                return;
            }
            LogoHeaderText = "Automated Testing - Review Specimen " + specimenUid;
            FormText = "VBECS - " + LogoHeaderText;
            PatientInfoBarViewModel = new PatientInfoBarViewModel(patient, form);
            PatientABORhViewModel = new PatientABORhViewModel(patient, specimenUid, form, Items(tests, "ABORh"));
            PatientABSViewModel = new PatientABSViewModel(patient, specimenUid, form, Items(tests, "ABS"));
            PatientDATViewModel = new PatientDATViewModel(patient, specimenUid, form, Items(tests, "DAT"));
            PatientAntigenTypingViewModel = new PatientAntigenTypingViewModel(patient, specimenUid, form, Items(tests, "AntigenTyping"));
            // The type-and-screen tab reuses the ABO/Rh tab's view model type with the TAS panel
            // names.
            PatientTASViewModel = new PatientABORhViewModel(patient, specimenUid, form, Items(tests, TypeAndScreenPanelNames));
            // Crossmatches are picked by model type, not by panel name, and get rows that can
            // change their unit.
            PatientXMatchViewModel = new PatientXMatchViewModel(patient, specimenUid, form, tests.OfType<PendingSpecimenXMatchModel>().Select(x => new SpecimenXMatchItemViewModel(x)).ToList());
            Messenger.Default.Register<PendingTestReviewedEvent>(this, OnPendingTestReviewedEvent);
            // Messenger.Default keeps every registration until Unregister is called, so without
            // this a closed form's view model would keep receiving review events.
            form.FormClosed += (sender, e) => Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// The panels of the type-and-screen (TAS) tab: ABO/Rh typings, reviewed as on the ABO/Rh tab.
        /// </summary>
        public static readonly string[] TypeAndScreenPanelNames = { "XMANY", "XMMF1ABO" };

        public static List<SpecimenItemViewModel> Items(IEnumerable<IPendingSpecimenTestModel> tests, params string[] bloodTestPanelNames)
        {
            // Keeps only the PendingSpecimenTestModel results whose panel name is one of those
            // given. For example, Items(tests, "DAT") yields one row for each DAT result.
            return tests.OfType<PendingSpecimenTestModel>().Where(x => bloodTestPanelNames.Contains(x.BloodTestPanelName)).Select(x => new SpecimenItemViewModel(x)).ToList();
        }

        public Guid PatientSpecimenGuid { get; private set; }
        public PatientInfoBarViewModel PatientInfoBarViewModel { get; private set; }
        public PatientABORhViewModel PatientABORhViewModel { get; private set; }
        public PatientABSViewModel PatientABSViewModel { get; private set; }
        public PatientDATViewModel PatientDATViewModel { get; private set; }
        public PatientAntigenTypingViewModel PatientAntigenTypingViewModel { get; private set; }
        public PatientXMatchViewModel PatientXMatchViewModel { get; private set; }
        public PatientABORhViewModel PatientTASViewModel { get; private set; }

        /// <summary>
        /// The tab shown; F1 opens its help topic.
        /// </summary>
        public PendingTestViewModelBase SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                _selectedTab = value;
                if (value != null) VbecsBaseForm.SetThisHelpFile(VbecsBaseForm, value.HelpFileTopic);
            }
        }

        /// <summary>
        /// True while any tab holds unsaved edits.
        /// </summary>
        public bool IsDirty()
        {
            return new SpecimenTabViewModel[] { PatientABORhViewModel, PatientABSViewModel, PatientDATViewModel, PatientAntigenTypingViewModel, PatientXMatchViewModel, PatientTASViewModel }
                .Any(tab => tab != null && tab.IsDirty());
        }

        private void OnPendingTestReviewedEvent(PendingTestReviewedEvent payload)
        {
            // Events from any form's tabs arrive here because the Messenger is shared; each event
            // just checks this form's six lists again.
            if (!PatientABORhViewModel.PendingSpecimenList.Any() && !PatientABSViewModel.PendingSpecimenList.Any() && !PatientDATViewModel.PendingSpecimenList.Any()
                && !PatientAntigenTypingViewModel.PendingSpecimenList.Any() && !PatientXMatchViewModel.PendingSpecimenList.Any() && !PatientTASViewModel.PendingSpecimenList.Any())
            {
                VbecsBaseForm.Close();
            }
        }
    }
}
