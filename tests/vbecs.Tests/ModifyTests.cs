/*
 * Calls private helpers of BaseModifyMainForm by reflection against rows that the constructor
 * inserts under a fresh division code and that Dispose deletes again. Helpers that open dialogs
 * run inside Answering, whose timer records each dialog's texts in _messages and answers it, so a
 * test can check both the return value and what was shown. Logging on as the T or S user sets the
 * form's user, and the VistALink tests swap the shared broker and start a StandInVistAServer on
 * the configured port.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Npgsql;
using renrelio.vbecs.BOL;
using renrelio.vbecs.BOL.Models;
using renrelio.vbecs.BOL.Models.Modify;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI;
using VBECS.Shared.AppServices;
using VBECS.Shared.Services;
using VistALinkServer;
using Xunit;

namespace vbecs.Tests
{
    /// <summary>
    /// BaseModifyMainForm's helpers on rows each test inserts; a timer answers dialogs and keeps their texts.
    /// </summary>
    [Collection("LogonUser")]
    public class ModifyTests : IDisposable
    {
        private const string Connection = "Host=localhost;Username=vbecs;Password=vbecs;Database=vbecs";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own seven-character
        /// division code, and every inserted row hangs off it or off the GUIDs below.
        /// </summary>
        private readonly string _division = "M" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly Guid _unit = Guid.NewGuid(), _product = Guid.NewGuid(), _target1 = Guid.NewGuid(), _target2 = Guid.NewGuid(), _supplier = Guid.NewGuid();
        /// <summary>
        /// A fixed expiry gives the date test a known base; it asks for this date minus one day,
        /// plus two days and plus five days.
        /// </summary>
        private readonly DateTime _expires = new DateTime(2027, 3, 10);
        /// <summary>
        /// Texts of the dialogs that Answering has answered, in the order they appeared.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        private readonly BaseModifyMainForm _form = new BaseModifyMainForm();

        public ModifyTests()
        {
            // Target 1 is linked twice (OPEN and CLOSED) and target 2 once, so the target test can
            // check that each product is listed once. The unit and product GUIDs are reused as
            // equipment and supply keys, and the antigen rows give K, C and E the values 0, 1 and
            // 2.
            Sql("insert into division values (@d, 'Test division', true);" +
                "insert into vbecsuser (vbecsuserid, username, divisioncode, userroleid) values (@d || 'T', 'Tech', @d, 1), (@d || 'S', 'Supervisor', @d, 5);" +
                "insert into producttype values (@d, 'Red Blood Cells');" +
                "insert into bloodproduct values (@p, 'E0291', 'RBC', @d), (@t1, 'E0400', 'WASHED RBC', @d), (@t2, 'E0600', 'IRR RBC', @d);" +
                "insert into producttarget values (@p, @t1, 'OPEN'), (@p, @t1, 'CLOSED'), (@p, @t2, 'CLOSED');" +
                "insert into localsupplier values (@s, 'Test Blood Center', '7654321');" +
                "insert into bloodunit (bloodunitguid, eyereadableunitid, divisioncode, bloodproductguid, barcodetype, unitexpirationdate, localsupplierguid)" +
                " values (@u, 'W0000 26 ' || @d, @d, @p, 'ISBT128', @e, @s);" +
                "insert into bloodunitantigen values (@u, 'K', 0), (@u, 'C', 1), (@u, 'E', 2);" +
                "insert into equipment values (@u, 'SN-1', 'Cell washer', 'Acme', 'W1'); insert into bloodunitequipment values (@u, @u);" +
                "insert into supply values (@u, 'LOT-A', 'Saline', 'Acme', '2027-06-30'), (@p, 'LOT-B', 'Bag', 'Acme', '2028-01-31');" +
                "insert into bloodunitsupply values (@u, @u), (@u, @p)");
        }

        /// <summary>
        /// Children are deleted before their parents; localsupplierbloodproduct is cleared too,
        /// because the activation test adds a row there.
        /// </summary>
        public void Dispose()
        {
            _form.Dispose();
            Sql("delete from bloodunitsupply where bloodunitguid = @u; delete from supply where supplyguid in (@u, @p);" +
                "delete from bloodunitequipment where bloodunitguid = @u; delete from equipment where equipmentguid = @u;" +
                "delete from bloodunitantigen where bloodunitguid = @u; delete from bloodunit where bloodunitguid = @u;" +
                "delete from localsupplierbloodproduct where localsupplierguid = @s; delete from localsupplier where localsupplierguid = @s;" +
                "delete from producttarget where bloodproductguid = @p; delete from bloodproduct where producttypecode = @d;" +
                "delete from producttype where producttypecode = @d; delete from vbecsuser where divisioncode = @d; delete from division where divisioncode = @d");
        }

        [Fact]
        public void ListViews_ShowPosOnlyFor1_TheEquipmentChecked_AndNoSupplyForAnEmptyLotNumber()
        {
            ListView antigens = new ListView(), equipment = new ListView(), supply = new ListView(), supplies = new ListView();
            Call("PopulateAntigenListview", antigens, GetAntigenTypingForConsistencyCheckDao.GetAntigenTyping(_unit));
            Call("PopulateEquipmentList", equipment, Equipment.GetEquipmentForBloodUnit(_unit));
            // Sorting by lot number makes index 1 the LOT-B supply used below.
            List<Supply> unitSupplies = Supply.GetSuppliesForBloodUnit(_unit).OrderBy(x => x.LotNumber).ToList();
            Call("PopulateSupplies", supplies, unitSupplies);

            Assert.Equal(new[] { "C|POS", "E|NEG", "K|NEG" }, Rows(antigens));
            // The first subitem is the item text, which stays blank; the equipment shows as
            // checked through the item's Checked flag.
            Assert.Equal(new[] { "|SN-1|Cell washer|Acme|W1" }, Rows(equipment));
            Assert.True(equipment.Items[0].Checked);
            Assert.Equal(new[] { "LOT-A|Saline|Acme|06/30/2027", "LOT-B|Bag|Acme|01/31/2028" }, Rows(supplies));

            Call("PopulateSingleSupply", supply, unitSupplies[1]);
            Assert.Equal("LOT-B", supply.Items.Cast<ListViewItem>().Single().Text);
            // A Supply without a lot number clears the list and adds no row.
            Call("PopulateSingleSupply", supply, new Supply());
            Assert.Empty(supply.Items);
        }

        [Fact]
        public void TargetProducts_ListedOnce_ComboSelectsTheUnitsTarget_TextBoxShowsTheFirst_FailureOnTheErrorProvider()
        {
            List<GetTargetProductsDao> targets = GetTargetProductsDao.GetTargetProducts(_product);
            ComboBox combo = new ComboBox();
            TextBox text = new TextBox(), noTargets = new TextBox();

            // Target 1 is listed once despite its two rows, so target 2 sits at index 1 and is
            // selected.
            Call("PopulateTargetProductSelection", combo, noTargets, TargetUnit(_target2), targets);
            Assert.Equal(new[] { "E0400 - WASHED RBC", "E0600 - IRR RBC" }, combo.Items.Cast<object>().Select(x => x.ToString()));
            Assert.Equal(1, combo.SelectedIndex);
            // A unit whose product is Guid.Empty matches no entry and leaves nothing selected.
            Call("PopulateTargetProductSelection", combo, noTargets, TargetUnit(Guid.Empty), targets);
            Assert.Equal(-1, combo.SelectedIndex);

            // The text box shows the first target rather than the unit's own, yet stays empty for
            // a Guid.Empty product.
            Call("PopulateTargetProductSelection", text, noTargets, TargetUnit(_target2), targets);
            Assert.Equal("E0400 - WASHED RBC", text.Text);
            Call("PopulateTargetProductSelection", text, noTargets, TargetUnit(Guid.Empty), targets);
            Assert.Equal("", text.Text);

            // A target unit without unit or product does not throw here; the failure is put on the
            // form's private errError provider.
            Call("PopulateTargetProductSelection", combo, noTargets, new BaseTargetUnit(null, null, _expires), targets);
            Assert.NotEmpty(((ErrorProvider)Field(_form, "errError")).GetError(combo));
        }

        [Fact]
        public void ActivateBloodProduct_IsRefusedToAUserWithoutTheFunction()
        {
            LogOn("T");
            // With the broker cleared, the tech user's refusal is shown as one message and the
            // call returns false.
            VistaLinkConnectionContext.Instance().VistaLinkBroker = null;
            Assert.False(Answering(() => (bool)Call("ActivateBloodProduct", _target1, LocalSupplier.GetLocalSupplier(_supplier), false)));
            Assert.Contains("privileges to edit blood product information", _messages.Single());
        }

        [Fact]
        public void ActivateBloodProduct_FalseWithoutVistALink_ElseTheEditFormsOkActivatesTheProduct()
        {
            LogOn("S");
            // The port is the part after the colon of the VistALink_EndPoint setting; for example
            // "host:9000" gives 9000.
            int port = int.Parse(GlobalContext.Instance().AppSettingsReader.GetValue<string>("VistALink_EndPoint").Split(':')[1]);
            // A fresh broker with no server listening yet makes the first activation return false.
            VistaLinkConnectionContext.Instance().VistaLinkBroker = new RpcBrokerInteractive();
            LocalSupplier supplier = LocalSupplier.GetLocalSupplier(_supplier);
            Assert.False(Answering(() => (bool)Call("ActivateBloodProduct", _target1, supplier, false)));

            var server = new StandInVistAServer(port, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vista-data.xml"), 30, 3);
            server.Start();
            try
            {
                GlobalContext.Instance().CurrentVbecsUser.CurrentDivisionCode = null;
                // The answer signs in on the VistALink prompt with the two codes and, on any other
                // dialog, ticks its one check box; both dialogs are then closed with OK.
                bool activated = Answering(() => (bool)Call("ActivateBloodProduct", _target1, supplier, false), box =>
                {
                    TextBox[] codes = All<TextBox>(box).ToArray();
                    if (box is DlgVistALinkPrompt) { codes[0].Text = "BBTECH1"; codes[1].Text = "BLOOD1"; }
                    else All<CheckBox>(box).Single().Checked = true;
                    Click(box, "&OK");
                });
                Assert.True(activated);
                Assert.Contains(_messages, m => m.Contains("Test Blood Center"));
                // ExecuteScalar returns the activeindicator of the link row, which has to be true
                // after the edit form's OK.
                Assert.Equal(true, Sql("select activeindicator from localsupplierbloodproduct where localsupplierguid = @s and bloodproductguid = @t1"));
                // An edit form built for an unknown product GUID sets its DialogResult to Abort.
                Assert.Equal(DialogResult.Abort, new FrmBloodProductEdit(Guid.NewGuid(), supplier, false).DialogResult);
            }
            finally
            {
                // Closing the broker and stopping the server in finally frees the port even when
                // an assertion fails.
                VistaLinkConnectionContext.Instance().VistaLinkBroker.Close();
                server.Stop();
            }
        }

        [Fact]
        public void AllowedUnitExpirationDate_TakesADateWithinTheTarget_AsksAnOverrideForALaterOne_RefusesItToAUnauthorisedUser()
        {
            // The exception added here has to be cleared once a date inside the target is
            // accepted.
            BaseTargetUnit target = TargetUnit(_target1);
            target.AddExpirationDateExtensionException(new ExceptionReport(ExceptionType.Code11, "old", "someone"));
            LogOn("S");
            // Expiry minus one day lies within the target, so it comes back unchanged with no
            // dialog.
            Assert.Equal(_expires.AddDays(-1), (DateTime)Call("AllowedUnitExpirationDate", target, _expires.AddDays(-1)));
            Assert.Null(target.ExpirationDateExtensionException);

            bool okEnabledWithoutComment = true;
            // Plus two days needs an override; Cancel keeps the last accepted date, minus one day.
            Assert.Equal(_expires.AddDays(-1), Answering(() => (DateTime)Call("AllowedUnitExpirationDate", target, _expires.AddDays(2)), box => Click(box, "&Cancel")));
            // OK is read before the comment is typed, so okEnabledWithoutComment shows whether OK
            // stays disabled without a comment; after OK, plus two days is kept.
            Assert.Equal(_expires.AddDays(2), Answering(() => (DateTime)Call("AllowedUnitExpirationDate", target, _expires.AddDays(2)), box =>
            {
                okEnabledWithoutComment = All<Button>(box).First(b => b.Text == "&OK").Enabled;
                All<TextBox>(box).Single().Text = "Approved";
                Click(box, "&OK");
            }));
            Assert.False(okEnabledWithoutComment);
            // Two dialogs so far, the cancelled and the approved override; the second carries the
            // later-date text.
            Assert.Equal(2, _messages.Count);
            Assert.Contains("later than the expiration date the modification allows", _messages[1]);
            ExceptionReport exception = target.ExpirationDateExtensionException;
            Assert.Equal(ExceptionType.Code11, Field(exception, "_exceptionType"));
            Assert.Equal("Approved", Field(exception, "_comment"));

            // The tech user asking for plus five days gets no override: the result stays plus two,
            // and so does the unit's date, and a third message says only a supervisor may extend
            // it.
            LogOn("T");
            Assert.Equal(_expires.AddDays(2), Answering(() => (DateTime)Call("AllowedUnitExpirationDate", target, _expires.AddDays(5))));
            Assert.Equal(_expires.AddDays(2), target.NewUnit.BloodUnitMedia.UnitExpirationDate);
            Assert.Contains("Only a supervisor may extend it.", _messages[2]);
        }

        [Fact]
        public void CrossmatchGrid_ShadesIsInTheImmediatePhase_IatInTheAntiglobulinPhase_AndCcWhiteOnlyWhenTheCodeSays()
        {
            DataTable rows = new DataTable("Crossmatch");
            // Ten text columns C0 to C9; each row puts the phase in C9 and the tested codes in C3
            // and C6, with fixed text in the other cells.
            for (int i = 0; i < 10; i++)
                rows.Columns.Add("C" + i);
            // phase, column 3, column 6
            foreach (string[] f in new[] { "1,0,", "2,0,", "3,0,0", "3,2,", "3,0,1" }.Select(r => r.Split(',')))
                rows.Rows.Add("U", "0", "C", f[1], "C", "", f[2], "C", "", f[0]);
            using (Form form = Examples.CrossmatchGridExample.CreateForm(rows))
            {
                form.Show();
                DataGrid grid = All<DataGrid>(form).Single();
                CurrencyManager source = (CurrencyManager)form.BindingContext[rows];
                // The column's non-public seven-argument Paint is called directly, so a single
                // cell can be drawn onto a bitmap.
                MethodInfo paint = typeof(DataGridKeyTrapTextBoxColumn).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).First(m => m.Name == "Paint" && m.GetParameters().Length == 7);
                Func<int, int, string> shade = (column, row) =>
                {
                    using (Bitmap bitmap = new Bitmap(40, 10))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        // A red background brush is passed, so a pixel that is neither white nor
                        // light gray is reported by its colour name, such as Red, and not hidden.
                        paint.Invoke(grid.TableStyles[0].GridColumnStyles[column], new object[] { g, new Rectangle(0, 0, 40, 10), source, row, Brushes.Red, Brushes.Black, false });
                        Color c = bitmap.GetPixel(38, 5);
                        return c.ToArgb() == Color.White.ToArgb() ? "W" : c.ToArgb() == Color.LightGray.ToArgb() ? "G" : c.Name;
                    }
                };
                // Each string is one column over rows 0 to 4, which have phases 1, 2, 3, 3, 3.
                // Column 1 "GWWWW" is gray only in phase 1; column 3 is gray only in row 1, phase
                // 2 with code 0; column 5 is gray in rows 1, 3 and 4 but white in row 2, where C6
                // holds 0.
                Assert.Equal(new[] { "GWWWW", "WGWWW", "WGWGG" }, new[] { 1, 3, 5 }.Select(column => string.Concat(Enumerable.Range(0, 5).Select(row => shade(column, row)))));
            }
        }

        private object Sql(string sql)
        {
            using (var connection = new NpgsqlConnection(Connection))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                foreach (var p in new Dictionary<string, object> { { "d", _division }, { "u", _unit }, { "p", _product }, { "t1", _target1 }, { "t2", _target2 }, { "s", _supplier }, { "e", _expires } })
                    command.Parameters.AddWithValue(p.Key, p.Value);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A WinForms timer ticks on the test thread's message loop, which keeps running while a
        /// modal dialog is shown, so the tick can answer dialogs the action opens. Each tick takes
        /// every visible form other than _form that has no DialogResult yet, records its private
        /// string fields and control texts joined by '|', and answers it, by default with OK.
        /// Disposing the timer in finally stops the answering once the action returns or throws.
        /// </summary>
        private T Answering<T>(Func<T> action, Action<Form> answer = null)
        {
            Timer answerer = new Timer { Interval = 100 };
            answerer.Tick += (sender, e) =>
            {
                // Checking for DialogResult.None keeps a dialog that was answered but not yet
                // closed from being recorded twice.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != _form && f.Visible && f.DialogResult == DialogResult.None).ToList())
                {
                    _messages.Add(string.Join("|", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.GetValue(box)).OfType<string>()
                        .Concat(All<Control>(box).Select(c => c.Text))));
                    (answer ?? (b => b.DialogResult = DialogResult.OK))(box);
                }
            };
            answerer.Start();
            try { return action(); }
            finally { answerer.Dispose(); }
        }

        /// <summary>
        /// Finds a non-public instance method of BaseModifyMainForm by name and invokes it on
        /// _form; an exception thrown inside it arrives wrapped in TargetInvocationException.
        /// </summary>
        private object Call(string method, params object[] args) =>
            typeof(BaseModifyMainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, args);

        /// <summary>
        /// Walks the control tree depth first, each control before its children, and keeps those of
        /// type T.
        /// </summary>
        private static IEnumerable<T> All<T>(Control parent) where T : Control =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All<Control>(c))).OfType<T>();

        private static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        private static IEnumerable<string> Rows(ListView listView) =>
            listView.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text)));

        /// <summary>
        /// The text has to match exactly, the mnemonic ampersand included, as in "&amp;OK".
        /// </summary>
        private static void Click(Form form, string text) => All<Button>(form).First(b => b.Text == text).PerformClick();

        /// <summary>
        /// User ids are the division code plus T or S, matching the two users the constructor
        /// inserts.
        /// </summary>
        private void LogOn(string role) => _form.ThisUser = renrelio.vbecs.BOL.VbecsUser.GetVbecsUser(_division + role, _division);

        private BaseTargetUnit TargetUnit(Guid target) => new BaseTargetUnit(new BloodUnit(_unit), new BloodProduct { BloodProductGuid = target }, _expires);
    }
}
