/*
 * Tab view model for the ABS pending tests. It passes its items and help topic to the shared
 * specimen tab base, then decides once, at construction, which of the SC1 to SC5 columns to show:
 * a column is visible when at least one pending item has a value for it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI;
using WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public class PatientABSViewModel : SpecimenTabViewModel
    {
        public Visibility SC1Visibility { get; private set; }
        public Visibility SC2Visibility { get; private set; }
        public Visibility SC3Visibility { get; private set; }
        public Visibility SC4Visibility { get; private set; }
        public Visibility SC5Visibility { get; private set; }

        public PatientABSViewModel(Patient patient, string specimentUid, VbecsBaseForm vbecsBaseForm, IEnumerable<SpecimenItemViewModel> pendingSpecimenTestList)
            : base(patient, specimentUid, vbecsBaseForm, pendingSpecimenTestList, StrRes.HelpFiles.UC115.AutomatedTestingPatientAbsTab())
        {

            // Keeps only items whose pending model is a PendingSpecimenAbsModel and skips other
            // kinds; the query is deferred, so each Any below runs it again.
            var pendingSpecimenAbsModels = from x in pendingSpecimenTestList
                                           let y = x.PendingSpecimenTestModel as PendingSpecimenAbsModel
                                           where y != null
                                           select y;


            // Example: if only one item has SC1 and SC2 set, columns 1 and 2 show and 3 to 5
            // collapse; an empty list collapses all five.
            SC1Visibility = pendingSpecimenAbsModels.Any(x => x.SC1 != null) ? Visibility.Visible : Visibility.Collapsed;
            SC2Visibility = pendingSpecimenAbsModels.Any(x => x.SC2 != null) ? Visibility.Visible : Visibility.Collapsed;
            SC3Visibility = pendingSpecimenAbsModels.Any(x => x.SC3 != null) ? Visibility.Visible : Visibility.Collapsed;
            SC4Visibility = pendingSpecimenAbsModels.Any(x => x.SC4 != null) ? Visibility.Visible : Visibility.Collapsed;
            SC5Visibility = pendingSpecimenAbsModels.Any(x => x.SC5 != null) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
