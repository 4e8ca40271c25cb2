using System.Linq;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI.WPF;
using WPF.PresentationLayer.UC115.ViewModels;
using WPF.PresentationLayer.UC115.Views;

namespace WPF.PresentationLayer.UC115
{
    /// <summary>
    /// Opens the automated-testing review screens in the WinForms program. The view models reach the WPF
    /// dispatcher through Application.Current, so the WPF Application is created once first.
    /// </summary>
    public static class AutomatedTestingScreens
    {
        private static void CreateWpfApplication()
        {
            if (System.Windows.Application.Current == null)
                new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
        }

        /// <summary>
        /// The patients with pending specimen results in the logged-on division.
        /// </summary>
        public static Form OpenPatientSelection()
        {
            CreateWpfApplication();
            return ViewConstructor.CreateFormAndView<PatientSelectionView, FrmWPFContainer>();
        }

        /// <summary>
        /// The logged-on division's pending blood unit results.
        /// </summary>
        public static Form OpenBloodUnitReview()
        {
            CreateWpfApplication();
            FrmWPFContainer form = ViewConstructor.CreateFormAndView<BloodUnitAboRhView, FrmWPFContainer>();
            var items = PendingBloodUnitTest.GetPendingBloodUnitTests(LogonUser.LogonUserDivisionCode, PendingTestStatus.New).Select(x => new BloodUnitItemViewModel(x));
            form.WPFUserControl.DataContext = new BloodUnitTabViewModel(form, items, HelpFiles.UC115.AutomatedTestingBloodUnitAboRhTab())
            {
                LogoHeaderText = "Automated Testing - Pending Blood Unit Results",
                FormText = "VBECS - Automated Testing - Pending Blood Unit Results",
                LockFunction = LockFunctions.AutomatedTestTesting
            };
            return form;
        }
    }
}
