using renrelio.vbecs.Common;

namespace renrelio.vbecs.GUI.WPF
{
    /// <summary>
    /// Base of the view models a FrmWPFContainer hosts: the form's title and banner text, the form itself
    /// (set by the container when the view model becomes the view's DataContext) and the function it locks for.
    /// </summary>
    public class ViewModelBase : NotifyPropertyChanged
    {
        private string _logoHeaderText;
        private string _formText;
        private VbecsBaseForm _vbecsBaseForm;

        public string LogoHeaderText
        {
            get { return _logoHeaderText; }
            set { _logoHeaderText = value; RaisePropertyChanged(() => LogoHeaderText); }
        }

        public string FormText
        {
            get { return _formText; }
            set { _formText = value; RaisePropertyChanged(() => FormText); }
        }

        public VbecsBaseForm VbecsBaseForm
        {
            get { return _vbecsBaseForm; }
            set { _vbecsBaseForm = value; RaisePropertyChanged(() => VbecsBaseForm); }
        }

        public LockFunctions LockFunction { get; set; }
    }
}
