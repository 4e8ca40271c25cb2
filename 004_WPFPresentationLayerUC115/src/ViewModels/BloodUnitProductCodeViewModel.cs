/*
 * Backs the product-code dialog. It loads the division's units that carry the given unit id,
 * narrowed by the specimen when one is given, and preselects the entry equal to the current unit.
 * The OK and Cancel commands close the hosting form through its DialogResult, and the caller reads
 * SelectedBloodUnit after the form closes with OK.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI.WPF;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    /// <summary>
    /// The dialog choosing which unit (product code) a result's unit id means, among the division's units
    /// carrying that id (for a crossmatch, those assigned to the specimen's orders). OK closes it with the chosen unit.
    /// </summary>
    public class BloodUnitProductCodeViewModel : ViewModelBase
    {
        private BloodUnitModel _selectedBloodUnit;

        /// <summary>
        /// Without a specimen, the lookup is given a null specimen uid.
        /// </summary>
        public BloodUnitProductCodeViewModel(string bloodUnitId, BloodUnitModel currentBloodUnit, FrmWPFContainer form)
            : this(bloodUnitId, null, currentBloodUnit, form)
        {
        }

        public BloodUnitProductCodeViewModel(string bloodUnitId, string specimenUid, BloodUnitModel currentBloodUnit, FrmWPFContainer form)
        {
            VbecsBaseForm = form;
            BloodUnitId = bloodUnitId;
            SpecimenUid = specimenUid;
            FormText = "VBECS - Select Product Code";
            BloodUnitList = BloodUnitModel.GetBloodUnitsByUnitId(bloodUnitId, LogonUser.LogonUserDivisionCode, specimenUid).ToObservableCollection();
            // Picks the list's own instance equal to currentBloodUnit, so the selection is one of
            // the listed entries; it stays null when no entry matches.
            SelectedBloodUnit = BloodUnitList.FirstOrDefault(x => x.Equals(currentBloodUnit));
            // Setting DialogResult on a form shown modally closes it with that result.
            OKCommand = new DelegateCommand(() => form.DialogResult = DialogResult.OK);
            CancelCommand = new DelegateCommand(() => form.DialogResult = DialogResult.Cancel);
        }

        public string BloodUnitId { get; private set; }
        public string SpecimenUid { get; private set; }
        public ObservableCollection<BloodUnitModel> BloodUnitList { get; private set; }
        public DelegateCommand OKCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        public BloodUnitModel SelectedBloodUnit
        {
            get { return _selectedBloodUnit; }
            set { _selectedBloodUnit = value; RaisePropertyChanged(() => SelectedBloodUnit); }
        }
    }
}
