/*
 * Drives FrmTransfusionReactionWorkup against a local PostgreSQL database through the workup's
 * steps: specimen, implicated units, symptoms, serologic tests and finalize/print. Each test
 * object makes its own division code and GUIDs. The constructor inserts a division, a user, a
 * patient, a specimen and an ordered test, and Dispose deletes them and everything the form saved.
 * Workup and SavedUnit seed a reaction at a chosen partial-save stage. Tests reach the form's
 * private controls by reflection through Get and ToolTip, and Click presses a button while a timer
 * answers any message boxes and records their text. Most tests then read partialsaveid and the
 * saved rows back with Sql.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Npgsql;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI;
using renrelio.vbecs.GUI.controls;
using Xunit;

namespace vbecs.Tests
{
    /// <summary>
    /// The transfusion reaction workup screen on workups each test puts in the database. Message boxes are
    /// answered (Yes) by a timer while the test's action runs, and their texts are kept.
    /// </summary>
    [Collection("LogonUser")]
    public class TransfusionReactionWorkupTests : IDisposable
    {
        /// <summary>
        /// Sql opens a new connection with this string for every statement.
        /// </summary>
        private const string Connection = "Host=localhost;Username=vbecs;Password=vbecs;Database=vbecs";
        /// <summary>
        /// "T" plus six hex digits of a new GUID. It is used as the division code, the user id and
        /// the user name, so each test's rows can be found and deleted by that code.
        /// </summary>
        private readonly string _division = "T" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly Guid _patient = Guid.NewGuid(), _orderedTest = Guid.NewGuid(), _reaction = Guid.NewGuid();
        /// <summary>
        /// Transfusion ids in the order Transfusion created them; the serologic test reads the
        /// first one back.
        /// </summary>
        private readonly List<Guid> _transfusions = new List<Guid>();
        /// <summary>
        /// Texts of the message boxes answered by Click, in the order they appeared.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Set by Open and closed by Dispose, so a test that opens the form again replaces it here.
        /// </summary>
        private FrmTransfusionReactionWorkup _form;

        public TransfusionReactionWorkupTests()
        {
            // The ordered test's GUID also serves as its specimen's GUID. It starts with task
            // status 'I', and a completed workup is expected to change it to 'C'.
            Sql("insert into division values (@d, 'Test division', true); insert into vbecsuser (vbecsuserid, username, divisioncode) values (@d, 'Test Tech', @d);" +
                "insert into patient values (@p, 'DOE', 'JOHN'); insert into patientspecimen values (@o, @p, @d, @d);" +
                "insert into orderedtest (orderedtestguid, patientspecimenguid, taskstatuscode, divisioncode) values (@o, @o, 'I', @d)");
            // The user name is set to the division code, which is also the inserted user's id. The
            // "LogonUser" collection keeps tests that change these static values from running
            // together.
            LogonUser.LogonUserName = _division;
            LogonUser.LogonUserDivisionCode = _division;
        }

        public void Dispose()
        {
            if (_form != null) _form.Close();
            // Dependent rows go first, e.g. comments, symptoms and tests before the reaction,
            // transfusions before blood units and the specimen before the patient. The lock on the
            // ordered test is removed too. A statement that matches nothing does no harm, so this
            // works whatever stage a test reached.
            Sql("delete from exceptiontrwunitclericalcheck where patientguid = @p; delete from patienttransfusioncomment where patienttransfusionreactionguid = @r;" +
                "delete from patienttransfusionreactionsymptom where patienttransfusionreactionguid = @r; delete from transfusionreaction where patienttransfusionreactionguid = @r;" +
                "delete from transfusionreactiontest where patienttransfusionreactionguid = @r; delete from patienttransfusionreaction where orderedtestguid = @o; delete from patienttransfusion where patientguid = @p;" +
                "delete from bloodunit where divisioncode = @d; delete from orderedtest where orderedtestguid = @o; delete from patientspecimen where patientguid = @p;" +
                "delete from patient where patientguid = @p; delete from vbecsuser where vbecsuserid = @d; delete from division where divisioncode = @d; delete from rack where divisioncode = @d; delete from lock where lockedrecordguid = @o");
        }

        private object Sql(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(Connection))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("d", _division);
                command.Parameters.AddWithValue("p", _patient);
                command.Parameters.AddWithValue("o", _orderedTest);
                command.Parameters.AddWithValue("r", _reaction);
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("v" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>A transfused unit of the patient; returns the transfusion.</summary>
        private Guid Transfusion(string unitId, string start)
        {
            // Inserts an 'O Pos' unit in this division and the patient's transfusion of it in
            // 'ICU'. Within one command, @v0 is the unit id in both inserts and @v3 is cast to
            // timestamp.
            Guid unit = Guid.NewGuid(), transfusion = Guid.NewGuid();
            Sql("insert into bloodunit (bloodunitguid, eyereadableunitid, aborh, divisioncode) values (@v0, @v1, 'O Pos', @d);" +
                "insert into patienttransfusion values (@v2, @p, @v0, @v3::timestamp, null, 'ICU')", unit, unitId, transfusion, start);
            _transfusions.Add(transfusion);
            return transfusion;
        }

        /// <summary>
        /// Seeds the reaction row at the given stage, with the stage stored as its integer value.
        /// The one flag fills two adjacent columns.
        /// </summary>
        private void Workup(PatientTransfusionPartialSaveId saved, bool specimensNotAvailable = false)
        {
            Sql("insert into patienttransfusionreaction values (@r, @o, @p, @v0, @v1, @v1, null)", (int)saved, specimensNotAvailable);
        }

        private FrmTransfusionReactionWorkup Open()
        {
            // The OrderedTest is built from this test's ordered test id. DoEvents lets the
            // messages queued by Show run before the test reads any control.
            _form = new FrmTransfusionReactionWorkup(new OrderedTest(_orderedTest));
            _form.Show();
            Application.DoEvents();
            return _form;
        }

        private T Get<T>(string name)
        {
            // Reads a private instance field of the form by name. A misspelled name makes GetField
            // return null, so the call fails with NullReferenceException.
            return (T)typeof(FrmTransfusionReactionWorkup).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
        }

        /// <summary>Hovers the button and returns the tooltip it then shows.</summary>
        private string ToolTip(string button)
        {
            VbecsButton vbecsButton = Get<VbecsButton>(button);
            // Raises the protected hover handler, then reads the button's private _toolTip. The
            // tests rely on the hover filling the tooltip text.
            typeof(Control).GetMethod("OnMouseHover", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vbecsButton, new object[] { EventArgs.Empty });
            return ((ToolTip)typeof(VbecsButton).GetField("_toolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vbecsButton)).GetToolTip(vbecsButton);
        }

        /// <summary>Clicks the button, answering each message box (Yes unless told otherwise) and keeping its text.</summary>
        private void Click(string button, DialogResult answer = DialogResult.Yes)
        {
            // A Windows Forms timer ticks on the UI thread. It therefore keeps firing inside the
            // modal loop of a message box while PerformClick has not yet returned.
            Timer answerer = new Timer { Interval = 100 };
            answerer.Tick += (sender, e) =>
            {
                // Every visible form other than the workup form is treated as a message box.
                // ToList copies the list first, because answering a box closes it and changes
                // OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != _form && f.Visible).ToList())
                {
                    // The kept text is all private string fields of the box joined with "|". Tests
                    // compare it with a single resource string.
                    _messages.Add(string.Join("|", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.GetValue(box)).OfType<string>()));
                    // Setting DialogResult on a modal form closes it and makes ShowDialog return
                    // this answer.
                    box.DialogResult = answer;
                }
            };
            answerer.Start();
            Get<Button>(button).PerformClick();
            // Disposing the timer stops further answering. DoEvents then runs whatever the click
            // left queued.
            answerer.Dispose();
            Application.DoEvents();
        }

        /// <summary>Identifies the unit, answers the bag questions and adds it.</summary>
        private void AddUnit(string unitId, bool returned, bool clericalChecksOk = true, int comment = 0, string details = "")
        {
            // Sets the unit id first, as the bag questions depend on it. Hemolysis index 1 and the
            // clerical check are only set for a returned bag.
            Get<TextBox>("txtUnitID").Text = unitId;
            (returned ? Get<RadioButton>("rdoBloodBagReturned") : Get<RadioButton>("rdoBloodBagNotReturned")).Checked = true;
            if (returned)
            {
                Get<ComboBox>("cmbUnitHemolysis").SelectedIndex = 1;
                (clericalChecksOk ? Get<RadioButton>("rdoBagCheckOK") : Get<RadioButton>("rdoBagCheckFail")).Checked = true;
            }
            // A comment is only given when the bag is not returned or its checks failed. For
            // example, AddUnit("10", false, comment: 0) selects not-returned comment 0 with empty
            // details.
            if (!clericalChecksOk || !returned)
            {
                Get<ComboBox>(returned ? "cmbBagComment" : "cmbBagNotReturnedComment").SelectedIndex = comment;
                Get<TextBox>(returned ? "txtBagComment" : "txtBagNotReturnedComment").Text = details;
            }
            Click("btnAddUnit");
        }

        private long Count(string table, string where)
        {
            // count(*) comes back as a 64-bit integer, hence the long cast. Because Sql binds the
            // usual parameters, where may use @p and the like.
            return (long)Sql("select count(*) from " + table + " where " + where);
        }

        [Fact]
        public void ImplicatedUnits_DetailPanelNamesWhatAddUnitStillNeeds()
        {
            Transfusion("W0001", "2026-12-01 08:00");
            Workup(PatientTransfusionPartialSaveId.SpecimenSaved);
            Open();
            Get<RadioButton>("rdoImplicatedUnitsIdentified").Checked = true;
            // Before a unit id is typed, the Add button's tooltip names the missing unit id.
            Assert.Contains(Tooltips.UC021.ImplicatedUnitID().ResString, ToolTip("btnAddUnit"));

            // The id is typed in lower case, and the details group must still become enabled.
            Get<TextBox>("txtUnitID").Text = "w0001";
            Assert.True(Get<GroupBox>("grpUnitDetails").Enabled);
            Assert.Contains(Tooltips.UC021.ImplicatedUnitBagReturned().ResString, ToolTip("btnAddUnit"));
            Get<RadioButton>("rdoBloodBagReturned").Checked = true;
            string missing = ToolTip("btnAddUnit");
            Assert.Contains(Tooltips.UC021.ImplicatedUnitHemolysis().ResString, missing);
            Assert.Contains(Tooltips.UC021.ImplicatedUnitClericalChecks().ResString, missing);

            // Once the bag is marked returned, the tooltip lists both hemolysis and clerical
            // checks as missing, so both are answered here.
            Get<ComboBox>("cmbUnitHemolysis").SelectedIndex = 0;
            Get<RadioButton>("rdoBagCheckOK").Checked = true;
            // Index 2 is OTHER. With the checks OK, details are optional, so the label has no
            // asterisk.
            Get<ComboBox>("cmbBagComment").SelectedIndex = 2;   // OTHER
            Assert.Equal("Details", Get<Label>("lblBagDetails").Text);
            // A failed check makes both comment and details required. The tooltip then names only
            // the missing comment, with one trailing newline.
            Get<RadioButton>("rdoBagCheckFail").Checked = true;
            Assert.Equal("Comment*", Get<Label>("lblBagComment").Text);
            Assert.Equal("Details*", Get<Label>("lblBagDetails").Text);
            Assert.False(Get<VbecsButton>("btnAddUnit").EnabledButton);
            Assert.Equal(Tooltips.UC021.BagClericalCheckFailComment().ResString + "\n", ToolTip("btnAddUnit"));

            // Filling in the comment is enough to enable Add and switch its tooltip to the
            // OK-to-save text.
            Get<TextBox>("txtBagComment").Text = "torn label";
            Assert.True(Get<VbecsButton>("btnAddUnit").EnabledButton);
            Assert.Equal(Tooltips.Common.OKToSave().ResString, ToolTip("btnAddUnit"));
        }

        [Fact]
        public void ImplicatedUnits_ListColoursSortingAndOkTooltip()
        {
            Transfusion("W0002", "2026-12-01 08:00");
            // Ids "10" and "9" together with "W0002" test the mixed sort: numbers come before text
            // and are ordered by value, so 9 sorts before 10.
            Transfusion("10", "2026-12-02 08:00");
            Transfusion("9", "2026-12-03 08:00");
            Workup(PatientTransfusionPartialSaveId.SpecimenSaved);
            Open();
            Assert.Contains(Tooltips.UC021.ImplicatedUnits().ResString, ToolTip("btnUnitsOK"));
            Get<RadioButton>("rdoImplicatedUnitsIdentified").Checked = true;
            AddUnit("W0002", true);
            AddUnit("10", false, comment: 0);
            AddUnit("9", false, comment: 1);
            ListView list = Get<ListView>("lvImplicatedUnits");
            // Units added to the list start out checked.
            Assert.Equal(3, list.CheckedItems.Count);

            list.Items[0].Checked = false;
            // An unchecked row turns grey, and checking it again restores the normal text colour.
            Assert.Equal(Color.FromKnownColor(KnownColor.GrayText), list.Items[0].ForeColor);
            list.Items[1].Checked = false;
            list.Items[2].Checked = false;
            // With no unit checked, OK is disabled and its tooltip asks for an implicated unit.
            Assert.False(Get<VbecsButton>("btnUnitsOK").EnabledButton);
            Assert.Contains(Tooltips.UC021.IndicateImplicatedUnit().ResString, ToolTip("btnUnitsOK"));
            list.Items[2].Checked = true;
            Assert.Equal(Color.FromKnownColor(KnownColor.ControlText), list.Items[2].ForeColor);
            Assert.Equal(Tooltips.Common.OKToSave().ResString, ToolTip("btnUnitsOK"));

            // Sub-item 4 holds the unit id. The first sort is ascending; a second sort on the same
            // column puts W0002 first.
            ColumnClickSorter.ColumnClickHandler(list, new ColumnClickEventArgs(4), true, ColumnClickSorter.ColumnSortType.StringNumberMix);
            Assert.Equal(new[] { "9", "10", "W0002" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[4].Text));
            // Sorting moves the check marks with their rows, so only "9" stays checked.
            Assert.Equal(new[] { "9" }, list.CheckedItems.Cast<ListViewItem>().Select(i => i.SubItems[4].Text));
            ColumnClickSorter.ColumnClickHandler(list, new ColumnClickEventArgs(4), true, ColumnClickSorter.ColumnSortType.StringNumberMix);
            Assert.Equal("W0002", list.Items[0].SubItems[4].Text);
        }

        [Fact]
        public void ImplicatedUnits_SaveStoresCheckedUnitsCommentsAndClericalExceptions()
        {
            Guid returned = Transfusion("W0003", "2026-12-01 08:00");
            Guid notReturned = Transfusion("W0004", "2026-12-02 08:00");
            Guid excluded = Transfusion("W0005", "2026-12-03 08:00");
            Workup(PatientTransfusionPartialSaveId.SpecimenSaved);
            Open();
            Get<RadioButton>("rdoImplicatedUnitsIdentified").Checked = true;
            // W0003 is returned with failed checks and an OTHER comment, and W0004 is not returned
            // with an OTHER comment. W0005 is added and then unchecked, so it must not be stored.
            AddUnit("W0003", true, clericalChecksOk: false, comment: 2, details: "torn label");
            AddUnit("W0004", false, comment: 2, details: "left on ward");
            AddUnit("W0005", true);
            Get<ListView>("lvImplicatedUnits").Items[2].Checked = false;
            Click("btnUnitsOK");

            // Saving the unit list advances the stage to 2.
            Assert.Equal(2, (int)Sql("select partialsaveid from patienttransfusionreaction where patienttransfusionreactionguid = @r"));
            Assert.False((bool)Sql("select bagclericalchecksokindicator from transfusionreaction where patienttransfusionguid = @v0", returned));
            Assert.False((bool)Sql("select bagreturnedindicator from transfusionreaction where patienttransfusionguid = @v0", notReturned));
            Assert.Equal(0, Count("transfusionreaction", "patienttransfusionguid = '" + excluded + "'"));
            // A failed clerical check is stored under category TC and a bag that was not returned
            // under TB.
            Assert.Equal("TC torn label", Sql("select commentcategorycode || ' ' || patienttransfusioncommenttext from patienttransfusioncomment where patienttransfusionguid = @v0", returned));
            Assert.Equal("TB left on ward", Sql("select commentcategorycode || ' ' || patienttransfusioncommenttext from patienttransfusioncomment where patienttransfusionguid = @v0", notReturned));
            // Only the unit with failed checks gets an exception row, holding its id and "OTHER: "
            // plus the details.
            Assert.Equal("W0003 OTHER: torn label", Sql("select eyereadableunitid || ' ' || exceptioncomment from exceptiontrwunitclericalcheck where patientguid = @p"));
            // After saving, the form moves to the symptoms tab and locks the implicated-units
            // choice.
            Assert.Same(Get<TabPage>("pageSymptoms"), Get<TabControl>("tabWorkup").SelectedTab);
            Assert.False(Get<RadioButton>("rdoImplicatedUnitsIdentified").Enabled);
        }

        [Fact]
        public void ImplicatedUnits_ABagAnsweredNotReturnedKeepsNoClericalCommentOrException()
        {
            Guid transfusion = Transfusion("W0009", "2026-12-01 08:00");
            Workup(PatientTransfusionPartialSaveId.SpecimenSaved);
            Open();
            Get<RadioButton>("rdoImplicatedUnitsIdentified").Checked = true;
            // The returned path is started with a failed check and a comment, then AddUnit answers
            // "not returned". Only the TB comment may remain, and no clerical exception may be
            // stored.
            Get<TextBox>("txtUnitID").Text = "W0009";
            Get<RadioButton>("rdoBloodBagReturned").Checked = true;
            Get<RadioButton>("rdoBagCheckFail").Checked = true;
            Get<ComboBox>("cmbBagComment").SelectedIndex = 0;
            AddUnit("W0009", false, comment: 1);
            Click("btnUnitsOK");
            Assert.Equal("TB", Sql("select string_agg(commentcategorycode, ',') from patienttransfusioncomment where patienttransfusionguid = @v0", transfusion));
            Assert.Equal(0, Count("exceptiontrwunitclericalcheck", "patientguid = @p"));
        }

        [Fact]
        public void ImplicatedUnits_NoneIdentifiedSavesAnEmptyList()
        {
            // A transfusion exists, yet choosing "no implicated units" stores no unit rows. It
            // asks for confirmation exactly once.
            Transfusion("W0006", "2026-12-01 08:00");
            Workup(PatientTransfusionPartialSaveId.SpecimenSaved);
            Open();
            Get<RadioButton>("rdoNoImplicatedUnitsIdentified").Checked = true;
            Click("btnUnitsOK");
            Assert.Equal(2, (int)Sql("select partialsaveid from patienttransfusionreaction where patienttransfusionreactionguid = @r"));
            Assert.Equal(0, Count("transfusionreaction", "patienttransfusionreactionguid = @r"));
            Assert.Equal(ConfMsg.Common.OKToSave("implicated unit").ResString, _messages.Single());
        }

        /// <summary>A saved implicated unit whose bag failed the clerical checks, with its comment.</summary>
        private void SavedUnit(Guid transfusion)
        {
            Sql("insert into transfusionreaction values (gen_random_uuid(), @r, @v0, true, 'G', false, null);" +
                "insert into patienttransfusioncomment values (gen_random_uuid(), @r, @v0, null, 'smudged', 'TC', null)", transfusion);
        }

        [Fact]
        public void Symptoms_SaveStoresThemAndOpensSerologicTestsForEntry()
        {
            SavedUnit(Transfusion("W0007", "2026-12-01 08:00"));
            Workup(PatientTransfusionPartialSaveId.ImplicatedUnitListSaved);
            Open();
            Assert.Same(Get<TabPage>("pageSymptoms"), Get<TabControl>("tabWorkup").SelectedTab);
            Assert.Contains(Tooltips.UC021.IndicateSymptoms().ResString, ToolTip("btnSymptomsOK"));
            Get<RadioButton>("rdoSymptomsIdentified").Checked = true;
            CheckedListBox symptoms = Get<CheckedListBox>("clbSymptoms");
            // Item 0 is Fever, as the saved "Fever,Other" shows. Checking "Other" makes the
            // details required and disables OK until they are filled in.
            symptoms.SetItemChecked(0, true);
            symptoms.SetItemChecked(symptoms.Items.IndexOf("Other"), true);
            Assert.Equal("Other Details*", Get<Label>("lblSymptomDetails").Text);
            Assert.False(Get<VbecsButton>("btnSymptomsOK").EnabledButton);
            Assert.Contains(Tooltips.UC021.FreeTextSymptom().ResString, ToolTip("btnSymptomsOK"));
            Get<TextBox>("txtSymptomDetails").Text = "rash on arms";
            Assert.True(Get<VbecsButton>("btnSymptomsOK").EnabledButton);
            Click("btnSymptomsOK");

            // Saving symptoms advances the stage to 3. The free-text details are stored as a T4
            // comment on the reaction.
            Assert.Equal(3, (int)Sql("select partialsaveid from patienttransfusionreaction where patienttransfusionreactionguid = @r"));
            Assert.Equal("Fever,Other", Sql("select string_agg(s.symptomtext, ',' order by s.symptomid) from patienttransfusionreactionsymptom p join transfusionreactionsymptom s using (symptomid) where p.patienttransfusionreactionguid = @r"));
            Assert.Equal("rash on arms", Sql("select patienttransfusioncommenttext from patienttransfusioncomment where commentcategorycode = 'T4' and patienttransfusionreactionguid = @r"));
            Assert.Same(Get<TabPage>("pageSerolgicTests"), Get<TabControl>("tabWorkup").SelectedTab);
            // The serologic tests tab opens ready for entry, with no test checked and the
            // logged-on user's name as the tester. Finalize stays disabled.
            Assert.True(Get<VbecsButton>("btnTestsOK").EnabledButton);
            Assert.False(Get<CheckBox>("cbABORh").Checked);
            Assert.Equal("Test Tech", Get<ComboBox>("cmbTestedBy").Text);
            Assert.False(Get<VbecsButton>("btnFinalizePrint").EnabledButton);
        }

        [Fact]
        public void Symptoms_WithNothingToTestTheWorkupCompletesAtOnce()
        {
            // With no transfused units and specimens not available, there is nothing to test.
            // Saving "no symptoms" therefore jumps to stage 4 and completes the ordered test.
            Workup(PatientTransfusionPartialSaveId.ImplicatedUnitListSaved, specimensNotAvailable: true);
            Open();
            Get<RadioButton>("rdoNoSymptomsIdentified").Checked = true;
            Click("btnSymptomsOK");
            Assert.Equal(4, (int)Sql("select partialsaveid from patienttransfusionreaction where patienttransfusionreactionguid = @r"));
            Assert.Equal("C", Sql("select taskstatuscode from orderedtest where orderedtestguid = @o"));
            Assert.True(Get<VbecsButton>("btnFinalizePrint").EnabledButton);
            Assert.False(Get<VbecsButton>("btnTestsOK").EnabledButton);
            Assert.True(Get<Label>("lblCompleteMessage4").Visible);
        }

        [Fact]
        public void Reopening_ShowsEachSavedStepReadOnly()
        {
            Guid transfusion = Transfusion("W0008", "2026-12-01 08:00");
            SavedUnit(transfusion);
            Workup(PatientTransfusionPartialSaveId.SymptomsSaved);
            // Symptom 2 is seeded directly; the form is expected to list it as Chills.
            Sql("insert into patienttransfusionreactionsymptom values (@r, 2); insert into patienttransfusioncomment values (gen_random_uuid(), @r, null, null, 'itching', 'T4', null)");
            Open();
            // At the symptoms-saved stage, all four step tabs are present.
            Assert.Equal(new[] { "Specimen", "Implicated Units", "Symptoms", "Serologic Tests" }, Get<TabControl>("tabWorkup").TabPages.Cast<TabPage>().Select(p => p.Text));
            ListView list = Get<ListView>("lvImplicatedUnits");
            Assert.Equal("W0008", list.CheckedItems.Cast<ListViewItem>().Single().SubItems[4].Text);
            // Saved units are read-only, so unchecking the row does not stick.
            list.Items[0].Checked = false;
            Assert.True(list.Items[0].Checked);
            Get<TabControl>("tabWorkup").SelectedTab = Get<TabPage>("pageImplicatedUnits");
            // Selecting the saved row fills the details from the stored unit and its TC comment,
            // but leaves them disabled.
            list.Items[0].Selected = true;
            Assert.True(Get<RadioButton>("rdoBagCheckFail").Checked);
            Assert.Equal("smudged", Get<TextBox>("txtBagComment").Text);
            Assert.False(Get<GroupBox>("grpUnitDetails").Enabled);
            Assert.False(Get<VbecsButton>("btnUnitsOK").Enabled);
            Assert.Equal(new[] { "Chills" }, Get<CheckedListBox>("clbSymptoms").CheckedItems.Cast<string>());
            Assert.Equal("itching", Get<TextBox>("txtSymptomDetails").Text);
            Assert.True(Get<TextBox>("txtSymptomDetails").ReadOnly);
            Assert.False(Get<VbecsButton>("btnSymptomsOK").Enabled);
        }

        [Fact]
        public void Save_MeetingAChangedRowVersionShowsTheMessageAndMarksTheOkButtons()
        {
            Workup(PatientTransfusionPartialSaveId.SpecimenSaved);
            Open();
            Get<RadioButton>("rdoNoImplicatedUnitsIdentified").Checked = true;
            // Changing the row behind the open form makes the save meet a changed row version. The
            // stage must then stay at 1.
            Sql("update patienttransfusionreaction set lastupdateuser = 'someone else' where patienttransfusionreactionguid = @r");
            Click("btnUnitsOK");
            Assert.Equal(SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation().ResString, _messages.Last());
            Assert.Equal(1, (int)Sql("select partialsaveid from patienttransfusionreaction where patienttransfusionreactionguid = @r"));
            // Every OK button is flagged with the row-version error, and Add's neighbour OK shows
            // it as its tooltip.
            Assert.True(new[] { "btnUnitsOK", "btnSpecimenOK", "btnSymptomsOK", "btnTestsOK" }.All(b => Get<VbecsButton>(b).RowVersionException));
            Assert.Equal(SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation().ResString, ToolTip("btnUnitsOK"));
        }

        [Fact]
        public void Specimen_ANewOrderSavesTheIndicatorsCreatesTheWorkupAndOpensImplicatedUnits()
        {
            // No reaction row exists yet, so the form opens on the specimen step with both
            // indicators editable.
            Open();
            Assert.Same(Get<TabPage>("pageSpecimen"), Get<TabControl>("tabWorkup").SelectedTab);
            Assert.True(Get<CheckBox>("cbPreSpecimenNotAvailable").Enabled && Get<VbecsButton>("btnSpecimenOK").EnabledButton);
            Get<CheckBox>("cbPostSpecimenNotAvailable").Checked = true;
            Click("btnSpecimenOK");
            Assert.Equal(ConfMsg.Common.OKToSave("specimen").ResString, _messages.Single());
            // The patient GUID is appended and then removed from the text. The comparison
            // therefore fails if the new row belongs to a different patient; what remains is stage
            // 1, pre False, post True.
            Assert.Equal("1 False True", Sql("select partialsaveid || ' ' || initcap(prespecimennotavailableindicator::text) || ' ' || initcap(postspecimennotavailableindicator::text) || ' ' || patientguid from patienttransfusionreaction where orderedtestguid = @o").ToString().Replace(" " + _patient, ""));
            Assert.Same(Get<TabPage>("pageImplicatedUnits"), Get<TabControl>("tabWorkup").SelectedTab);
            Assert.True(Get<RadioButton>("rdoImplicatedUnitsIdentified").Enabled);

            // Reopening shows the saved specimen step read-only and marked complete.
            _form.Close();
            Open();
            Get<TabControl>("tabWorkup").SelectedTab = Get<TabPage>("pageSpecimen");
            Assert.True(Get<CheckBox>("cbPostSpecimenNotAvailable").Checked);
            Assert.False(Get<CheckBox>("cbPostSpecimenNotAvailable").Enabled || Get<VbecsButton>("btnSpecimenOK").Enabled);
            Assert.True(Get<Label>("lblCompleteMessage1").Visible);
        }

        [Fact]
        public void SerologicTests_CheckedTestsAndEachUnitsCrossmatchAreStoredAndShownReadOnly()
        {
            // Keeps the transfused unit's GUID, which the XM result must be stored against.
            Guid unit = (Guid)Sql("select bloodunitguid from patienttransfusion where patienttransfusionguid = @v0", Transfusion("W0010", "2026-12-01 08:00"));
            SavedUnit(_transfusions[0]);
            Workup(PatientTransfusionPartialSaveId.SymptomsSaved);
            Sql("insert into rack values (@d, 'R7')");
            Open();
            Assert.Contains("Test Tech", Get<ComboBox>("cmbTestedBy").Items.Cast<string>());
            Assert.Equal(new[] { "R7" }, Get<ComboBox>("cmbRack").Items.Cast<string>());
            // Interpretation boxes are enabled only for checked tests; DAT stays unchecked and
            // disabled.
            Assert.False(Get<ComboBox>("cmbPreABSInterp").Enabled);
            Get<CheckBox>("cbABS").Checked = true;
            Assert.True(Get<ComboBox>("cmbPreABSInterp").Enabled);
            Assert.False(Get<CheckBox>("cbDAT").Checked || Get<ComboBox>("cmbPreDATInterp").Enabled);
            Get<ComboBox>("cmbPostABSInterp").SelectedItem = "Pos";
            Get<CheckBox>("cbAutomatedInstrument").Checked = true;
            Assert.True(Get<GroupBox>("grpAutomatedInstrument").Enabled);
            Get<TextBox>("txtInstrumentName").Text = "Echo";
            Get<ComboBox>("cmbRack").Text = "R7";
            Get<CheckBox>("cbXM").Checked = true;
            ((ComboBox)Get<Panel>("pnlPostXM").Controls[0]).SelectedItem = "Incompatible";
            Get<ComboBox>("cmbTestComment").SelectedIndex = 2;
            Get<TextBox>("txtTestDetails").Text = "weak";
            Click("btnTestsOK");

            // Tests are ordered by name, ABS before XM. A missing pre-transfusion result is shown
            // as empty through coalesce.
            Assert.Equal("ABS /Pos Test Tech R7 Echo;XM /Incompatible Test Tech R7 Echo", Sql("select string_agg(testname || ' ' || coalesce(pretransfusioninterp, '') || '/' || posttransfusioninterp || ' ' || testedby || ' ' || rackname || ' ' || instrumentname, ';' order by testname) from transfusionreactiontest where patienttransfusionreactionguid = @r"));
            Assert.Equal(unit, Sql("select bloodunitguid from transfusionreactiontest where testname = 'XM' and patienttransfusionreactionguid = @r"));
            // Stage 4, the ordered test completed and the test details stored as a TS comment.
            Assert.Equal("4 C weak", Sql("select partialsaveid || ' ' || taskstatuscode || ' ' || c.patienttransfusioncommenttext from patienttransfusionreaction r join orderedtest using (orderedtestguid) join patienttransfusioncomment c using (patienttransfusionreactionguid) where c.commentcategorycode = 'TS' and r.orderedtestguid = @o"));
            // The same read-only, completed state is checked right after saving and again after
            // reopening the form.
            foreach (bool reopened in new[] { false, true })
            {
                if (reopened) { _form.Close(); Open(); }
                Assert.True(Get<CheckBox>("cbABS").Checked && Get<CheckBox>("cbXM").Checked && !Get<CheckBox>("cbABORh").Checked);
                Assert.Equal("Pos", Get<ComboBox>("cmbPostABSInterp").Text);
                Assert.Equal("Incompatible", ((ComboBox)Get<Panel>("pnlPostXM").Controls[0]).Text);
                Assert.Equal("OTHER", Get<ComboBox>("cmbTestComment").Text);
                Assert.False(Get<VbecsButton>("btnTestsOK").EnabledButton || Get<ComboBox>("cmbPostABSInterp").Enabled);
                Assert.True(Get<VbecsButton>("btnFinalizePrint").EnabledButton && Get<Label>("lblCompleteMessage4").Visible);
            }
        }

        [Fact]
        public void FinalizePrint_PrintsTheCompletedWorkup()
        {
            Guid transfusion = Transfusion("W0011", "2026-12-01 08:00");
            SavedUnit(transfusion);
            Workup(PatientTransfusionPartialSaveId.Complete);
            Sql("insert into patienttransfusionreactionsymptom values (@r, 1); insert into transfusionreactiontest values (@r, null, 'DAT', 'Neg', 'Pos', '2026-12-02 10:00', 'Test Tech', null, null, null)");
            Open();
            // The report is built directly from the reaction. Tables 1 to 3 hold the units, the
            // symptoms and the tests.
            System.Data.DataSet report = new PatientTransfusionReaction(new OrderedTest(_orderedTest)).GetWorkupReport();
            Assert.Equal("W0011 returned Gross hemolysis failed smudged", string.Join(" ", report.Tables[1].Rows[0].ItemArray));
            Assert.Equal("Fever", report.Tables[2].Rows[0][0]);
            // The seeded test has a null second column, which joins as an empty item and gives the
            // double space.
            Assert.Equal("DAT  Neg Pos", string.Join(" ", report.Tables[3].Rows[0].ItemArray.Take(4)));
            // The recorder is set as the static print controller and cleared in finally, so
            // printing in other tests is unaffected even if this click throws.
            UnitHistoryReportTests.PageRecorder printer = new UnitHistoryReportTests.PageRecorder();
            ReportViewer.PrintController = printer;
            try
            {
                Click("btnFinalizePrint");
            }
            finally
            {
                ReportViewer.PrintController = null;
            }
            // Exactly one page is printed, with marks on it, and no message box appears.
            Assert.True(printer.Pages.Single().Darkened > 0);
            Assert.Empty(_messages);
        }

        [Fact]
        public void Closing_AnUnsavedStepAsks_NoKeepsTheForm_YesCloses_ASavedStepClosesWithoutAsking()
        {
            Workup(PatientTransfusionPartialSaveId.SpecimenSaved);
            Open();
            Get<RadioButton>("rdoNoImplicatedUnitsIdentified").Checked = true;
            // Answering No to the close-without-saving question keeps the form open.
            Click("btnClose", DialogResult.No);
            Assert.True(_form.Visible);
            Click("btnUnitsOK");
            // Once the step is saved, Close does not ask and the form is disposed.
            Click("btnClose");
            Assert.True(_form.IsDisposed);

            Open();
            // On the reopened form the symptoms step has an unsaved answer, so Close asks again;
            // Yes closes it.
            Get<RadioButton>("rdoNoSymptomsIdentified").Checked = true;
            Click("btnClose");
            Assert.True(_form.IsDisposed);
            string closeWithoutSaving = ConfMsg.Common.CloseWithoutSaving().ResString;
            // The messages arrive in this order: the close question, the save confirmation, then
            // the close question again.
            Assert.Equal(new[] { closeWithoutSaving, ConfMsg.Common.OKToSave("implicated unit").ResString, closeWithoutSaving }, _messages);
        }
    }
}
