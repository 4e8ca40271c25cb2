/*
 * Drives the screen that lists patients whose specimens have new pending tests in the logged-on
 * division, filters them by patient text and specimen UID, and opens one specimen-tabs window per
 * patient specimen. Refresh loads the list, reruns the current search and restores the selection;
 * it runs at construction and again on each relevant PendingTestReviewedEvent, and closes the form
 * once no patients remain. A change of selected patient rebuilds the info bar and re-raises the
 * tooltips, whose locations are cached per patient. Open windows are keyed by patient specimen
 * Guid, so OK brings an existing window forward instead of opening a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL.HL7AL;
using renrelio.vbecs.GUI;
using renrelio.vbecs.GUI.WPF;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public class PatientSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Maps a patient specimen Guid to its open specimen-tabs window; OnOKCommand adds entries
        /// and frm_FormClosed removes them.
        /// </summary>
        Dictionary<Guid, FrmWPFContainer> _openSpecimenFormDictionary;
        PatientSelectionItemViewModel _selectedPatient;
        PatientInfoBarViewModel _patientInfoBarViewModel;
        /// <summary>
        /// Filtered list bound to the grid; PatientFullList holds the unfiltered one.
        /// </summary>
        ObservableCollection<PatientSelectionItemViewModel> _patientList;
        string _specimenUidSearch;
        string _patientSearch;
        /// <summary>
        /// Current location per patient Guid, filled on first lookup; entries are kept across
        /// Refresh for the life of the view model.
        /// </summary>
        IDictionary<Guid, PatientLocation> _patientLocationDictionary;

        public DelegateCommand OKCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand SearchCommand { get; private set; }
        public DelegateCommand ClearCommand { get; private set; }


        /// <summary>
        /// Any assignment, null included, rebuilds or clears the info bar and raises the dependent
        /// properties, so the tooltips and location text are read again for the new patient.
        /// </summary>
        public PatientSelectionItemViewModel SelectedPatient
        {
            get { return _selectedPatient; }
            set
            {
                _selectedPatient = value;
                if (_selectedPatient == null)
                {
                    PatientInfoBarViewModel = null;
                }
                else
                {
                    PatientInfoBarViewModel = new PatientInfoBarViewModel(_selectedPatient.PatientWithSpecimen.Patient, VbecsBaseForm);
                }
                RaisePropertyChanged(() => SelectedPatient);
                RaisePropertyChanged(() => IsPatientSelected);
                RaisePropertyChanged(() => PatientLocationToolTip);
                RaisePropertyChanged(() => AboRhToolTip);
                RaisePropertyChanged(() => SelectedPatientLocationName);
            }
        }

        /// <summary>
        /// Empty when nothing is selected; otherwise the name from the cached location lookup.
        /// </summary>
        public string SelectedPatientLocationName
        {
            get
            {
                // WPF lazy loads the tooltip property it seems so it can be called when there is no SelectedProperty
                if (SelectedPatient == null)
                {
                    return "";
                }
                else
                {
                    return PatientLocation.GetName(GetPatientLocation(SelectedPatient.PatientGuid));
                }
            }
        }

        public PatientInfoBarViewModel PatientInfoBarViewModel
        {
            get { return _patientInfoBarViewModel; }
            set
            {
                _patientInfoBarViewModel = value;
                RaisePropertyChanged(() => PatientInfoBarViewModel);
            }
        }

        public bool IsPatientSelected
        {
            get { return SelectedPatient != null; }
        }

        /// <summary>
        /// Set only in Refresh when the query returns a list; Search and Clear both filter from it.
        /// </summary>
        public ObservableCollection<PatientSelectionItemViewModel> PatientFullList { get; private set; }

        public ObservableCollection<PatientSelectionItemViewModel> PatientList
        {
            get { return _patientList; }
            set
            {
                _patientList = value;
                RaisePropertyChanged(() => PatientList);
            }
        }

        /// <summary>
        /// The setter also raises IsSearchEnabled so the Search button follows typing.
        /// </summary>
        public string SpecimenUidSearch
        {
            get { return _specimenUidSearch; }
            set
            {
                _specimenUidSearch = value;
                RaisePropertyChanged(() => SpecimenUidSearch);
                RaisePropertyChanged(() => IsSearchEnabled);
            }
        }

        public string PatientSearch
        {
            get { return _patientSearch; }
            set
            {
                _patientSearch = value;
                RaisePropertyChanged(() => PatientSearch);
                RaisePropertyChanged(() => IsSearchEnabled);
            }
        }

        /// <summary>
        /// Search is enabled when either box has non-whitespace text.
        /// </summary>
        public bool IsSearchEnabled
        {
            get
            {
                return !String.IsNullOrWhiteSpace(SpecimenUidSearch) || !String.IsNullOrWhiteSpace(PatientSearch);
            }
        }

        public string NameToolTip { get { return StrRes.Tooltips.Patient.NameToolTip().ResString; } }
        public string SsnToolTip { get { return StrRes.Tooltips.Patient.SsnToolTip().ResString; } }
        public string DobToolTip { get { return StrRes.Tooltips.Patient.DateOfBirthToolTip().ResString; } }
        public string SexToolTip { get { return StrRes.Tooltips.Patient.SexToolTip().ResString; } }

        /// <summary>
        /// Base tooltip text, followed on a new line by the selected patient's historic ABO/Rh text
        /// when a patient is selected.
        /// </summary>
        public string AboRhToolTip
        {
            get
            {
                string returnValue = StrRes.Tooltips.Patient.AboRhToolTip().ResString;

                if (SelectedPatient != null)
                {
                    returnValue = returnValue + "\n" + SelectedPatient.PatientWithSpecimen.Patient.GetPatientHistoricABORhForTooltip();
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Generic location tooltip when nothing is selected; otherwise the tooltip built from the
        /// cached location.
        /// </summary>
        public string PatientLocationToolTip
        {
            get
            {
                if (SelectedPatient == null)
                {
                    return StrRes.Tooltips.Patient.LocationToolTip().ResString;
                }
                else
                {
                    return PatientLocation.GetToolTip(GetPatientLocation(SelectedPatient.PatientGuid));
                }
            }
        }

        /// <summary>
        /// The commands must exist before Refresh runs, because Refresh executes SearchCommand.
        /// </summary>
        public PatientSelectionViewModel()
        {
            LogoHeaderText = "Automated Testing - Pending Patient Orders";
            FormText = "VBECS - " + LogoHeaderText;
            // Lets the form's FormClosed and help file be hooked once VbecsBaseForm is assigned.
            PropertyChanged += PatientSelectionViewModel_PropertyChanged;
            _openSpecimenFormDictionary = new Dictionary<Guid, FrmWPFContainer>();
            _patientLocationDictionary = new Dictionary<Guid, PatientLocation>();
            OKCommand = new DelegateCommand(OnOKCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
            SearchCommand = new DelegateCommand(OnSearchCommand);
            ClearCommand = new DelegateCommand(OnClearCommand);
            Refresh();
            // Registered after the first load; later reviewed-test events reload the list.
            WPF.PresentationLayer.Resources.Messenger.Default.Register<WPF.PresentationLayer.UC115.Events.PendingTestReviewedEvent>(this, OnPendingTestReviewedEvent);
            LockFunction = LockFunctions.AutomatedTestTesting;
        }

        /// <summary>
        /// Undoes the messenger registration and both event hooks, so no further events reach this
        /// view model after the form closes.
        /// </summary>
        void VbecsBaseForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (VbecsBaseForm != null)
            {
                WPF.PresentationLayer.Resources.Messenger.Default.Unregister(this);
                PropertyChanged -= PatientSelectionViewModel_PropertyChanged;
                VbecsBaseForm.FormClosed -= VbecsBaseForm_FormClosed;
            }
        }

        /// <summary>
        /// Checks the cache first; on a miss it fetches the current location and stores it, so
        /// repeated tooltip reads for one patient cost a single fetch.
        /// </summary>
        private PatientLocation GetPatientLocation(Guid patientGuid)
        {
            PatientLocation patientLocation;
            if (!_patientLocationDictionary.TryGetValue(patientGuid, out patientLocation))
            {
                patientLocation = PatientLocation.GetCurrentPatientLocation(patientGuid);
                _patientLocationDictionary.Add(patientGuid, patientLocation);
            }

            return patientLocation;
        }

        /// <summary>
        /// Reloads the patients with New pending tests in the user's division, sorted by specimen
        /// UID, then reapplies the filter and the earlier selection.
        /// </summary>
        private void Refresh()
        {
            // Captured before the list is replaced, because the reloaded rows are new view model
            // instances.
            var selectedSpecimenUid = SelectedPatient == null ? "" : SelectedPatient.PatientWithSpecimen.SpecimenUid;

            var specimenList = PendingSpecimenTest.GetPatientsWithPendingSpecimenTests(LogonUser.LogonUserDivisionCode,
                PendingTestStatus.New)
                .ToObservableCollection();

            if (specimenList != null)
            {
                // Both properties refer to the same collection until a search replaces
                // PatientList.
                PatientList = specimenList.OrderBy(x => x.SpecimenUid)
                    .Select(s => new PatientSelectionItemViewModel(s)).ToObservableCollection();
                PatientFullList = PatientList;
            }

            // Reapplies any filter text still in the boxes; with both boxes empty it copies the
            // full list.
            SearchCommand.Execute();

            if (!String.IsNullOrWhiteSpace(selectedSpecimenUid))
            {
                // Matched by SpecimenUid, and null if that specimen is no longer listed; the
                // dispatcher selection queued by the search runs later and may set it again by
                // PatientSpecimenGuid.
                SelectedPatient = PatientList.FirstOrDefault(x => x.PatientWithSpecimen.SpecimenUid == selectedSpecimenUid);
            }

            // Closes the form once nothing is left pending, for example after the last patient's
            // tests are reviewed.
            if (!PatientFullList.Any() && VbecsBaseForm != null)
            {
                ((System.Windows.Forms.Form)VbecsBaseForm).Close();
            }
        }


        private void OnPendingTestReviewedEvent(WPF.PresentationLayer.UC115.Events.PendingTestReviewedEvent payload)
        {
            // A null payload or a null test list is ignored.
            if (payload != null && payload.PendingTestList != null)
            {
                // Only refresh with specimen_test details, 
                if (payload.PendingTestList.Any(s => s is IPendingSpecimenTestModel))
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Empties both boxes, which also disables Search, and shows the full list again; the
        /// selection is left as it is.
        /// </summary>
        private void OnClearCommand()
        {
            SpecimenUidSearch = string.Empty;
            PatientSearch = string.Empty;

            PatientList = PatientFullList;
        }

        private void OnSearchCommand()
        {
            // Remembered so the same patient specimen can be reselected in the filtered result.
            var currentSpecimenGuid = SelectedPatient == null ? (Guid?)null : SelectedPatient.PatientWithSpecimen.PatientSpecimenGuid;


            string patientName;
            string patientId;
            ParseSearchString(PatientSearch, out patientName, out patientId);

            // Text that matches none of the accepted patterns gives an empty list rather than the
            // full one.
            if (!String.IsNullOrWhiteSpace(PatientSearch)
                && String.IsNullOrWhiteSpace(patientName) && String.IsNullOrWhiteSpace(patientId))
            {
                PatientList = new ObservableCollection<PatientSelectionItemViewModel>();
            }
            else
            {
                // Every criterion given must hold, each ignoring case: the last name starts with
                // the name text, the dash-free display ID contains the ID text, and the specimen
                // UID starts with the UID text. Example: name "S" and ID "1234" keep a patient
                // whose last name begins with S and whose ID contains 1234.
                PatientList = PatientFullList.Where(x =>
                                (String.IsNullOrWhiteSpace(patientName) || x.PatientWithSpecimen.Patient.LastName.IndexOf(patientName, StringComparison.InvariantCultureIgnoreCase) == 0)
                                && (String.IsNullOrWhiteSpace(patientId) || x.PatientWithSpecimen.Patient.DisplayPatientID.Replace("-", "").IndexOf(patientId, StringComparison.InvariantCultureIgnoreCase) >= 0)
                                && (String.IsNullOrWhiteSpace(SpecimenUidSearch) ||
                                    x.PatientWithSpecimen.SpecimenUid.IndexOf(SpecimenUidSearch, StringComparison.InvariantCultureIgnoreCase) == 0))
                                .ToObservableCollection();
            }

            SelectPatientSpecimen(currentSpecimenGuid);
        }

        /// <summary>
        /// Queues a selection on the dispatcher for each row with the given Guid; if the row was
        /// filtered out, nothing is queued and SelectedPatient is left unchanged.
        /// </summary>
        void SelectPatientSpecimen(Guid? patientSpecimenGuid)
        {
            if (patientSpecimenGuid != null)
            {
                foreach (PatientSelectionItemViewModel patient in PatientList)
                {
                    if (patient.PatientWithSpecimen.PatientSpecimenGuid == patientSpecimenGuid)
                    {
                        // Delay Selected patient until after ui grid has been updated
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            SelectedPatient = patient;
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Splits the search text into a name part, an ID part or both, trying the
        /// initial-and-last-four pattern, then the ID pattern, then the name pattern; text that
        /// matches none leaves both empty.
        /// </summary>
        static void ParseSearchString(string searchString, out string patientName, out string patientId)
        {
            patientName = String.Empty;
            patientId = String.Empty;

            if (!String.IsNullOrWhiteSpace(searchString))
            {
                var patientInitialAndLastFour = RegularExpressions.PatientInitialAndLastFour();
                var patientIdPattern = RegularExpressions.PatientId();
                var patientNamePattern = RegularExpressions.PatientName();

                // Upper-cased before matching, so the patterns and the substrings below see
                // capitals only.
                searchString = searchString.ToUpper();

                if (patientInitialAndLastFour.IsMatch(searchString))
                {
                    // User entered in <first initial><last 4 of ssn>
                    patientName = searchString.Substring(0, 1);
                    // Example: "s1234" becomes "S1234", giving name "S" and ID "1234".
                    patientId = searchString.Substring(1, 4);
                }
                else if (patientIdPattern.IsMatch(searchString))
                {
                    // Dashes are dropped because the filter compares against the display ID with
                    // its dashes removed.
                    patientId = searchString.Replace("-", "");
                }
                else if (patientNamePattern.IsMatch(searchString))
                {
                    patientName = searchString;
                }
                else
                {
                    //bad pattern do not search
                }
            }
        }

        /// <summary>
        /// With no selection nothing happens; otherwise an open window for the selected patient
        /// specimen is brought forward, or a new specimen-tabs window is built, tracked and shown
        /// non-modally under the same MDI parent.
        /// </summary>
        private void OnOKCommand()
        {
            if (SelectedPatient != null)
            {
                var patientSpecimenGuid = SelectedPatient.PatientWithSpecimen.PatientSpecimenGuid;

                FrmWPFContainer frmContainer;
                if (_openSpecimenFormDictionary.TryGetValue(patientSpecimenGuid, out frmContainer))
                {
                    frmContainer.BringToFront();
                }
                else
                {
                    var form = ViewConstructor.CreateFormAndView<Views.SpecimenTabsView, FrmWPFContainer>();


                    form.MaximizeBox = true;
                    form.MinimizeBox = true;

                    form.WPFUserControl.DataContext = new SpecimenTabsViewModel(SelectedPatient.PatientWithSpecimen.Patient, patientSpecimenGuid, form);

                    if (form.DialogResult == System.Windows.Forms.DialogResult.Abort)
                    {
                        // form was closed before form personalize, ViewModel creates this
                        return;
                    }

                    form.MdiParent = VbecsBaseForm.MdiParent;
                    // The close handler removes the entry, so a later OK opens a fresh window.
                    form.FormClosed += frm_FormClosed;
                    // Added only after the Abort check, so an aborted window is never tracked.
                    _openSpecimenFormDictionary.Add(patientSpecimenGuid, form);

                    form.Show();
                }
            }
        }

        /// <summary>
        /// Finds the key through the closed window's SpecimenTabsViewModel, and removes it only
        /// when that Guid is still tracked.
        /// </summary>
        void frm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            var frm = sender as FrmWPFContainer;
            if (frm != null && frm.WPFUserControl != null)
            {
                var specimenTabsViewModel = frm.WPFUserControl.DataContext as SpecimenTabsViewModel;
                if (specimenTabsViewModel != null && _openSpecimenFormDictionary.Keys.Any(x => x == specimenTabsViewModel.PatientSpecimenGuid))
                {
                    _openSpecimenFormDictionary.Remove(specimenTabsViewModel.PatientSpecimenGuid);
                }
            }
        }


        /// <summary>
        /// Closing the hosting form also runs VbecsBaseForm_FormClosed, which unhooks the events.
        /// </summary>
        private void OnCancelCommand()
        {
            ((System.Windows.Forms.Form)VbecsBaseForm).Close();
        }

        /// <summary>
        /// Runs for every property change but acts only when VbecsBaseForm changes to a non-null
        /// form.
        /// </summary>
        void PatientSelectionViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "VbecsBaseForm" && VbecsBaseForm != null)
            {
                VbecsBaseForm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(VbecsBaseForm_FormClosed);
                VbecsBaseForm.SetThisHelpFile(VbecsBaseForm, StrRes.HelpFiles.UC115.AutomatedTestingPatientSelectPendingOrders());
            }
        }
    }
}
