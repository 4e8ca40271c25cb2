using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using WPF.PresentationLayer.UC115.ViewModels;

namespace renrelio.vbecs.GUI.WPF
{
    /// <summary>
    /// A form hosting a WPF view. The view model that becomes the view's DataContext gets this form, and gives
    /// it its title, banner text and help topic.
    /// </summary>
    public class FrmWPFContainer : VbecsBaseForm
    {
        private readonly ElementHost _elementHost = new ElementHost { Dock = DockStyle.Fill };

        public FrmWPFContainer()
        {
            ClientSize = new Size(1000, 680);
            Controls.Add(_elementHost);
            _elementHost.BringToFront();
        }

        public System.Windows.Controls.UserControl WPFUserControl
        {
            get { return (System.Windows.Controls.UserControl)_elementHost.Child; }
            set
            {
                _elementHost.Child = value;
                value.DataContextChanged += (sender, e) => ApplyViewModel();
                ApplyViewModel();
            }
        }

        private void ApplyViewModel()
        {
            ViewModelBase viewModel = WPFUserControl.DataContext as ViewModelBase;
            if (viewModel == null) return;
            if (viewModel.VbecsBaseForm == null) viewModel.VbecsBaseForm = this;
            Text = viewModel.FormText ?? viewModel.LogoHeaderText;
            vbecsLogo1.Title = viewModel.LogoHeaderText;
            PendingTestViewModelBase tab = viewModel as PendingTestViewModelBase;
            if (tab != null && tab.HelpFileTopic != null) SetThisHelpFile(this, tab.HelpFileTopic);
        }

        /// <summary>
        /// The hosted view model's unsaved edits, where it tells them (IsDirty()), are the form's before it closes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            object viewModel = WPFUserControl?.DataContext;
            if (viewModel is BloodUnitTabViewModel units) IsDirty = units.IsDirty();
            if (viewModel is SpecimenTabsViewModel specimens) IsDirty = specimens.IsDirty();
            base.OnFormClosing(e);
        }
    }
}
