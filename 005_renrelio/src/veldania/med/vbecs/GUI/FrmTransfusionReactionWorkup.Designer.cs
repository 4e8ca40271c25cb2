namespace renrelio.vbecs.GUI
{
    partial class FrmTransfusionReactionWorkup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabWorkup = new System.Windows.Forms.TabControl();
            this.pageSpecimen = new System.Windows.Forms.TabPage();
            this.pageImplicatedUnits = new System.Windows.Forms.TabPage();
            this.pageSymptoms = new System.Windows.Forms.TabPage();
            this.pageSerolgicTests = new System.Windows.Forms.TabPage();
            this.cbPreSpecimenNotAvailable = new System.Windows.Forms.CheckBox();
            this.cbPostSpecimenNotAvailable = new System.Windows.Forms.CheckBox();
            this.lblCompleteMessage1 = new System.Windows.Forms.Label();
            this.btnSpecimenOK = new renrelio.vbecs.GUI.controls.VbecsButton();
            this.rdoImplicatedUnitsIdentified = new System.Windows.Forms.RadioButton();
            this.rdoNoImplicatedUnitsIdentified = new System.Windows.Forms.RadioButton();
            this.lblUnitID = new System.Windows.Forms.Label();
            this.txtUnitID = new System.Windows.Forms.TextBox();
            this.btnAddUnit = new renrelio.vbecs.GUI.controls.VbecsButton();
            this.lvImplicatedUnits = new System.Windows.Forms.ListView();
            this.colTransfused = new System.Windows.Forms.ColumnHeader();
            this.colEnded = new System.Windows.Forms.ColumnHeader();
            this.colAboRh = new System.Windows.Forms.ColumnHeader();
            this.colLocation = new System.Windows.Forms.ColumnHeader();
            this.colUnitID = new System.Windows.Forms.ColumnHeader();
            this.grpUnitDetails = new System.Windows.Forms.GroupBox();
            this.pnlBagReturned = new System.Windows.Forms.Panel();
            this.rdoBloodBagReturned = new System.Windows.Forms.RadioButton();
            this.rdoBloodBagNotReturned = new System.Windows.Forms.RadioButton();
            this.grpBagReturned = new System.Windows.Forms.GroupBox();
            this.lblUnitHemolysis = new System.Windows.Forms.Label();
            this.cmbUnitHemolysis = new System.Windows.Forms.ComboBox();
            this.pnlClericalCheck = new System.Windows.Forms.Panel();
            this.rdoBagCheckOK = new System.Windows.Forms.RadioButton();
            this.rdoBagCheckFail = new System.Windows.Forms.RadioButton();
            this.lblBagComment = new System.Windows.Forms.Label();
            this.cmbBagComment = new System.Windows.Forms.ComboBox();
            this.lblBagDetails = new System.Windows.Forms.Label();
            this.txtBagComment = new System.Windows.Forms.TextBox();
            this.grpBagNotReturned = new System.Windows.Forms.GroupBox();
            this.lblBagNotReturnedComment = new System.Windows.Forms.Label();
            this.cmbBagNotReturnedComment = new System.Windows.Forms.ComboBox();
            this.lblBagNotReturnedDetails = new System.Windows.Forms.Label();
            this.txtBagNotReturnedComment = new System.Windows.Forms.TextBox();
            this.lblCompleteMessage2 = new System.Windows.Forms.Label();
            this.btnUnitsOK = new renrelio.vbecs.GUI.controls.VbecsButton();
            this.rdoSymptomsIdentified = new System.Windows.Forms.RadioButton();
            this.rdoNoSymptomsIdentified = new System.Windows.Forms.RadioButton();
            this.grpSymptoms = new System.Windows.Forms.GroupBox();
            this.clbSymptoms = new System.Windows.Forms.CheckedListBox();
            this.lblSymptomDetails = new System.Windows.Forms.Label();
            this.txtSymptomDetails = new System.Windows.Forms.TextBox();
            this.lblCompleteMessage3 = new System.Windows.Forms.Label();
            this.btnSymptomsOK = new renrelio.vbecs.GUI.controls.VbecsButton();
            this.lblDateTested = new System.Windows.Forms.Label();
            this.dtpDateTested = new System.Windows.Forms.DateTimePicker();
            this.lblTestedBy = new System.Windows.Forms.Label();
            this.cmbTestedBy = new System.Windows.Forms.ComboBox();
            this.lblRack = new System.Windows.Forms.Label();
            this.cmbRack = new System.Windows.Forms.ComboBox();
            this.cbAutomatedInstrument = new System.Windows.Forms.CheckBox();
            this.grpAutomatedInstrument = new System.Windows.Forms.GroupBox();
            this.lblInstrumentName = new System.Windows.Forms.Label();
            this.txtInstrumentName = new System.Windows.Forms.TextBox();
            this.lblPre = new System.Windows.Forms.Label();
            this.lblPost = new System.Windows.Forms.Label();
            this.cbABORh = new System.Windows.Forms.CheckBox();
            this.pnlABO = new System.Windows.Forms.Panel();
            this.cmbPreABOInterp = new System.Windows.Forms.ComboBox();
            this.cmbPostABOInterp = new System.Windows.Forms.ComboBox();
            this.pnlRh = new System.Windows.Forms.Panel();
            this.cmbPreRhInterp = new System.Windows.Forms.ComboBox();
            this.cmbPostRhInterp = new System.Windows.Forms.ComboBox();
            this.cbABS = new System.Windows.Forms.CheckBox();
            this.cmbPreABSInterp = new System.Windows.Forms.ComboBox();
            this.cmbPostABSInterp = new System.Windows.Forms.ComboBox();
            this.cbDAT = new System.Windows.Forms.CheckBox();
            this.cmbPreDATInterp = new System.Windows.Forms.ComboBox();
            this.cmbPostDATInterp = new System.Windows.Forms.ComboBox();
            this.cbXM = new System.Windows.Forms.CheckBox();
            this.pnlXM = new System.Windows.Forms.Panel();
            this.pnlPostXM = new System.Windows.Forms.Panel();
            this.pnlXMMiddle = new System.Windows.Forms.Panel();
            this.pnlPreXM = new System.Windows.Forms.Panel();
            this.pnlXMLabels = new System.Windows.Forms.Panel();
            this.lblTestComment = new System.Windows.Forms.Label();
            this.cmbTestComment = new System.Windows.Forms.ComboBox();
            this.lblTestDetails = new System.Windows.Forms.Label();
            this.txtTestDetails = new System.Windows.Forms.TextBox();
            this.lblCompleteMessage4 = new System.Windows.Forms.Label();
            this.btnTestsOK = new renrelio.vbecs.GUI.controls.VbecsButton();
            this.btnFinalizePrint = new renrelio.vbecs.GUI.controls.VbecsButton();
            this.btnInvalidateTRW = new renrelio.vbecs.GUI.controls.VbecsButton();
            this.btnClose = new System.Windows.Forms.Button();
            this.tabWorkup.SuspendLayout();
            this.pageSpecimen.SuspendLayout();
            this.pageImplicatedUnits.SuspendLayout();
            this.pageSymptoms.SuspendLayout();
            this.pageSerolgicTests.SuspendLayout();
            this.grpUnitDetails.SuspendLayout();
            this.pnlBagReturned.SuspendLayout();
            this.grpBagReturned.SuspendLayout();
            this.pnlClericalCheck.SuspendLayout();
            this.grpBagNotReturned.SuspendLayout();
            this.grpSymptoms.SuspendLayout();
            this.grpAutomatedInstrument.SuspendLayout();
            this.pnlABO.SuspendLayout();
            this.pnlRh.SuspendLayout();
            this.pnlXM.SuspendLayout();
            this.pnlXMMiddle.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabWorkup
            // 
            this.tabWorkup.Controls.Add(this.pageSpecimen);
            this.tabWorkup.Location = new System.Drawing.Point(8, 48);
            this.tabWorkup.Name = "tabWorkup";
            this.tabWorkup.Size = new System.Drawing.Size(804, 490);
            this.tabWorkup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // pageSpecimen
            // 
            this.pageSpecimen.Controls.Add(this.cbPreSpecimenNotAvailable);
            this.pageSpecimen.Controls.Add(this.cbPostSpecimenNotAvailable);
            this.pageSpecimen.Controls.Add(this.lblCompleteMessage1);
            this.pageSpecimen.Controls.Add(this.btnSpecimenOK);
            this.pageSpecimen.Name = "pageSpecimen";
            this.pageSpecimen.Text = "Specimen";
            this.pageSpecimen.Padding = new System.Windows.Forms.Padding(3);
            // 
            // pageImplicatedUnits
            // 
            this.pageImplicatedUnits.Controls.Add(this.rdoImplicatedUnitsIdentified);
            this.pageImplicatedUnits.Controls.Add(this.rdoNoImplicatedUnitsIdentified);
            this.pageImplicatedUnits.Controls.Add(this.lblUnitID);
            this.pageImplicatedUnits.Controls.Add(this.txtUnitID);
            this.pageImplicatedUnits.Controls.Add(this.btnAddUnit);
            this.pageImplicatedUnits.Controls.Add(this.lvImplicatedUnits);
            this.pageImplicatedUnits.Controls.Add(this.grpUnitDetails);
            this.pageImplicatedUnits.Controls.Add(this.lblCompleteMessage2);
            this.pageImplicatedUnits.Controls.Add(this.btnUnitsOK);
            this.pageImplicatedUnits.Name = "pageImplicatedUnits";
            this.pageImplicatedUnits.Text = "Implicated Units";
            this.pageImplicatedUnits.Padding = new System.Windows.Forms.Padding(3);
            // 
            // pageSymptoms
            // 
            this.pageSymptoms.Controls.Add(this.rdoSymptomsIdentified);
            this.pageSymptoms.Controls.Add(this.rdoNoSymptomsIdentified);
            this.pageSymptoms.Controls.Add(this.grpSymptoms);
            this.pageSymptoms.Controls.Add(this.lblCompleteMessage3);
            this.pageSymptoms.Controls.Add(this.btnSymptomsOK);
            this.pageSymptoms.Name = "pageSymptoms";
            this.pageSymptoms.Text = "Symptoms";
            this.pageSymptoms.Padding = new System.Windows.Forms.Padding(3);
            // 
            // pageSerolgicTests
            // 
            this.pageSerolgicTests.Controls.Add(this.lblDateTested);
            this.pageSerolgicTests.Controls.Add(this.dtpDateTested);
            this.pageSerolgicTests.Controls.Add(this.lblTestedBy);
            this.pageSerolgicTests.Controls.Add(this.cmbTestedBy);
            this.pageSerolgicTests.Controls.Add(this.lblRack);
            this.pageSerolgicTests.Controls.Add(this.cmbRack);
            this.pageSerolgicTests.Controls.Add(this.cbAutomatedInstrument);
            this.pageSerolgicTests.Controls.Add(this.grpAutomatedInstrument);
            this.pageSerolgicTests.Controls.Add(this.lblPre);
            this.pageSerolgicTests.Controls.Add(this.lblPost);
            this.pageSerolgicTests.Controls.Add(this.cbABORh);
            this.pageSerolgicTests.Controls.Add(this.pnlABO);
            this.pageSerolgicTests.Controls.Add(this.pnlRh);
            this.pageSerolgicTests.Controls.Add(this.cbABS);
            this.pageSerolgicTests.Controls.Add(this.cmbPreABSInterp);
            this.pageSerolgicTests.Controls.Add(this.cmbPostABSInterp);
            this.pageSerolgicTests.Controls.Add(this.cbDAT);
            this.pageSerolgicTests.Controls.Add(this.cmbPreDATInterp);
            this.pageSerolgicTests.Controls.Add(this.cmbPostDATInterp);
            this.pageSerolgicTests.Controls.Add(this.cbXM);
            this.pageSerolgicTests.Controls.Add(this.pnlXM);
            this.pageSerolgicTests.Controls.Add(this.lblTestComment);
            this.pageSerolgicTests.Controls.Add(this.cmbTestComment);
            this.pageSerolgicTests.Controls.Add(this.lblTestDetails);
            this.pageSerolgicTests.Controls.Add(this.txtTestDetails);
            this.pageSerolgicTests.Controls.Add(this.lblCompleteMessage4);
            this.pageSerolgicTests.Controls.Add(this.btnTestsOK);
            this.pageSerolgicTests.Name = "pageSerolgicTests";
            this.pageSerolgicTests.Text = "Serologic Tests";
            this.pageSerolgicTests.Padding = new System.Windows.Forms.Padding(3);
            // 
            // cbPreSpecimenNotAvailable
            // 
            this.cbPreSpecimenNotAvailable.Location = new System.Drawing.Point(8, 12);
            this.cbPreSpecimenNotAvailable.Name = "cbPreSpecimenNotAvailable";
            this.cbPreSpecimenNotAvailable.Text = "Pre-transfusion specimen not available";
            this.cbPreSpecimenNotAvailable.AutoSize = true;
            this.cbPreSpecimenNotAvailable.Enabled = false;
            this.cbPreSpecimenNotAvailable.CheckedChanged += new System.EventHandler(this.SpecimenChanged);
            // 
            // cbPostSpecimenNotAvailable
            // 
            this.cbPostSpecimenNotAvailable.Location = new System.Drawing.Point(8, 40);
            this.cbPostSpecimenNotAvailable.Name = "cbPostSpecimenNotAvailable";
            this.cbPostSpecimenNotAvailable.Text = "Post-transfusion specimen not available";
            this.cbPostSpecimenNotAvailable.AutoSize = true;
            this.cbPostSpecimenNotAvailable.Enabled = false;
            this.cbPostSpecimenNotAvailable.CheckedChanged += new System.EventHandler(this.SpecimenChanged);
            // 
            // lblCompleteMessage1
            // 
            this.lblCompleteMessage1.Location = new System.Drawing.Point(8, 432);
            this.lblCompleteMessage1.Name = "lblCompleteMessage1";
            this.lblCompleteMessage1.Text = "This step is saved.";
            this.lblCompleteMessage1.AutoSize = true;
            this.lblCompleteMessage1.Visible = false;
            this.lblCompleteMessage1.ForeColor = System.Drawing.Color.DarkGreen;
            // 
            // btnSpecimenOK
            // 
            this.btnSpecimenOK.Location = new System.Drawing.Point(700, 426);
            this.btnSpecimenOK.Name = "btnSpecimenOK";
            this.btnSpecimenOK.Size = new System.Drawing.Size(90, 25);
            this.btnSpecimenOK.Text = "&OK";
            this.btnSpecimenOK.Click += new System.EventHandler(this.SaveSpecimen);
            // 
            // rdoImplicatedUnitsIdentified
            // 
            this.rdoImplicatedUnitsIdentified.Location = new System.Drawing.Point(8, 10);
            this.rdoImplicatedUnitsIdentified.Name = "rdoImplicatedUnitsIdentified";
            this.rdoImplicatedUnitsIdentified.Text = "Implicated units identified";
            this.rdoImplicatedUnitsIdentified.AutoSize = true;
            this.rdoImplicatedUnitsIdentified.CheckedChanged += new System.EventHandler(this.ImplicatedUnitsIdentifiedChanged);
            // 
            // rdoNoImplicatedUnitsIdentified
            // 
            this.rdoNoImplicatedUnitsIdentified.Location = new System.Drawing.Point(250, 10);
            this.rdoNoImplicatedUnitsIdentified.Name = "rdoNoImplicatedUnitsIdentified";
            this.rdoNoImplicatedUnitsIdentified.Text = "No implicated units identified";
            this.rdoNoImplicatedUnitsIdentified.AutoSize = true;
            this.rdoNoImplicatedUnitsIdentified.CheckedChanged += new System.EventHandler(this.ImplicatedUnitsIdentifiedChanged);
            // 
            // lblUnitID
            // 
            this.lblUnitID.Location = new System.Drawing.Point(8, 44);
            this.lblUnitID.Name = "lblUnitID";
            this.lblUnitID.Text = "Unit ID";
            this.lblUnitID.AutoSize = true;
            // 
            // txtUnitID
            // 
            this.txtUnitID.Location = new System.Drawing.Point(70, 41);
            this.txtUnitID.Name = "txtUnitID";
            this.txtUnitID.Size = new System.Drawing.Size(170, 20);
            this.txtUnitID.TextChanged += new System.EventHandler(this.txtUnitID_TextChanged);
            // 
            // btnAddUnit
            // 
            this.btnAddUnit.Location = new System.Drawing.Point(250, 39);
            this.btnAddUnit.Name = "btnAddUnit";
            this.btnAddUnit.Size = new System.Drawing.Size(90, 25);
            this.btnAddUnit.Text = "&Add Unit";
            this.btnAddUnit.Click += new System.EventHandler(this.btnAddUnit_Click);
            this.btnAddUnit.MouseHover += new System.EventHandler(this.btnAddUnit_MouseHover);
            // 
            // lvImplicatedUnits
            // 
            this.lvImplicatedUnits.Location = new System.Drawing.Point(8, 72);
            this.lvImplicatedUnits.Name = "lvImplicatedUnits";
            this.lvImplicatedUnits.Size = new System.Drawing.Size(380, 340);
            this.lvImplicatedUnits.CheckBoxes = true;
            this.lvImplicatedUnits.FullRowSelect = true;
            this.lvImplicatedUnits.HideSelection = false;
            this.lvImplicatedUnits.MultiSelect = false;
            this.lvImplicatedUnits.View = System.Windows.Forms.View.Details;
            this.lvImplicatedUnits.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colTransfused, this.colEnded, this.colAboRh, this.colLocation, this.colUnitID });
            this.lvImplicatedUnits.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvImplicatedUnits_ItemCheck);
            this.lvImplicatedUnits.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvImplicatedUnits_ItemChecked);
            this.lvImplicatedUnits.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvImplicatedUnits_ColumnClick);
            this.lvImplicatedUnits.SelectedIndexChanged += new System.EventHandler(this.lvImplicatedUnits_SelectedIndexChanged);
            // 
            // colTransfused
            // 
            this.colTransfused.Text = "Transfused";
            this.colTransfused.Width = 90;
            // 
            // colEnded
            // 
            this.colEnded.Text = "Ended";
            this.colEnded.Width = 90;
            // 
            // colAboRh
            // 
            this.colAboRh.Text = "ABO/Rh";
            this.colAboRh.Width = 55;
            // 
            // colLocation
            // 
            this.colLocation.Text = "Location";
            this.colLocation.Width = 70;
            // 
            // colUnitID
            // 
            this.colUnitID.Text = "Unit ID";
            this.colUnitID.Width = 70;
            // 
            // grpUnitDetails
            // 
            this.grpUnitDetails.Controls.Add(this.pnlBagReturned);
            this.grpUnitDetails.Controls.Add(this.grpBagReturned);
            this.grpUnitDetails.Controls.Add(this.grpBagNotReturned);
            this.grpUnitDetails.Location = new System.Drawing.Point(400, 66);
            this.grpUnitDetails.Name = "grpUnitDetails";
            this.grpUnitDetails.Size = new System.Drawing.Size(392, 346);
            this.grpUnitDetails.Text = "Unit";
            // 
            // pnlBagReturned
            // 
            this.pnlBagReturned.Controls.Add(this.rdoBloodBagReturned);
            this.pnlBagReturned.Controls.Add(this.rdoBloodBagNotReturned);
            this.pnlBagReturned.Location = new System.Drawing.Point(8, 16);
            this.pnlBagReturned.Name = "pnlBagReturned";
            this.pnlBagReturned.Size = new System.Drawing.Size(370, 26);
            // 
            // rdoBloodBagReturned
            // 
            this.rdoBloodBagReturned.Location = new System.Drawing.Point(0, 4);
            this.rdoBloodBagReturned.Name = "rdoBloodBagReturned";
            this.rdoBloodBagReturned.Text = "Bag returned";
            this.rdoBloodBagReturned.AutoSize = true;
            this.rdoBloodBagReturned.CheckedChanged += new System.EventHandler(this.BagReturnedChanged);
            // 
            // rdoBloodBagNotReturned
            // 
            this.rdoBloodBagNotReturned.Location = new System.Drawing.Point(150, 4);
            this.rdoBloodBagNotReturned.Name = "rdoBloodBagNotReturned";
            this.rdoBloodBagNotReturned.Text = "Bag not returned";
            this.rdoBloodBagNotReturned.AutoSize = true;
            this.rdoBloodBagNotReturned.CheckedChanged += new System.EventHandler(this.BagReturnedChanged);
            this.rdoBloodBagNotReturned.CheckedChanged += new System.EventHandler(this.BagNotReturnedCommentChanged);
            // 
            // grpBagReturned
            // 
            this.grpBagReturned.Controls.Add(this.lblUnitHemolysis);
            this.grpBagReturned.Controls.Add(this.cmbUnitHemolysis);
            this.grpBagReturned.Controls.Add(this.pnlClericalCheck);
            this.grpBagReturned.Controls.Add(this.lblBagComment);
            this.grpBagReturned.Controls.Add(this.cmbBagComment);
            this.grpBagReturned.Controls.Add(this.lblBagDetails);
            this.grpBagReturned.Controls.Add(this.txtBagComment);
            this.grpBagReturned.Location = new System.Drawing.Point(8, 46);
            this.grpBagReturned.Name = "grpBagReturned";
            this.grpBagReturned.Size = new System.Drawing.Size(376, 170);
            this.grpBagReturned.Text = "Returned bag";
            this.grpBagReturned.Enabled = false;
            // 
            // lblUnitHemolysis
            // 
            this.lblUnitHemolysis.Location = new System.Drawing.Point(8, 24);
            this.lblUnitHemolysis.Name = "lblUnitHemolysis";
            this.lblUnitHemolysis.Text = "Hemolysis*";
            this.lblUnitHemolysis.AutoSize = true;
            // 
            // cmbUnitHemolysis
            // 
            this.cmbUnitHemolysis.Location = new System.Drawing.Point(100, 20);
            this.cmbUnitHemolysis.Name = "cmbUnitHemolysis";
            this.cmbUnitHemolysis.Size = new System.Drawing.Size(260, 21);
            this.cmbUnitHemolysis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnitHemolysis.SelectedIndexChanged += new System.EventHandler(this.cmbUnitHemolysis_SelectedIndexChanged);
            // 
            // pnlClericalCheck
            // 
            this.pnlClericalCheck.Controls.Add(this.rdoBagCheckOK);
            this.pnlClericalCheck.Controls.Add(this.rdoBagCheckFail);
            this.pnlClericalCheck.Location = new System.Drawing.Point(8, 50);
            this.pnlClericalCheck.Name = "pnlClericalCheck";
            this.pnlClericalCheck.Size = new System.Drawing.Size(360, 26);
            // 
            // rdoBagCheckOK
            // 
            this.rdoBagCheckOK.Location = new System.Drawing.Point(0, 4);
            this.rdoBagCheckOK.Name = "rdoBagCheckOK";
            this.rdoBagCheckOK.Text = "Clerical checks OK";
            this.rdoBagCheckOK.AutoSize = true;
            this.rdoBagCheckOK.CheckedChanged += new System.EventHandler(this.ClericalCheckChanged);
            // 
            // rdoBagCheckFail
            // 
            this.rdoBagCheckFail.Location = new System.Drawing.Point(180, 4);
            this.rdoBagCheckFail.Name = "rdoBagCheckFail";
            this.rdoBagCheckFail.Text = "Clerical checks failed";
            this.rdoBagCheckFail.AutoSize = true;
            this.rdoBagCheckFail.CheckedChanged += new System.EventHandler(this.ClericalCheckChanged);
            this.rdoBagCheckFail.CheckedChanged += new System.EventHandler(this.BagClericalCheckCommentChanged);
            // 
            // lblBagComment
            // 
            this.lblBagComment.Location = new System.Drawing.Point(8, 86);
            this.lblBagComment.Name = "lblBagComment";
            this.lblBagComment.Text = "Comment";
            this.lblBagComment.AutoSize = true;
            // 
            // cmbBagComment
            // 
            this.cmbBagComment.Location = new System.Drawing.Point(100, 82);
            this.cmbBagComment.Name = "cmbBagComment";
            this.cmbBagComment.Size = new System.Drawing.Size(260, 21);
            this.cmbBagComment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBagComment.SelectedIndexChanged += new System.EventHandler(this.BagClericalCheckCommentChanged);
            // 
            // lblBagDetails
            // 
            this.lblBagDetails.Location = new System.Drawing.Point(8, 114);
            this.lblBagDetails.Name = "lblBagDetails";
            this.lblBagDetails.Text = "Details";
            this.lblBagDetails.AutoSize = true;
            // 
            // txtBagComment
            // 
            this.txtBagComment.Location = new System.Drawing.Point(100, 110);
            this.txtBagComment.Name = "txtBagComment";
            this.txtBagComment.Size = new System.Drawing.Size(260, 50);
            this.txtBagComment.Multiline = true;
            this.txtBagComment.TextChanged += new System.EventHandler(this.BagClericalCheckCommentChanged);
            // 
            // grpBagNotReturned
            // 
            this.grpBagNotReturned.Controls.Add(this.lblBagNotReturnedComment);
            this.grpBagNotReturned.Controls.Add(this.cmbBagNotReturnedComment);
            this.grpBagNotReturned.Controls.Add(this.lblBagNotReturnedDetails);
            this.grpBagNotReturned.Controls.Add(this.txtBagNotReturnedComment);
            this.grpBagNotReturned.Location = new System.Drawing.Point(8, 222);
            this.grpBagNotReturned.Name = "grpBagNotReturned";
            this.grpBagNotReturned.Size = new System.Drawing.Size(376, 116);
            this.grpBagNotReturned.Text = "Bag not returned";
            this.grpBagNotReturned.Enabled = false;
            // 
            // lblBagNotReturnedComment
            // 
            this.lblBagNotReturnedComment.Location = new System.Drawing.Point(8, 24);
            this.lblBagNotReturnedComment.Name = "lblBagNotReturnedComment";
            this.lblBagNotReturnedComment.Text = "Comment*";
            this.lblBagNotReturnedComment.AutoSize = true;
            // 
            // cmbBagNotReturnedComment
            // 
            this.cmbBagNotReturnedComment.Location = new System.Drawing.Point(100, 20);
            this.cmbBagNotReturnedComment.Name = "cmbBagNotReturnedComment";
            this.cmbBagNotReturnedComment.Size = new System.Drawing.Size(260, 21);
            this.cmbBagNotReturnedComment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBagNotReturnedComment.SelectedIndexChanged += new System.EventHandler(this.BagNotReturnedCommentChanged);
            // 
            // lblBagNotReturnedDetails
            // 
            this.lblBagNotReturnedDetails.Location = new System.Drawing.Point(8, 52);
            this.lblBagNotReturnedDetails.Name = "lblBagNotReturnedDetails";
            this.lblBagNotReturnedDetails.Text = "Details";
            this.lblBagNotReturnedDetails.AutoSize = true;
            // 
            // txtBagNotReturnedComment
            // 
            this.txtBagNotReturnedComment.Location = new System.Drawing.Point(100, 48);
            this.txtBagNotReturnedComment.Name = "txtBagNotReturnedComment";
            this.txtBagNotReturnedComment.Size = new System.Drawing.Size(260, 56);
            this.txtBagNotReturnedComment.Multiline = true;
            this.txtBagNotReturnedComment.TextChanged += new System.EventHandler(this.BagNotReturnedCommentChanged);
            // 
            // lblCompleteMessage2
            // 
            this.lblCompleteMessage2.Location = new System.Drawing.Point(8, 432);
            this.lblCompleteMessage2.Name = "lblCompleteMessage2";
            this.lblCompleteMessage2.Text = "This step is saved.";
            this.lblCompleteMessage2.AutoSize = true;
            this.lblCompleteMessage2.Visible = false;
            this.lblCompleteMessage2.ForeColor = System.Drawing.Color.DarkGreen;
            // 
            // btnUnitsOK
            // 
            this.btnUnitsOK.Location = new System.Drawing.Point(700, 426);
            this.btnUnitsOK.Name = "btnUnitsOK";
            this.btnUnitsOK.Size = new System.Drawing.Size(90, 25);
            this.btnUnitsOK.Text = "&OK";
            this.btnUnitsOK.Click += new System.EventHandler(this.SaveImplicatedUnits);
            this.btnUnitsOK.MouseHover += new System.EventHandler(this.btnUnitsOK_MouseHover);
            // 
            // rdoSymptomsIdentified
            // 
            this.rdoSymptomsIdentified.Location = new System.Drawing.Point(8, 10);
            this.rdoSymptomsIdentified.Name = "rdoSymptomsIdentified";
            this.rdoSymptomsIdentified.Text = "Symptoms identified";
            this.rdoSymptomsIdentified.AutoSize = true;
            this.rdoSymptomsIdentified.CheckedChanged += new System.EventHandler(this.SymptomsChecked);
            // 
            // rdoNoSymptomsIdentified
            // 
            this.rdoNoSymptomsIdentified.Location = new System.Drawing.Point(250, 10);
            this.rdoNoSymptomsIdentified.Name = "rdoNoSymptomsIdentified";
            this.rdoNoSymptomsIdentified.Text = "No symptoms identified";
            this.rdoNoSymptomsIdentified.AutoSize = true;
            this.rdoNoSymptomsIdentified.CheckedChanged += new System.EventHandler(this.SymptomsChecked);
            // 
            // grpSymptoms
            // 
            this.grpSymptoms.Controls.Add(this.clbSymptoms);
            this.grpSymptoms.Controls.Add(this.lblSymptomDetails);
            this.grpSymptoms.Controls.Add(this.txtSymptomDetails);
            this.grpSymptoms.Location = new System.Drawing.Point(8, 40);
            this.grpSymptoms.Name = "grpSymptoms";
            this.grpSymptoms.Size = new System.Drawing.Size(784, 372);
            this.grpSymptoms.Text = "Symptoms";
            this.grpSymptoms.Visible = false;
            // 
            // clbSymptoms
            // 
            this.clbSymptoms.Location = new System.Drawing.Point(8, 20);
            this.clbSymptoms.Name = "clbSymptoms";
            this.clbSymptoms.Size = new System.Drawing.Size(360, 340);
            this.clbSymptoms.CheckOnClick = true;
            this.clbSymptoms.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.PatientSymptomsChanging);
            // 
            // lblSymptomDetails
            // 
            this.lblSymptomDetails.Location = new System.Drawing.Point(384, 20);
            this.lblSymptomDetails.Name = "lblSymptomDetails";
            this.lblSymptomDetails.Text = "Other Details";
            this.lblSymptomDetails.AutoSize = true;
            // 
            // txtSymptomDetails
            // 
            this.txtSymptomDetails.Location = new System.Drawing.Point(384, 40);
            this.txtSymptomDetails.Name = "txtSymptomDetails";
            this.txtSymptomDetails.Size = new System.Drawing.Size(390, 120);
            this.txtSymptomDetails.Multiline = true;
            this.txtSymptomDetails.TextChanged += new System.EventHandler(this.SymptomDetailsChanged);
            // 
            // lblCompleteMessage3
            // 
            this.lblCompleteMessage3.Location = new System.Drawing.Point(8, 432);
            this.lblCompleteMessage3.Name = "lblCompleteMessage3";
            this.lblCompleteMessage3.Text = "This step is saved.";
            this.lblCompleteMessage3.AutoSize = true;
            this.lblCompleteMessage3.Visible = false;
            this.lblCompleteMessage3.ForeColor = System.Drawing.Color.DarkGreen;
            // 
            // btnSymptomsOK
            // 
            this.btnSymptomsOK.Location = new System.Drawing.Point(700, 426);
            this.btnSymptomsOK.Name = "btnSymptomsOK";
            this.btnSymptomsOK.Size = new System.Drawing.Size(90, 25);
            this.btnSymptomsOK.Text = "&OK";
            this.btnSymptomsOK.Click += new System.EventHandler(this.SaveSymptoms);
            this.btnSymptomsOK.MouseHover += new System.EventHandler(this.btnSymptomsOK_MouseHover);
            // 
            // lblDateTested
            // 
            this.lblDateTested.Location = new System.Drawing.Point(8, 12);
            this.lblDateTested.Name = "lblDateTested";
            this.lblDateTested.Text = "Date Tested";
            this.lblDateTested.AutoSize = true;
            // 
            // dtpDateTested
            // 
            this.dtpDateTested.Location = new System.Drawing.Point(100, 8);
            this.dtpDateTested.Name = "dtpDateTested";
            this.dtpDateTested.Size = new System.Drawing.Size(170, 20);
            this.dtpDateTested.CustomFormat = "MM/dd/yyyy HH:mm";
            this.dtpDateTested.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            // 
            // lblTestedBy
            // 
            this.lblTestedBy.Location = new System.Drawing.Point(290, 12);
            this.lblTestedBy.Name = "lblTestedBy";
            this.lblTestedBy.Text = "Tested By";
            this.lblTestedBy.AutoSize = true;
            // 
            // cmbTestedBy
            // 
            this.cmbTestedBy.Location = new System.Drawing.Point(360, 8);
            this.cmbTestedBy.Name = "cmbTestedBy";
            this.cmbTestedBy.Size = new System.Drawing.Size(170, 21);
            // 
            // lblRack
            // 
            this.lblRack.Location = new System.Drawing.Point(550, 12);
            this.lblRack.Name = "lblRack";
            this.lblRack.Text = "Rack";
            this.lblRack.AutoSize = true;
            // 
            // cmbRack
            // 
            this.cmbRack.Location = new System.Drawing.Point(600, 8);
            this.cmbRack.Name = "cmbRack";
            this.cmbRack.Size = new System.Drawing.Size(120, 21);
            // 
            // cbAutomatedInstrument
            // 
            this.cbAutomatedInstrument.Location = new System.Drawing.Point(8, 40);
            this.cbAutomatedInstrument.Name = "cbAutomatedInstrument";
            this.cbAutomatedInstrument.Text = "Automated instrument";
            this.cbAutomatedInstrument.AutoSize = true;
            this.cbAutomatedInstrument.CheckedChanged += new System.EventHandler(this.cbAutomatedInstrument_CheckedChanged);
            // 
            // grpAutomatedInstrument
            // 
            this.grpAutomatedInstrument.Controls.Add(this.lblInstrumentName);
            this.grpAutomatedInstrument.Controls.Add(this.txtInstrumentName);
            this.grpAutomatedInstrument.Location = new System.Drawing.Point(200, 34);
            this.grpAutomatedInstrument.Name = "grpAutomatedInstrument";
            this.grpAutomatedInstrument.Size = new System.Drawing.Size(520, 44);
            this.grpAutomatedInstrument.Text = "Instrument";
            // 
            // lblInstrumentName
            // 
            this.lblInstrumentName.Location = new System.Drawing.Point(8, 18);
            this.lblInstrumentName.Name = "lblInstrumentName";
            this.lblInstrumentName.Text = "Name";
            this.lblInstrumentName.AutoSize = true;
            // 
            // txtInstrumentName
            // 
            this.txtInstrumentName.Location = new System.Drawing.Point(60, 15);
            this.txtInstrumentName.Name = "txtInstrumentName";
            this.txtInstrumentName.Size = new System.Drawing.Size(300, 20);
            // 
            // lblPre
            // 
            this.lblPre.Location = new System.Drawing.Point(160, 90);
            this.lblPre.Name = "lblPre";
            this.lblPre.Text = "Pre-transfusion";
            this.lblPre.AutoSize = true;
            // 
            // lblPost
            // 
            this.lblPost.Location = new System.Drawing.Point(440, 90);
            this.lblPost.Name = "lblPost";
            this.lblPost.Text = "Post-transfusion";
            this.lblPost.AutoSize = true;
            // 
            // cbABORh
            // 
            this.cbABORh.Location = new System.Drawing.Point(8, 112);
            this.cbABORh.Name = "cbABORh";
            this.cbABORh.Text = "ABO/Rh";
            this.cbABORh.AutoSize = true;
            this.cbABORh.CheckedChanged += new System.EventHandler(this.TestChecked);
            // 
            // pnlABO
            // 
            this.pnlABO.Controls.Add(this.cmbPreABOInterp);
            this.pnlABO.Controls.Add(this.cmbPostABOInterp);
            this.pnlABO.Location = new System.Drawing.Point(160, 108);
            this.pnlABO.Name = "pnlABO";
            this.pnlABO.Size = new System.Drawing.Size(560, 24);
            // 
            // cmbPreABOInterp
            // 
            this.cmbPreABOInterp.Location = new System.Drawing.Point(0, 0);
            this.cmbPreABOInterp.Name = "cmbPreABOInterp";
            this.cmbPreABOInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPreABOInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cmbPostABOInterp
            // 
            this.cmbPostABOInterp.Location = new System.Drawing.Point(280, 0);
            this.cmbPostABOInterp.Name = "cmbPostABOInterp";
            this.cmbPostABOInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPostABOInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // pnlRh
            // 
            this.pnlRh.Controls.Add(this.cmbPreRhInterp);
            this.pnlRh.Controls.Add(this.cmbPostRhInterp);
            this.pnlRh.Location = new System.Drawing.Point(160, 134);
            this.pnlRh.Name = "pnlRh";
            this.pnlRh.Size = new System.Drawing.Size(560, 24);
            // 
            // cmbPreRhInterp
            // 
            this.cmbPreRhInterp.Location = new System.Drawing.Point(0, 0);
            this.cmbPreRhInterp.Name = "cmbPreRhInterp";
            this.cmbPreRhInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPreRhInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cmbPostRhInterp
            // 
            this.cmbPostRhInterp.Location = new System.Drawing.Point(280, 0);
            this.cmbPostRhInterp.Name = "cmbPostRhInterp";
            this.cmbPostRhInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPostRhInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cbABS
            // 
            this.cbABS.Location = new System.Drawing.Point(8, 166);
            this.cbABS.Name = "cbABS";
            this.cbABS.Text = "Antibody screen";
            this.cbABS.AutoSize = true;
            this.cbABS.CheckedChanged += new System.EventHandler(this.TestChecked);
            // 
            // cmbPreABSInterp
            // 
            this.cmbPreABSInterp.Location = new System.Drawing.Point(160, 162);
            this.cmbPreABSInterp.Name = "cmbPreABSInterp";
            this.cmbPreABSInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPreABSInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cmbPostABSInterp
            // 
            this.cmbPostABSInterp.Location = new System.Drawing.Point(440, 162);
            this.cmbPostABSInterp.Name = "cmbPostABSInterp";
            this.cmbPostABSInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPostABSInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cbDAT
            // 
            this.cbDAT.Location = new System.Drawing.Point(8, 194);
            this.cbDAT.Name = "cbDAT";
            this.cbDAT.Text = "DAT";
            this.cbDAT.AutoSize = true;
            this.cbDAT.CheckedChanged += new System.EventHandler(this.TestChecked);
            // 
            // cmbPreDATInterp
            // 
            this.cmbPreDATInterp.Location = new System.Drawing.Point(160, 190);
            this.cmbPreDATInterp.Name = "cmbPreDATInterp";
            this.cmbPreDATInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPreDATInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cmbPostDATInterp
            // 
            this.cmbPostDATInterp.Location = new System.Drawing.Point(440, 190);
            this.cmbPostDATInterp.Name = "cmbPostDATInterp";
            this.cmbPostDATInterp.Size = new System.Drawing.Size(130, 21);
            this.cmbPostDATInterp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // cbXM
            // 
            this.cbXM.Location = new System.Drawing.Point(8, 222);
            this.cbXM.Name = "cbXM";
            this.cbXM.Text = "Crossmatch";
            this.cbXM.AutoSize = true;
            this.cbXM.CheckedChanged += new System.EventHandler(this.TestChecked);
            // 
            // pnlXM
            // 
            this.pnlXM.Controls.Add(this.pnlPostXM);
            this.pnlXM.Controls.Add(this.pnlXMMiddle);
            this.pnlXM.Controls.Add(this.pnlXMLabels);
            this.pnlXM.Location = new System.Drawing.Point(8, 246);
            this.pnlXM.Name = "pnlXM";
            this.pnlXM.Size = new System.Drawing.Size(712, 120);
            this.pnlXM.AutoScroll = true;
            this.pnlXM.Resize += new System.EventHandler(this.XMPanelResized);
            // 
            // pnlPostXM
            // 
            this.pnlPostXM.Name = "pnlPostXM";
            this.pnlPostXM.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // pnlXMMiddle
            // 
            this.pnlXMMiddle.Controls.Add(this.pnlPreXM);
            this.pnlXMMiddle.Name = "pnlXMMiddle";
            this.pnlXMMiddle.Size = new System.Drawing.Size(296, 120);
            this.pnlXMMiddle.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // pnlPreXM
            // 
            this.pnlPreXM.Name = "pnlPreXM";
            this.pnlPreXM.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // pnlXMLabels
            // 
            this.pnlXMLabels.Name = "pnlXMLabels";
            this.pnlXMLabels.Size = new System.Drawing.Size(120, 120);
            this.pnlXMLabels.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // lblTestComment
            // 
            this.lblTestComment.Location = new System.Drawing.Point(8, 380);
            this.lblTestComment.Name = "lblTestComment";
            this.lblTestComment.Text = "Comment";
            this.lblTestComment.AutoSize = true;
            // 
            // cmbTestComment
            // 
            this.cmbTestComment.Location = new System.Drawing.Point(100, 376);
            this.cmbTestComment.Name = "cmbTestComment";
            this.cmbTestComment.Size = new System.Drawing.Size(200, 21);
            this.cmbTestComment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblTestDetails
            // 
            this.lblTestDetails.Location = new System.Drawing.Point(320, 380);
            this.lblTestDetails.Name = "lblTestDetails";
            this.lblTestDetails.Text = "Details";
            this.lblTestDetails.AutoSize = true;
            // 
            // txtTestDetails
            // 
            this.txtTestDetails.Location = new System.Drawing.Point(380, 376);
            this.txtTestDetails.Name = "txtTestDetails";
            this.txtTestDetails.Size = new System.Drawing.Size(340, 40);
            this.txtTestDetails.Multiline = true;
            // 
            // lblCompleteMessage4
            // 
            this.lblCompleteMessage4.Location = new System.Drawing.Point(8, 432);
            this.lblCompleteMessage4.Name = "lblCompleteMessage4";
            this.lblCompleteMessage4.Text = "This step is saved.";
            this.lblCompleteMessage4.AutoSize = true;
            this.lblCompleteMessage4.Visible = false;
            this.lblCompleteMessage4.ForeColor = System.Drawing.Color.DarkGreen;
            // 
            // btnTestsOK
            // 
            this.btnTestsOK.Location = new System.Drawing.Point(700, 426);
            this.btnTestsOK.Name = "btnTestsOK";
            this.btnTestsOK.Size = new System.Drawing.Size(90, 25);
            this.btnTestsOK.Text = "&OK";
            this.btnTestsOK.Click += new System.EventHandler(this.SaveTests);
            // 
            // btnFinalizePrint
            // 
            this.btnFinalizePrint.Location = new System.Drawing.Point(440, 548);
            this.btnFinalizePrint.Name = "btnFinalizePrint";
            this.btnFinalizePrint.Size = new System.Drawing.Size(130, 25);
            this.btnFinalizePrint.Text = "&Finalize/Print";
            this.btnFinalizePrint.Click += new System.EventHandler(this.btnFinalizePrint_Click);
            this.btnFinalizePrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // btnInvalidateTRW
            // 
            this.btnInvalidateTRW.Location = new System.Drawing.Point(576, 548);
            this.btnInvalidateTRW.Name = "btnInvalidateTRW";
            this.btnInvalidateTRW.Size = new System.Drawing.Size(130, 25);
            this.btnInvalidateTRW.Text = "&Invalidate TRW";
            this.btnInvalidateTRW.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(712, 548);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 25);
            this.btnClose.Text = "&Close";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FrmTransfusionReactionWorkup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(820, 580);
            this.Controls.Add(this.tabWorkup);
            this.Controls.Add(this.btnFinalizePrint);
            this.Controls.Add(this.btnInvalidateTRW);
            this.Controls.Add(this.btnClose);
            this.MinimumSize = new System.Drawing.Size(836, 618);
            this.Name = "FrmTransfusionReactionWorkup";
            this.Text = "VBECS - Transfusion Reaction Workup";
            this.pnlXMMiddle.ResumeLayout(false);
            this.pnlXMMiddle.PerformLayout();
            this.pnlXM.ResumeLayout(false);
            this.pnlXM.PerformLayout();
            this.pnlRh.ResumeLayout(false);
            this.pnlRh.PerformLayout();
            this.pnlABO.ResumeLayout(false);
            this.pnlABO.PerformLayout();
            this.grpAutomatedInstrument.ResumeLayout(false);
            this.grpAutomatedInstrument.PerformLayout();
            this.grpSymptoms.ResumeLayout(false);
            this.grpSymptoms.PerformLayout();
            this.grpBagNotReturned.ResumeLayout(false);
            this.grpBagNotReturned.PerformLayout();
            this.pnlClericalCheck.ResumeLayout(false);
            this.pnlClericalCheck.PerformLayout();
            this.grpBagReturned.ResumeLayout(false);
            this.grpBagReturned.PerformLayout();
            this.pnlBagReturned.ResumeLayout(false);
            this.pnlBagReturned.PerformLayout();
            this.grpUnitDetails.ResumeLayout(false);
            this.grpUnitDetails.PerformLayout();
            this.pageSerolgicTests.ResumeLayout(false);
            this.pageSerolgicTests.PerformLayout();
            this.pageSymptoms.ResumeLayout(false);
            this.pageSymptoms.PerformLayout();
            this.pageImplicatedUnits.ResumeLayout(false);
            this.pageImplicatedUnits.PerformLayout();
            this.pageSpecimen.ResumeLayout(false);
            this.pageSpecimen.PerformLayout();
            this.tabWorkup.ResumeLayout(false);
            this.tabWorkup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl tabWorkup;
        private System.Windows.Forms.TabPage pageSpecimen;
        private System.Windows.Forms.TabPage pageImplicatedUnits;
        private System.Windows.Forms.TabPage pageSymptoms;
        private System.Windows.Forms.TabPage pageSerolgicTests;
        private System.Windows.Forms.CheckBox cbPreSpecimenNotAvailable;
        private System.Windows.Forms.CheckBox cbPostSpecimenNotAvailable;
        private System.Windows.Forms.Label lblCompleteMessage1;
        private renrelio.vbecs.GUI.controls.VbecsButton btnSpecimenOK;
        private System.Windows.Forms.RadioButton rdoImplicatedUnitsIdentified;
        private System.Windows.Forms.RadioButton rdoNoImplicatedUnitsIdentified;
        private System.Windows.Forms.Label lblUnitID;
        private System.Windows.Forms.TextBox txtUnitID;
        private renrelio.vbecs.GUI.controls.VbecsButton btnAddUnit;
        private System.Windows.Forms.ListView lvImplicatedUnits;
        private System.Windows.Forms.ColumnHeader colTransfused;
        private System.Windows.Forms.ColumnHeader colEnded;
        private System.Windows.Forms.ColumnHeader colAboRh;
        private System.Windows.Forms.ColumnHeader colLocation;
        private System.Windows.Forms.ColumnHeader colUnitID;
        private System.Windows.Forms.GroupBox grpUnitDetails;
        private System.Windows.Forms.Panel pnlBagReturned;
        private System.Windows.Forms.RadioButton rdoBloodBagReturned;
        private System.Windows.Forms.RadioButton rdoBloodBagNotReturned;
        private System.Windows.Forms.GroupBox grpBagReturned;
        private System.Windows.Forms.Label lblUnitHemolysis;
        private System.Windows.Forms.ComboBox cmbUnitHemolysis;
        private System.Windows.Forms.Panel pnlClericalCheck;
        private System.Windows.Forms.RadioButton rdoBagCheckOK;
        private System.Windows.Forms.RadioButton rdoBagCheckFail;
        private System.Windows.Forms.Label lblBagComment;
        private System.Windows.Forms.ComboBox cmbBagComment;
        private System.Windows.Forms.Label lblBagDetails;
        private System.Windows.Forms.TextBox txtBagComment;
        private System.Windows.Forms.GroupBox grpBagNotReturned;
        private System.Windows.Forms.Label lblBagNotReturnedComment;
        private System.Windows.Forms.ComboBox cmbBagNotReturnedComment;
        private System.Windows.Forms.Label lblBagNotReturnedDetails;
        private System.Windows.Forms.TextBox txtBagNotReturnedComment;
        private System.Windows.Forms.Label lblCompleteMessage2;
        private renrelio.vbecs.GUI.controls.VbecsButton btnUnitsOK;
        private System.Windows.Forms.RadioButton rdoSymptomsIdentified;
        private System.Windows.Forms.RadioButton rdoNoSymptomsIdentified;
        private System.Windows.Forms.GroupBox grpSymptoms;
        private System.Windows.Forms.CheckedListBox clbSymptoms;
        private System.Windows.Forms.Label lblSymptomDetails;
        private System.Windows.Forms.TextBox txtSymptomDetails;
        private System.Windows.Forms.Label lblCompleteMessage3;
        private renrelio.vbecs.GUI.controls.VbecsButton btnSymptomsOK;
        private System.Windows.Forms.Label lblDateTested;
        private System.Windows.Forms.DateTimePicker dtpDateTested;
        private System.Windows.Forms.Label lblTestedBy;
        private System.Windows.Forms.ComboBox cmbTestedBy;
        private System.Windows.Forms.Label lblRack;
        private System.Windows.Forms.ComboBox cmbRack;
        private System.Windows.Forms.CheckBox cbAutomatedInstrument;
        private System.Windows.Forms.GroupBox grpAutomatedInstrument;
        private System.Windows.Forms.Label lblInstrumentName;
        private System.Windows.Forms.TextBox txtInstrumentName;
        private System.Windows.Forms.Label lblPre;
        private System.Windows.Forms.Label lblPost;
        private System.Windows.Forms.CheckBox cbABORh;
        private System.Windows.Forms.Panel pnlABO;
        private System.Windows.Forms.ComboBox cmbPreABOInterp;
        private System.Windows.Forms.ComboBox cmbPostABOInterp;
        private System.Windows.Forms.Panel pnlRh;
        private System.Windows.Forms.ComboBox cmbPreRhInterp;
        private System.Windows.Forms.ComboBox cmbPostRhInterp;
        private System.Windows.Forms.CheckBox cbABS;
        private System.Windows.Forms.ComboBox cmbPreABSInterp;
        private System.Windows.Forms.ComboBox cmbPostABSInterp;
        private System.Windows.Forms.CheckBox cbDAT;
        private System.Windows.Forms.ComboBox cmbPreDATInterp;
        private System.Windows.Forms.ComboBox cmbPostDATInterp;
        private System.Windows.Forms.CheckBox cbXM;
        private System.Windows.Forms.Panel pnlXM;
        private System.Windows.Forms.Panel pnlPostXM;
        private System.Windows.Forms.Panel pnlXMMiddle;
        private System.Windows.Forms.Panel pnlPreXM;
        private System.Windows.Forms.Panel pnlXMLabels;
        private System.Windows.Forms.Label lblTestComment;
        private System.Windows.Forms.ComboBox cmbTestComment;
        private System.Windows.Forms.Label lblTestDetails;
        private System.Windows.Forms.TextBox txtTestDetails;
        private System.Windows.Forms.Label lblCompleteMessage4;
        private renrelio.vbecs.GUI.controls.VbecsButton btnTestsOK;
        private renrelio.vbecs.GUI.controls.VbecsButton btnFinalizePrint;
        private renrelio.vbecs.GUI.controls.VbecsButton btnInvalidateTRW;
        private System.Windows.Forms.Button btnClose;
    }
}
