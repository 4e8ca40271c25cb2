/*
 * Loads a fresh copy of the supplier, and of the product as that supplier holds it. It shows their
 * identifying details and the product's active flag, and on OK writes the check box back and saves
 * the activation for that supplier. When either load yields null the constructor stops early, so
 * the labels stay empty and only DialogResult Abort tells the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using renrelio.vbecs.BOL;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Shows a blood product as one supplier has it and lets the user make it active for that supplier;
    /// OK saves. A product or supplier that cannot be loaded leaves DialogResult at Abort.
    /// </summary>
    public class FrmBloodProductEdit : VbecsBaseForm
    {
        private readonly BloodProduct _bloodProduct;
        private readonly LocalSupplier _localSupplier;
        private Label lblSupplier;
        private Label lblProduct;
        private CheckBox chkActive;
        private Button btnOK;
        private Button btnCancel;

        public FrmBloodProductEdit(Guid bloodProductGuid, LocalSupplier localSupplier, bool isCodabar)
        {
            InitializeComponent();
            // Only the guid of the passed supplier is used: the supplier is read again, and a null
            // one skips both loads.
            _localSupplier = localSupplier == null ? null : LocalSupplier.GetLocalSupplier(localSupplier.LocalSupplierGuid);
            _bloodProduct = _localSupplier == null ? null : BloodProduct.GetBloodProduct(bloodProductGuid, _localSupplier.LocalSupplierGuid);
            if (_bloodProduct == null)
            {
                DialogResult = DialogResult.Abort;
                return;
            }
            lblSupplier.Text = string.Format("Supplier: {0} (FDA registration {1})", _localSupplier.Name, _localSupplier.FdaRegistrationNumber);
            // isCodabar only picks the label wording for the product code.
            lblProduct.Text = string.Format("{0} product code: {1}\nShort name: {2}\nProduct type: {3}", isCodabar ? "Codabar" : "ISBT 128",
                _bloodProduct.ProductCode, _bloodProduct.ProductShortName, _bloodProduct.ProductType.ProductTypeText);
            chkActive.Checked = _bloodProduct.ActiveIndicator;
        }

        private void InitializeComponent()
        {
            lblSupplier = new Label { Location = new Point(12, 52), Size = new Size(420, 20) };
            lblProduct = new Label { Location = new Point(12, 76), Size = new Size(420, 52) };
            chkActive = new CheckBox { Location = new Point(12, 132), Size = new Size(300, 24), Text = "Active for this supplier" };
            btnOK = new Button { Location = new Point(276, 168), Text = "&OK" };
            btnCancel = new Button { Location = new Point(357, 168), Text = "&Cancel", DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            vbecsLogo1.Title = "Edit Blood Product";
            Text = "VBECS - Edit Blood Product";
            ClientSize = new Size(444, 204);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblSupplier, lblProduct, chkActive, btnOK, btnCancel });
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _bloodProduct.ActiveIndicator = chkActive.Checked;
            // The save goes to the supplier loaded in the constructor, and DialogResult OK is set
            // only after it returns.
            _bloodProduct.SaveActivation(_localSupplier.LocalSupplierGuid);
            DialogResult = DialogResult.OK;
        }
    }
}
