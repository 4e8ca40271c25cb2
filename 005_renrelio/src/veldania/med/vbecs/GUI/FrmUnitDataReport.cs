/*
 * Shows one blood unit's history as a local RDLC report inside a viewer on this form, using the
 * BloodUnitReport passed to the constructor. The constructor builds the controls, sets up help and
 * the viewer's buttons, stores the report object, then calls SetUpReport. SetUpReport fetches the
 * unit's tables once into _reportData and binds the summary, header and footer tables to the main
 * report. It then loads the main and subreport definitions embedded in Reports.dll and sets one
 * Hide parameter per section. When the viewer renders, each subreport raises SubreportProcessing,
 * and LoadSubreportsEventHandler gives it its table from the same _reportData.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using Resources = renrelio.vbecs.Common.StrRes.HelpFiles;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// This class is used to display a blood unit history report for a unit identified by the BloodUnitReport object.
    /// </summary>
    public class FrmUnitDataReport : VbecsBaseForm
    {
        /// <summary>
        /// Closes the form; it is also the form's CancelButton, so pressing Esc triggers it.
        /// </summary>
        private Button btnCancel;
        /// <summary>
        /// Opens the viewer's print dialog; it is also the form's AcceptButton, so pressing Enter
        /// triggers it.
        /// </summary>
        private Button btnPrint;
        private PrintDialog printDialog1;
        /// <summary>
        /// Anchored to the left, top and bottom, so the image column beside the report grows with
        /// the form's height.
        /// </summary>
        private GroupBox grpImage1;
        private PictureBox pictureBox1;
        /// <summary>
        /// Order matters here: InitializeComponent creates the viewer that SetComponentProperties
        /// and SetUpReport use, and the report object must be stored before SetUpReport reads it.
        /// The argument is used without a null check, so a null argument fails inside SetUpReport
        /// at the GetReportTables call.
        /// </summary>
        public FrmUnitDataReport(BloodUnitReport bloodUnitReport)
        {
            // Must run first; every control field, including the report viewer, is null until this
            // returns.
            InitializeComponent();
            // Can run before the report object is stored because it only touches the title, the
            // help settings and the viewer toolbar, none of which read _bloodUnitReport.
            SetComponentProperties();
            _bloodUnitReport = bloodUnitReport;
            // Loads the data, definitions and parameters and starts a first render; the Load
            // handler renders again when the form is shown.
            SetUpReport();
        }

        private const string _reportTitle = "Blood Unit History Report";

        /// <summary>
        /// Criteria object supplied by the caller. SetUpReport reads its tables, its criteria text
        /// and the Include flags that decide which sections show.
        /// </summary>
        private BloodUnitReport _bloodUnitReport;
        private PictureBox pictureBox2;

        /// <summary>
        /// Designer-generated layout. It creates the buttons, the image box and the report viewer,
        /// wires the Click and Load handlers, and sets the help topic, the 600 by 450 minimum size
        /// and the caption "VBECS - Unit History Report", which SetComponentProperties later trims
        /// for the logo title. Layout is suspended while controls are added and resumed at the end,
        /// so it runs once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmUnitDataReport));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.grpImage1 = new System.Windows.Forms.GroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.rvBloodUnitHistoryReport = new renrelio.vbecs.GUI.controls.VbecsReportViewer();
            ((System.ComponentModel.ISupportInitialize)(this.errError)).BeginInit();
            this.grpImage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // vbecsLogo1
            // 
            this.vbecsLogo1.TabIndex = 3;
            this.vbecsLogo1.Title = "Unit History Report";
            // 
            // lblRequiredField
            // 
            this.lblRequiredField.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(564, 448);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Close";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(484, 448);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 1;
            this.btnPrint.Text = "&Print";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // printDialog1
            // 
            this.printDialog1.AllowPrintToFile = false;
            // 
            // grpImage1
            // 
            this.grpImage1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.grpImage1.Controls.Add(this.pictureBox2);
            this.grpImage1.Location = new System.Drawing.Point(4, 32);
            this.grpImage1.Name = "grpImage1";
            this.grpImage1.Size = new System.Drawing.Size(52, 412);
            this.grpImage1.TabIndex = 4;
            this.grpImage1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(4, 12);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(45, 45);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // rvBloodUnitHistoryReport
            // 
            this.rvBloodUnitHistoryReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rvBloodUnitHistoryReport.Location = new System.Drawing.Point(60, 37);
            this.rvBloodUnitHistoryReport.Name = "rvBloodUnitHistoryReport";
            this.rvBloodUnitHistoryReport.Size = new System.Drawing.Size(579, 405);
            this.rvBloodUnitHistoryReport.TabIndex = 6;
            // 
            // FrmUnitDataReport
            // 
            this.AcceptButton = this.btnPrint;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(642, 473);
            this.Controls.Add(this.rvBloodUnitHistoryReport);
            this.Controls.Add(this.grpImage1);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnCancel);
            this.hlphelpChm.SetHelpKeyword(this, "Unit_History_Report.htm");
            this.hlphelpChm.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.MinimumSize = new System.Drawing.Size(600, 450);
            this.Name = "FrmUnitDataReport";
            this.RequiredFieldsLabel = true;
            this.hlphelpChm.SetShowHelp(this, true);
            this.Text = "VBECS - Unit History Report";
            this.Load += new System.EventHandler(this.FrmUnitDataReport_Load);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnPrint, 0);
            this.Controls.SetChildIndex(this.vbecsLogo1, 0);
            this.Controls.SetChildIndex(this.lblRequiredField, 0);
            this.Controls.SetChildIndex(this.grpImage1, 0);
            this.Controls.SetChildIndex(this.rvBloodUnitHistoryReport, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errError)).EndInit();
            this.grpImage1.ResumeLayout(false);
            this.grpImage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Guid BloodUnitGuid
        {
            get { return _bloodUnitGuid; }
            set { _bloodUnitGuid = value; }
        }

        Guid _bloodUnitGuid;
        /// <summary>
        /// Every table the report uses, fetched once in SetUpReport. The visibility checks there
        /// and every later SubreportProcessing call read this same DataSet, so it must be assigned
        /// before the viewer renders.
        /// </summary>
        DataSet _reportData;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Always reached, so the base form releases its own resources whichever branch ran.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Custom viewer control; its LocalReport receives the data sources, definitions and
        /// parameters set in SetUpReport.
        /// </summary>
        private controls.VbecsReportViewer rvBloodUnitHistoryReport;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Binds the report for display. It reads the tables, wraps the summary, header and footer
        /// as named data sources, and loads the main definition and 26 subreport definitions from
        /// Reports.dll. It then registers the subreport handler, sets 26 Hide parameters and
        /// renders. Both the handler and the parameters depend on _reportData, which is assigned on
        /// the first line, so nothing below may move above it.
        /// </summary>
        private void SetUpReport()
        {

            // One call produces every section's table. Later code finds each table by name, so if
            // a table is renamed in that DataSet, its section is hidden and its subreport gets no
            // rows.
            _reportData = _bloodUnitReport.GetReportTables();

            // Header data is built for the current user's name, and the footer is built from this
            // report object's criteria text.
            DataSet reportHeader = VbecsReport.GetReportHeader(ThisUser.UserName);
            DataSet reportFooter = VbecsReport.GetReportFooter(_bloodUnitReport.GetReportCriteria());

            // Main blood unit history report data
            ReportDataSource bloodUnitHistoryDataSource = new ReportDataSource();
            // The summary table must exist, because Rows is read without checking the lookup
            // result. With zero rows the source is still added below, but without the name and
            // table set here.
            if (_reportData.Tables["BloodUnitHistorySummary"].Rows.Count > 0)
            {
                // This name must match the dataset name declared in the main report definition, or
                // the viewer cannot bind the table.
                bloodUnitHistoryDataSource.Name = "BloodUnitHistoryDataSet";
                bloodUnitHistoryDataSource.Value = _reportData.Tables["BloodUnitHistorySummary"];
            }

            ReportDataSource headerDataSource = new ReportDataSource();
            // Only the first table of the header DataSet is used; an empty DataSet leaves this
            // source without a name or table.
            if (reportHeader.Tables.Count > 0)
            {
                headerDataSource.Name = "ReportHeaderDataSet";
                headerDataSource.Value = reportHeader.Tables[0];
            }
            ReportDataSource footerDataSource = new ReportDataSource();
            // Same rule as the header: only the first footer table is bound, and only when one
            // exists.
            if (reportFooter.Tables.Count > 0)
            {
                footerDataSource.Name = "ReportFooterDataSet";
                footerDataSource.Value = reportFooter.Tables[0];
            }

            // Main report
            Assembly asm = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports.dll"));
            // Reports.dll is loaded from the application's base directory, not the working
            // directory, and each definition is an embedded resource addressed by namespace path
            // plus file name. GetManifestResourceStream returns null when no resource matches a
            // name, so a mismatch shows up only when that stream is handed to the viewer.
            Stream mainReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitHistoryReportMain.rdlc");
            Stream incomingShipmentHistory = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitIncomingShipmentHistory.rdlc");
            Stream outgoingShipmentHistory = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitOutgoingShipmentHistory.rdlc");
            Stream antigenTypingHistory = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitAntigenTypingHistory.rdlc");
            Stream restrictedPatientHistory = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitRestrictedPatientHistory.rdlc");
            Stream statusReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitStatusHistory.rdlc");
            Stream financeReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitFinancialHistory.rdlc");
            Stream patientAssociationReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitPatientAssociationHistory.rdlc");
            Stream issueReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitIssueHistory.rdlc");
            Stream testingReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitTestingHistory.rdlc");
            Stream crossmatchReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitCrossmatchTestingHistory.rdlc");
            Stream originalUnitReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitModificationOriginalUnitsHistory.rdlc");
            Stream targetUnitReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitModificationTargetUnitsHistory.rdlc");
            Stream modificationReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitModificationHistory.rdlc");
            Stream equipmentReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitModificationEquipmentHistory.rdlc");
            Stream transfusionReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.BloodUnitHistoryReport.BloodUnitTransfusionHistory.rdlc");
            // From here on, the definitions come from the ExceptionReport resource folder, while
            // the names they are registered under below stay short.
            Stream antigenTestReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionAntigenTest.rdlc");
            Stream expiredUnitReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionExpiredUnit.rdlc");
            Stream labelMismatchReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionLabelMismatch.rdlc");
            Stream quarantineReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionQuarantine.rdlc");
            Stream removeFinalUnitStatusReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionRemoveFinalUnitStatus.rdlc");
            Stream returnIssuedUnitReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionReturnIssuedUnit.rdlc");
            Stream unitAboRhReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionUnitAboRh.rdlc");
            Stream unitModificationReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionUnitModification.rdlc");
            Stream unitSelectionReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionUnitSelection.rdlc");
            Stream unitSupplyReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionUnitSupply.rdlc");
            Stream qCReport = asm.GetManifestResourceStream("veldania.med.vbecs.reports.ExceptionReport.ExceptionQC.rdlc");


            // Subscribed before any rendering. The viewer raises this event for each subreport
            // while it processes the report, and without a handler the subreports would get no
            // data.
            rvBloodUnitHistoryReport.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(LoadSubreportsEventHandler);

            // All three sources are added even when the checks above left them without a name or
            // table.
            rvBloodUnitHistoryReport.LocalReport.DataSources.Add(bloodUnitHistoryDataSource);
            // Header and footer data come from the user name and the criteria, not from
            // _reportData, so they do not depend on which sections are present.
            rvBloodUnitHistoryReport.LocalReport.DataSources.Add(headerDataSource);
            rvBloodUnitHistoryReport.LocalReport.DataSources.Add(footerDataSource);
            // The main definition is loaded before the parameters are set, because SetParameters
            // checks parameter names against the loaded definition.
            rvBloodUnitHistoryReport.LocalReport.LoadReportDefinition(mainReport);

            // Load all the sub reports
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitIncomingShipmentHistory", incomingShipmentHistory);
            // Each first argument must equal the subreport name referenced in the main definition.
            // The same strings are matched against e.ReportPath in LoadSubreportsEventHandler, so
            // renaming one means changing both places.
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitOutgoingShipmentHistory", outgoingShipmentHistory);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitAntigenTypingHistory", antigenTypingHistory);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitRestrictedPatientHistory", restrictedPatientHistory);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitStatusHistory", statusReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitFinancialHistory", financeReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitPatientAssociationHistory", patientAssociationReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitIssueHistory", issueReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitTestingHistory", testingReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitCrossmatchTestingHistory", crossmatchReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitModificationOriginalUnitsHistory", originalUnitReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitModificationTargetUnitsHistory", targetUnitReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitModificationHistory", modificationReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitModificationEquipmentHistory", equipmentReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("BloodUnitTransfusionHistory", transfusionReport);
            // Exception subreports are registered without the "Report" infix that their tables
            // carry. For example, ExceptionLabelMismatch reads the table
            // ExceptionReportLabelMismatch.
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionAntigenTest", antigenTestReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionExpiredUnit", expiredUnitReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionLabelMismatch", labelMismatchReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionQuarantine", quarantineReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionRemoveFinalUnitStatus", removeFinalUnitStatusReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionReturnIssuedUnit", returnIssuedUnitReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionUnitAboRh", unitAboRhReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionUnitModification", unitModificationReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionUnitSelection", unitSelectionReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionUnitSupply", unitSupplyReport);
            rvBloodUnitHistoryReport.LocalReport.LoadSubreportDefinition("ExceptionQC", qCReport);




            // Set the visibility of each sections
            if (_reportData.Tables.IndexOf("IncomingShipmentReport") < 0 || !_bloodUnitReport.IncludeIncomingShipmentReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideIncomingShipment", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideIncomingShipment", "false"));


            // Every section follows one rule: it is hidden when its table is absent from
            // _reportData or its Include flag is off, and shown only when both hold. For example,
            // with OutgoingShipmentReport present but IncludeOutgoingShipmentReport false,
            // HideOutgoingShipment is set to "true".
            if (_reportData.Tables.IndexOf("OutgoingShipmentReport") < 0 || !_bloodUnitReport.IncludeOutgoingShipmentReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideOutgoingShipment", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideOutgoingShipment", "false"));


            // Presence is tested with IndexOf, which returns -1 for a missing name, not with a row
            // count. A table that is present but empty therefore gives "false", and its section
            // shows with no rows.
            if (_reportData.Tables.IndexOf("AntigenTypingReport") < 0 || !_bloodUnitReport.IncludeAntigenTypingReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideAntigenTyping", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideAntigenTyping", "false"));

            // The restricted patient section is keyed on the table named DirectedPatientReport;
            // the subreport handler reads the same table.
            if (_reportData.Tables.IndexOf("DirectedPatientReport") < 0 || !_bloodUnitReport.IncludeRestrictedPatientReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideRestrictedPatient", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideRestrictedPatient", "false"));


            // Status and finance sections each have their own Include flag and their own table;
            // neither depends on the other.
            if (_reportData.Tables.IndexOf("StatusReport") < 0 || !_bloodUnitReport.IncludeStatusReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideStatus", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideStatus", "false"));


            if (_reportData.Tables.IndexOf("FinanceReport") < 0 || !_bloodUnitReport.IncludeFinanceReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideFinance", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideFinance", "false"));


            if (_reportData.Tables.IndexOf("PatientAssociationReport") < 0 || !_bloodUnitReport.IncludePatientAssociationReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HidePatientAssociation", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HidePatientAssociation", "false"));


            // Issue and transfusion are controlled by separate flags, so showing one does not
            // require the other.
            if (_reportData.Tables.IndexOf("IssueReport") < 0 || !_bloodUnitReport.IncludeIssueReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideIssue", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideIssue", "false"));

            // Testing and crossmatch sections each have their own Include flag, unlike the
            // modification group below.
            if (_reportData.Tables.IndexOf("BloodUnitTestingReport") < 0 || !_bloodUnitReport.IncludeBloodUnitTestingReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideTesting", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideTesting", "false"));


            if (_reportData.Tables.IndexOf("CrossmatchTestingReport") < 0 || !_bloodUnitReport.IncludeCrossmatchTestingReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideCrossmatch", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideCrossmatch", "false"));

            // IncludeModificationReport governs four sections: original units, target units,
            // modification and equipment. Turning it off hides all four; with it on, each section
            // is still hidden if its own table is missing.
            if (_reportData.Tables.IndexOf("OriginalUnitsFromModification") < 0 || !_bloodUnitReport.IncludeModificationReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideOriginalUnits", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideOriginalUnits", "false"));


            if (_reportData.Tables.IndexOf("TargetUnitsFromModification") < 0 || !_bloodUnitReport.IncludeModificationReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideTargetUnits", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideTargetUnits", "false"));


            // Third of the four modification sections; it uses the same shared flag as the two
            // above.
            if (_reportData.Tables.IndexOf("ModificationReport") < 0 || !_bloodUnitReport.IncludeModificationReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideModification", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideModification", "false"));

            if (_reportData.Tables.IndexOf("ModificationEquipmentAndSupplies") < 0 || !_bloodUnitReport.IncludeModificationReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideEquipment", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideEquipment", "false"));


            if (_reportData.Tables.IndexOf("TransfusionReport") < 0 || !_bloodUnitReport.IncludeTransfusionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideTransfusion", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideTransfusion", "false"));

            // All exception sections share IncludeExceptionReport, so clearing that flag hides all
            // eleven of them, whatever tables exist.
            if (_reportData.Tables.IndexOf("ExceptionAntigenTest") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionAntigenTest", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionAntigenTest", "false"));

            // The expired-unit section reads the table named
            // GetExceptionReportExpiredUnitReceived, a name unlike the others in this group.
            if (_reportData.Tables.IndexOf("GetExceptionReportExpiredUnitReceived") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionExpiredUnit", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionExpiredUnit", "false"));

            if (_reportData.Tables.IndexOf("ExceptionReportLabelMismatch") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionLabelMismatch", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionLabelMismatch", "false"));


            if (_reportData.Tables.IndexOf("ExceptionReportQuarantine") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionQuarantine", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionQuarantine", "false"));


            // These two tables are named by ExceptionReportType values. An enum's ToString returns
            // the member name, here ExceptionReportRemoveFinalUnitStatus, so renaming the enum
            // member changes the table name that is expected.
            if (_reportData.Tables.IndexOf(ExceptionReportType.ExceptionReportRemoveFinalUnitStatus.ToString()) < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionRemoveFinalUnitStatus", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionRemoveFinalUnitStatus", "false"));

            if (_reportData.Tables.IndexOf(ExceptionReportType.ExceptionReportReturnIssuedUnit.ToString()) < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionReturnIssuedUnit", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionReturnIssuedUnit", "false"));

            // ABO/Rh, unit modification and unit selection follow the ExceptionReport prefix
            // naming used by most tables in this group.
            if (_reportData.Tables.IndexOf("ExceptionReportUnitAboRh") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitAboRh", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitAboRh", "false"));


            if (_reportData.Tables.IndexOf("ExceptionReportUnitModification") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitModification", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitModification", "false"));


            if (_reportData.Tables.IndexOf("ExceptionReportUnitSelection") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitSelection", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitSelection", "false"));


            // Unit supply uses the table ExceptionReportUnitSupplyForBloodUnit; the handler branch
            // for this subreport must use the same name.
            if (_reportData.Tables.IndexOf("ExceptionReportUnitSupplyForBloodUnit") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitSupply", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionUnitSupply", "false"));

            if (_reportData.Tables.IndexOf("ExceptionReportQC") < 0 || !_bloodUnitReport.IncludeExceptionReport)
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionQC", "true"));
            else
                rvBloodUnitHistoryReport.LocalReport.SetParameters(new ReportParameter("HideExceptionQC", "false"));




            // First render. Subreport data arrives later through SubreportProcessing, so
            // _reportData must stay assigned for the life of the form.
            rvBloodUnitHistoryReport.RefreshReport();
        }

        /// <summary>
        /// Handles SubreportProcessing: it identifies which subreport is being processed, then adds
        /// one ReportDataSource for it taken from _reportData. A branch matches when e.ReportPath
        /// equals the name given to LoadSubreportDefinition or, failing that, when the subreport's
        /// first declared dataset name matches. Because the check short-circuits, DataSourceNames
        /// is indexed only when the path did not match. Branches are tried in order, only the first
        /// match adds a source, and a subreport that matches no branch gets nothing from this
        /// handler.
        /// </summary>
        private void LoadSubreportsEventHandler(Object sender, SubreportProcessingEventArgs e)
        {
            // Each branch maps one subreport to one table. Here BloodUnitIncomingShipmentHistory
            // gets the table IncomingShipmentReport under the dataset name
            // BloodUnitIncomingShipmentDataSet.
            if (e.ReportPath == "BloodUnitIncomingShipmentHistory" || e.DataSourceNames[0].ToString() == "BloodUnitIncomingShipmentDataSet")
            {
                ReportDataSource bloodUnitIncomingShipmentDataSource = new ReportDataSource();
                // When the table is missing, the source is still added but without the name and
                // table set below, so the subreport binds no rows. In that case the matching Hide
                // parameter has already hidden the section.
                if (_reportData.Tables.IndexOf("IncomingShipmentReport") >= 0)
                {
                    // The dataset name must equal the one declared inside the subreport
                    // definition, or the viewer cannot bind the table.
                    bloodUnitIncomingShipmentDataSource.Name = "BloodUnitIncomingShipmentDataSet";
                    bloodUnitIncomingShipmentDataSource.Value = _reportData.Tables["IncomingShipmentReport"];
                }
                e.DataSources.Add(bloodUnitIncomingShipmentDataSource);
            }
            else if (e.ReportPath == "BloodUnitOutgoingShipmentHistory" || e.DataSourceNames[0].ToString() == "BloodUnitOutgoingShipmentDataSet")
            {
                ReportDataSource bloodUnitOutgoingShipmentDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("OutgoingShipmentReport") >= 0)
                {
                    bloodUnitOutgoingShipmentDataSource.Name = "BloodUnitOutgoingShipmentDataSet";
                    bloodUnitOutgoingShipmentDataSource.Value = _reportData.Tables["OutgoingShipmentReport"];
                }
                e.DataSources.Add(bloodUnitOutgoingShipmentDataSource);
            }
            else if (e.ReportPath == "BloodUnitAntigenTypingHistory" || e.DataSourceNames[0].ToString() == "BloodUnitAntigenTypingDataSet")
            {
                ReportDataSource bloodUnitAntigenTypingDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("AntigenTypingReport") >= 0)
                {
                    bloodUnitAntigenTypingDataSource.Name = "BloodUnitAntigenTypingDataSet";
                    bloodUnitAntigenTypingDataSource.Value = _reportData.Tables["AntigenTypingReport"];
                }
                e.DataSources.Add(bloodUnitAntigenTypingDataSource);
            }
            else if (e.ReportPath == "BloodUnitRestrictedPatientHistory" || e.DataSourceNames[0].ToString() == "BloodUnitRestrictedPatientDataSet")
            {
                ReportDataSource bloodUnitRestrictedPatientDataSource = new ReportDataSource();
                // The restricted patient subreport reads DirectedPatientReport, the same table
                // name used for its Hide parameter.
                if (_reportData.Tables.IndexOf("DirectedPatientReport") >= 0)
                {
                    bloodUnitRestrictedPatientDataSource.Name = "BloodUnitRestrictedPatientDataSet";
                    bloodUnitRestrictedPatientDataSource.Value = _reportData.Tables["DirectedPatientReport"];
                }
                e.DataSources.Add(bloodUnitRestrictedPatientDataSource);
            }
            else if (e.ReportPath == "BloodUnitStatusHistory" || e.DataSourceNames[0].ToString() == "BloodUnitStatusDataSet")
            {
                ReportDataSource bloodUnitStatusDataSource = new ReportDataSource();
                // The status, financial, patient association and issue branches use tables whose
                // names end in Report, matching the names tested in SetUpReport.
                if (_reportData.Tables.IndexOf("StatusReport") >= 0)
                {
                    bloodUnitStatusDataSource.Name = "BloodUnitStatusDataSet";
                    bloodUnitStatusDataSource.Value = _reportData.Tables["StatusReport"];
                }
                e.DataSources.Add(bloodUnitStatusDataSource);
            }
            else if (e.ReportPath == "BloodUnitFinancialHistory" || e.DataSourceNames[0].ToString() == "BloodUnitFinancialDataSet")
            {
                ReportDataSource bloodUnitFinancialDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("FinanceReport") >= 0)
                {
                    bloodUnitFinancialDataSource.Name = "BloodUnitFinancialDataSet";
                    bloodUnitFinancialDataSource.Value = _reportData.Tables["FinanceReport"];
                }
                e.DataSources.Add(bloodUnitFinancialDataSource);
            }
            else if (e.ReportPath == "BloodUnitPatientAssociationHistory" || e.DataSourceNames[0].ToString() == "BloodUnitPatientAssociationDataSet")
            {
                ReportDataSource bloodUnitPatientAssociationDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("PatientAssociationReport") >= 0)
                {
                    bloodUnitPatientAssociationDataSource.Name = "BloodUnitPatientAssociationDataSet";
                    bloodUnitPatientAssociationDataSource.Value = _reportData.Tables["PatientAssociationReport"];
                }
                e.DataSources.Add(bloodUnitPatientAssociationDataSource);
            }
            else if (e.ReportPath == "BloodUnitIssueHistory" || e.DataSourceNames[0].ToString() == "BloodUnitIssueDataSet")
            {
                ReportDataSource bloodUnitIssueDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("IssueReport") >= 0)
                {
                    bloodUnitIssueDataSource.Name = "BloodUnitIssueDataSet";
                    bloodUnitIssueDataSource.Value = _reportData.Tables["IssueReport"];
                }
                e.DataSources.Add(bloodUnitIssueDataSource);
            }
            else if (e.ReportPath == "BloodUnitTestingHistory" || e.DataSourceNames[0].ToString() == "BloodUnitTestingDataSet")
            {
                ReportDataSource bloodUnitTestingDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("BloodUnitTestingReport") >= 0)
                {
                    bloodUnitTestingDataSource.Name = "BloodUnitTestingDataSet";
                    bloodUnitTestingDataSource.Value = _reportData.Tables["BloodUnitTestingReport"];
                }
                e.DataSources.Add(bloodUnitTestingDataSource);
            }
            else if (e.ReportPath == "BloodUnitCrossmatchTestingHistory" || e.DataSourceNames[0].ToString() == "BloodUnitCrossmatchTestingDataSet")
            {
                ReportDataSource bloodUnitCrossmatchTestingDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("CrossmatchTestingReport") >= 0)
                {
                    bloodUnitCrossmatchTestingDataSource.Name = "BloodUnitCrossmatchTestingDataSet";
                    bloodUnitCrossmatchTestingDataSource.Value = _reportData.Tables["CrossmatchTestingReport"];
                }
                e.DataSources.Add(bloodUnitCrossmatchTestingDataSource);
            }
            else if (e.ReportPath == "BloodUnitModificationOriginalUnitsHistory" || e.DataSourceNames[0].ToString() == "BloodUnitModificationOriginalUnitsDataSet")
            {
                ReportDataSource bloodUnitModificationOriginalUnitsDataSource = new ReportDataSource();
                // Each of the four modification subreports reads its own table;
                // IncludeModificationReport in SetUpReport shows or hides all four together.
                if (_reportData.Tables.IndexOf("OriginalUnitsFromModification") >= 0)
                {
                    bloodUnitModificationOriginalUnitsDataSource.Name = "BloodUnitModificationOriginalUnitsDataSet";
                    bloodUnitModificationOriginalUnitsDataSource.Value = _reportData.Tables["OriginalUnitsFromModification"];
                }
                e.DataSources.Add(bloodUnitModificationOriginalUnitsDataSource);
            }
            else if (e.ReportPath == "BloodUnitModificationTargetUnitsHistory" || e.DataSourceNames[0].ToString() == "BloodUnitModificationTargetUnitsDataSet")
            {
                ReportDataSource bloodUnitModificationTargetUnitsDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("TargetUnitsFromModification") >= 0)
                {
                    bloodUnitModificationTargetUnitsDataSource.Name = "BloodUnitModificationTargetUnitsDataSet";
                    bloodUnitModificationTargetUnitsDataSource.Value = _reportData.Tables["TargetUnitsFromModification"];
                }
                e.DataSources.Add(bloodUnitModificationTargetUnitsDataSource);
            }
            else if (e.ReportPath == "BloodUnitModificationHistory" || e.DataSourceNames[0].ToString() == "BloodUnitModificationDataSet")
            {
                ReportDataSource bloodUnitModificationDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ModificationReport") >= 0)
                {
                    bloodUnitModificationDataSource.Name = "BloodUnitModificationDataSet";
                    bloodUnitModificationDataSource.Value = _reportData.Tables["ModificationReport"];
                }
                e.DataSources.Add(bloodUnitModificationDataSource);
            }
            else if (e.ReportPath == "BloodUnitModificationEquipmentHistory" || e.DataSourceNames[0].ToString() == "BloodUnitModificationEquipmentDataSet")
            {
                ReportDataSource bloodUnitModificationEquipmentDataSource = new ReportDataSource();
                // The equipment subreport reads ModificationEquipmentAndSupplies, while its
                // dataset is named BloodUnitModificationEquipmentDataSet.
                if (_reportData.Tables.IndexOf("ModificationEquipmentAndSupplies") >= 0)
                {
                    bloodUnitModificationEquipmentDataSource.Name = "BloodUnitModificationEquipmentDataSet";
                    bloodUnitModificationEquipmentDataSource.Value = _reportData.Tables["ModificationEquipmentAndSupplies"];

                }
                e.DataSources.Add(bloodUnitModificationEquipmentDataSource);
            }
            else if (e.ReportPath == "BloodUnitTransfusionHistory" || e.DataSourceNames[0].ToString() == "BloodUnitTransfusionDataSet")
            {
                ReportDataSource bloodUnitTransfusionDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("TransfusionReport") >= 0)
                {
                    bloodUnitTransfusionDataSource.Name = "BloodUnitTransfusionDataSet";
                    // Like every branch, the table is looked up by name, so a spelling difference
                    // from the name GetReportTables produces leaves this subreport empty.
                    bloodUnitTransfusionDataSource.Value = _reportData.Tables["TransfusionReport"];
                }
                e.DataSources.Add(bloodUnitTransfusionDataSource);
            }
            else if (e.ReportPath == "ExceptionAntigenTest" || e.DataSourceNames[0].ToString() == "ExceptionAntigenTestDataSet")
            {
                ReportDataSource exceptionAntigenTestDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ExceptionAntigenTest") >= 0)
                {
                    exceptionAntigenTestDataSource.Name = "ExceptionAntigenTestDataSet";
                    exceptionAntigenTestDataSource.Value = _reportData.Tables["ExceptionAntigenTest"];
                }
                e.DataSources.Add(exceptionAntigenTestDataSource);
            }
            else if (e.ReportPath == "ExceptionExpiredUnit" || e.DataSourceNames[0].ToString() == "ExceptionExpiredUnitDataSet")
            {
                ReportDataSource expiredUnitDataSource = new ReportDataSource();
                // The expired-unit exception reads GetExceptionReportExpiredUnitReceived but binds
                // it as ExceptionExpiredUnitDataSet. Both names must stay in step with SetUpReport
                // and with the definition.
                if (_reportData.Tables.IndexOf("GetExceptionReportExpiredUnitReceived") >= 0)
                {
                    expiredUnitDataSource.Name = "ExceptionExpiredUnitDataSet";
                    expiredUnitDataSource.Value = _reportData.Tables["GetExceptionReportExpiredUnitReceived"];
                }
                e.DataSources.Add(expiredUnitDataSource);
            }
            else if (e.ReportPath == "ExceptionLabelMismatch" || e.DataSourceNames[0].ToString() == "ExceptionLabelMismatchDataSet")
            {
                // Several exception branches reuse the local name unitDataSource; each is scoped
                // to its own block, so the names do not clash.
                ReportDataSource unitDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ExceptionReportLabelMismatch") >= 0)
                {
                    unitDataSource.Name = "ExceptionLabelMismatchDataSet";
                    unitDataSource.Value = _reportData.Tables["ExceptionReportLabelMismatch"];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionQuarantine" || e.DataSourceNames[0].ToString() == "ExceptionQuarantineDataSet")
            {
                ReportDataSource unitDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ExceptionReportQuarantine") >= 0)
                {
                    unitDataSource.Name = "ExceptionQuarantineDataSet";
                    unitDataSource.Value = _reportData.Tables["ExceptionReportQuarantine"];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionRemoveFinalUnitStatus" || e.DataSourceNames[0].ToString() == "ExceptionRemoveFinalUnitStatusDataSet")
            {
                ReportDataSource unitDataSource = new ReportDataSource();
                // The table name comes from the ExceptionReportType enum, the same expression
                // SetUpReport tests, so the visibility check and the data lookup stay in step.
                if (_reportData.Tables.IndexOf(ExceptionReportType.ExceptionReportRemoveFinalUnitStatus.ToString()) >= 0)
                {
                    unitDataSource.Name = "ExceptionRemoveFinalUnitStatusDataSet";
                    unitDataSource.Value = _reportData.Tables[ExceptionReportType.ExceptionReportRemoveFinalUnitStatus.ToString()];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionReturnIssuedUnit" || e.DataSourceNames[0].ToString() == "ExceptionReturnIssuedUnitDataSet")
            {
                ReportDataSource unitDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf(ExceptionReportType.ExceptionReportReturnIssuedUnit.ToString()) >= 0)
                {
                    unitDataSource.Name = "ExceptionReturnIssuedUnitDataSet";
                    // Same enum-based naming as the branch above, here for returned issued units.
                    unitDataSource.Value = _reportData.Tables[ExceptionReportType.ExceptionReportReturnIssuedUnit.ToString()];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionUnitAboRh" || e.DataSourceNames[0].ToString() == "ExceptionUnitAboRhDataSet")
            {
                ReportDataSource unitDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ExceptionReportUnitAboRh") >= 0)
                {
                    unitDataSource.Name = "ExceptionUnitAboRhDataSet";
                    unitDataSource.Value = _reportData.Tables["ExceptionReportUnitAboRh"];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionUnitModification" || e.DataSourceNames[0].ToString() == "ExceptionUnitModificationDataSet")
            {
                ReportDataSource unitDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ExceptionReportUnitModification") >= 0)
                {
                    unitDataSource.Name = "ExceptionUnitModificationDataSet";
                    unitDataSource.Value = _reportData.Tables["ExceptionReportUnitModification"];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionUnitSelection" || e.DataSourceNames[0].ToString() == "ExceptionUnitSelectionDataSet")
            {
                ReportDataSource unitDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ExceptionReportUnitSelection") >= 0)
                {
                    unitDataSource.Name = "ExceptionUnitSelectionDataSet";
                    unitDataSource.Value = _reportData.Tables["ExceptionReportUnitSelection"];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionUnitSupply" || e.DataSourceNames[0].ToString() == "ExceptionUnitSupplyDataSet")
            {
                ReportDataSource unitDataSource = new ReportDataSource();
                if (_reportData.Tables.IndexOf("ExceptionReportUnitSupplyForBloodUnit") >= 0)
                {
                    unitDataSource.Name = "ExceptionUnitSupplyDataSet";
                    unitDataSource.Value = _reportData.Tables["ExceptionReportUnitSupplyForBloodUnit"];
                }
                e.DataSources.Add(unitDataSource);
            }
            else if (e.ReportPath == "ExceptionQC" || e.DataSourceNames[0].ToString() == "ExceptionQCDataSet")
            {
                ReportDataSource qCDataSource = new ReportDataSource();
                // Last branch. A subreport matching none of the branches above receives no data
                // source from this handler.
                if (_reportData.Tables.IndexOf("ExceptionReportQC") >= 0)
                {
                    qCDataSource.Name = "ExceptionQCDataSet";
                    qCDataSource.Value = _reportData.Tables["ExceptionReportQC"];
                }
                e.DataSources.Add(qCDataSource);
            }
        }



        /// <summary>
        /// Applies settings the designer does not set. The logo title is derived from the caption,
        /// so "VBECS - Unit History Report" becomes "Unit History Report", overriding the
        /// designer's title. Both help providers point at VBECS.chm in the current working
        /// directory, which can differ from the application base directory used for Reports.dll.
        /// </summary>
        private void SetComponentProperties()
        {
            this.vbecsLogo1.Title = this.Text.Replace("VBECS - ", "");
            this.hlpHelp.HelpNamespace = System.Environment.CurrentDirectory + "\\VBECS.chm";
            this.hlphelpChm.HelpNamespace = System.Environment.CurrentDirectory + "\\VBECS.chm";

            // The help topic for this form comes from the string resources, in addition to the
            // designer's help keyword.
            this.SetThisHelpFile(this, Resources.UC085.FrmUnitDataReport());

            // Configures the viewer's toolbar through a shared helper; the viewer is passed as its
            // base ReportViewer type.
            VbecsReport.SetUpReportButtons(rvBloodUnitHistoryReport as ReportViewer);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // An InvalidOperationException thrown from the viewer's print dialog is swallowed
                // without a message; other exceptions propagate.
                rvBloodUnitHistoryReport.PrintDialog();
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Renders again once the form loads. By then the constructor's SetUpReport has bound
        /// everything, so this render uses the same data and parameters.
        /// </summary>
        private void FrmUnitDataReport_Load(object sender, EventArgs e)
        {
            rvBloodUnitHistoryReport.RefreshReport();
        }

    }


}
