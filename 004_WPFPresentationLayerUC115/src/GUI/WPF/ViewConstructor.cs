using System.Windows.Controls;

namespace renrelio.vbecs.GUI.WPF
{
    public static class ViewConstructor
    {
        /// <summary>
        /// A new form hosting a new view, not yet shown.
        /// </summary>
        public static TForm CreateFormAndView<TView, TForm>() where TView : UserControl, new() where TForm : FrmWPFContainer, new()
        {
            return new TForm { WPFUserControl = new TView() };
        }
    }
}
