/*
 * Drives the business-layer queries and view models for pending specimen and unit results against
 * rows that each test inserts in a division of its own. Small helpers insert patients, specimens,
 * ordered tests, units and pending results with Npgsql. Dispose deletes by that division, by the
 * matching OTHER division and by the patient GUIDs collected along the way. The constructor makes
 * the test's division code the logon user name and division, which the queries and the HL7 test
 * then use.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI;
using WPF.PresentationLayer.UC115.ViewModels;
using Xunit;

namespace vbecs.Tests
{
    /// <summary>
    /// The database half of the automated-testing review screens (part 004), on rows laid out as the HL7
    /// interface writes them (status PendingVerification), in a division of the test's own.
    /// </summary>
    [Collection("LogonUser")]
    public class ReviewTests : IDisposable
    {
        /// <summary>
        /// Eight characters, R plus seven hex digits, unique to each test instance.
        /// </summary>
        private readonly string _division = "R" + Guid.NewGuid().ToString("N").Substring(0, 7);
        /// <summary>
        /// Patient rows are inserted without a division code, so Dispose deletes them by these
        /// GUIDs.
        /// </summary>
        private readonly List<Guid> _patients = new List<Guid>();

        public ReviewTests()
        {
            // LogonUser is static; the LogonUser collection keeps xUnit from running these tests
            // in parallel with the other tests that set it.
            LogonUser.LogonUserName = LogonUser.LogonUserDivisionCode = _division;
        }

        private static object Sql(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["vbecs"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                // Values bind in order as @p0, @p1 and so on; null becomes DBNull.Value, so an
                // absent GUID such as a missing ordered test is written as SQL null.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                return command.ExecuteScalar();
            }
        }

        /// <summary>A patient with a specimen in the division; returns the patient specimen guid.</summary>
        private Guid Specimen(string specimenUid, string lastName, string division = null)
        {
            // Every patient gets the same display id; only the last name and the GUIDs differ.
            Guid patient = Guid.NewGuid(), specimen = Guid.NewGuid();
            _patients.Add(patient);
            Sql("insert into patient (patientguid, patientlastname, patientfirstname, displaypatientid) values (@p0, @p1, 'Pat', '123-45-6789')", patient, lastName);
            Sql("insert into patientspecimen (patientspecimenguid, patientguid, specimenuid, divisioncode) values (@p0, @p1, @p2, @p3)", specimen, patient, specimenUid, division ?? _division);
            return specimen;
        }

        private Guid OrderedTest(Guid specimen, int orderableTestId)
        {
            Guid orderedTest = Guid.NewGuid();
            Sql("insert into orderedtest (orderedtestguid, patientspecimenguid, orderabletestid, divisioncode) values (@p0, @p1, @p2, @p3)", orderedTest, specimen, orderableTestId, _division);
            return orderedTest;
        }

        /// <summary>
        /// The tests expect rows with the default status 2 to be listed as New; the first test
        /// passes 3 for a row the list should skip.
        /// </summary>
        private void SpecimenResult(Guid specimen, Guid? orderedTest, Guid resultSet, int bloodTestTypeId, string result, int status = 2, string division = null)
        {
            Sql("insert into pendingspecimentest (orderedtestguid, patientspecimenguid, bloodtesttypeid, testresultid, divisioncode, pendingteststatusid, specimenresultsetguid, testdate) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, now())",
                orderedTest, specimen, bloodTestTypeId, result, division ?? _division, status, resultSet);
        }

        /// <summary>
        /// The returning clause hands the generated row id back through ExecuteScalar, so a test
        /// can query that row later.
        /// </summary>
        private int UnitResult(string unitId, Guid? bloodUnit, Guid resultSet, int bloodTestTypeId, string result, Guid? orderedTest = null)
        {
            return (int)Sql("insert into pendingbloodunittest (bloodunitguid, bloodtesttypeid, bloodunitid, testresultid, orderedtestguid, divisioncode, pendingteststatusid, unitresultsetguid, testdate) values (@p0, @p1, @p2, @p3, @p4, @p5, 2, @p6, now()) returning pendingbloodunittestid",
                bloodUnit, bloodTestTypeId, unitId, result, orderedTest, _division, resultSet);
        }

        /// <summary>
        /// Several units may share one eye-readable id, which the tests use to offer a choice of
        /// unit; each expires ten days after insertion.
        /// </summary>
        private Guid Unit(string unitId, string productCode, string aboRh)
        {
            Guid unit = Guid.NewGuid();
            Sql("insert into bloodunit (bloodunitguid, eyereadableunitid, productcode, aborh, unitexpirationdate, divisioncode) values (@p0, @p1, @p2, @p3, now() + interval '10 days', @p4)", unit, unitId, productCode, aboRh, _division);
            return unit;
        }

        public void Dispose()
        {
            // Exception rows are deleted first, found through the ids of this division's pending
            // unit results, with bloodunittest limiting them to unit-result rows.
            Sql("delete from reviewexception where pendingtestid in (select pendingbloodunittestid from pendingbloodunittest where divisioncode = @p0) and bloodunittest", _division);
            // Tables are cleared with children before the rows they refer to, covering both this
            // division and 'OTHER' plus it.
            foreach (string table in new[] { "pendingspecimentest", "pendingbloodunittest", "patientspecimen", "orderedtest", "orderedcomponent", "orderedunit", "bloodunit", "workloadprocess", "workloadevent", "vbecsuser" })
                Sql("delete from " + table + " where divisioncode in (@p0, 'OTHER' || @p0)", _division);
            // Locations are deleted before patients because they refer to them.
            Sql("delete from patientlocation where patientguid = any(@p0)", _patients.ToArray());
            Sql("delete from patient where patientguid = any(@p0)", _patients.ToArray());
        }

        [Fact]
        public void PatientSelectionListsTheDivisionsSpecimensWithPendingResults()
        {
            Guid specimenResult = Specimen("S1", "Alpha");
            SpecimenResult(specimenResult, null, Guid.NewGuid(), 1, "A");
            // S2 has no specimen result, only a crossmatch unit result on an ordered test of its
            // specimen, and it is still expected in the list.
            Guid crossmatch = Specimen("S2", "Beta");
            UnitResult("W1", null, Guid.NewGuid(), 19, "C", OrderedTest(crossmatch, 9));
            // S3 has status 3 and S4 lies in another division, so neither is expected.
            SpecimenResult(Specimen("S3", "Gamma"), null, Guid.NewGuid(), 1, "A", status: 3);
            SpecimenResult(Specimen("S4", "Delta", "OTHER" + _division), null, Guid.NewGuid(), 1, "A", division: "OTHER" + _division);

            var list = PendingSpecimenTest.GetPatientsWithPendingSpecimenTests(_division, PendingTestStatus.New).OrderBy(x => x.SpecimenUid).ToList();

            Assert.Equal(new[] { "S1", "S2" }, list.Select(x => x.SpecimenUid));
            Assert.Equal(specimenResult, list[0].PatientSpecimenGuid);
            Assert.Equal("Alpha", list[0].Patient.LastName);
            Assert.Equal("123-45-6789", list[0].Patient.DisplayPatientID);
            // There is no location until one is inserted, so the second patient's lookup gives
            // null.
            Assert.Null(PatientLocation.GetCurrentPatientLocation(list[1].Patient.PatientGuid));
            Sql("insert into patientlocation (patientguid, locationname, roombed) values (@p0, '3 West', '12-A')", list[0].Patient.PatientGuid);
            Assert.Equal("3 West", PatientLocation.GetName(PatientLocation.GetCurrentPatientLocation(list[0].Patient.PatientGuid)));
        }

        [Fact]
        public void BloodUnitAcceptSavesTheChosenUnitTheOverrideAndTheWorkload()
        {
            // Two units share id W2, so the pending result, stored without a unit GUID, has no
            // unit until one is chosen.
            Unit("W2", "E0001", "A Pos");
            Guid chosen = Unit("W2", "E0002", "A Pos");
            int row = UnitResult("W2", null, Guid.NewGuid(), 4, "O");
            Sql("insert into workloadprocess (bloodtesttypeid, divisioncode) values (4, @p0)", _division);

            IPendingBloodUnitTestModel test = PendingBloodUnitTest.GetPendingBloodUnitTests(_division, PendingTestStatus.New).Single();
            Assert.Null(test.BloodUnitModel);
            Assert.Equal(TestValidationStatus.Pending, test.TestValidation.TestValidationStatus);
            IList<BloodUnitModel> units = BloodUnitModel.GetBloodUnitsByUnitId("W2", _division);
            Assert.Equal(new[] { "E0001", "E0002" }, units.Select(x => x.ProductCode));

            // Choosing the second unit, E0002, makes validation ask for an override, and its
            // message and the comment are filled in before accepting.
            test.BloodUnitModel = units[1];
            test.TestValidation = test.Validate(test.BloodUnitModel);
            Assert.Equal(TestValidationStatus.ExceptionOverride, test.TestValidation.TestValidationStatus);
            test.TestValidation.ExceptionForDisplayList[0].OverrideMessage = "relabelled";
            test.ReviewComment = "checked";
            bool addNoWorkLoadMessage = true;
            // addNoWorkLoadMessage comes back false because a workloadprocess row for test type 4
            // exists, and one workloadevent is written.
            PendingBloodUnitTest.AcceptTests(_division, new[] { test }, ref addNoWorkLoadMessage);

            Assert.False(addNoWorkLoadMessage);
            // The accepted row now has status 3, the chosen unit's GUID and the comment.
            Assert.Equal(chosen, Sql("select bloodunitguid from pendingbloodunittest where pendingbloodunittestid = @p0 and pendingteststatusid = 3 and reviewcomment = 'checked'", row));
            Assert.Equal("relabelled", Sql("select overridecomment from reviewexception where pendingtestid = @p0 and bloodunittest", row));
            Assert.Equal(1L, Sql("select count(*) from workloadevent where divisioncode = @p0", _division));
            Assert.Empty(PendingBloodUnitTest.GetPendingBloodUnitTests(_division, PendingTestStatus.New));
        }

        [Fact]
        public void BloodUnitRejectOfAChangedRowSavesNothing()
        {
            Guid unit = Unit("W3", "E0003", "O Neg");
            // Both results name the unit GUID, so they load as Valid with no choice needed.
            UnitResult("W3", unit, Guid.NewGuid(), 4, "O");
            UnitResult("W4", unit, Guid.NewGuid(), 4, "O");
            var tests = PendingBloodUnitTest.GetPendingBloodUnitTests(_division, PendingTestStatus.New).OrderBy(x => x.BloodUnitId).ToList();
            Assert.Equal(TestValidationStatus.Valid, tests[0].TestValidation.TestValidationStatus);
            tests[0].ReviewComment = tests[1].ReviewComment = "bad run";
            // Changing W4 in the database after loading makes its loaded copy stale.
            Sql("update pendingbloodunittest set testtechid = 'other' where bloodunitid = 'W4' and divisioncode = @p0", _division);

            // The stale W4 makes the whole reject throw RowVersionException, and W3 is left
            // unchanged as well, so both are still New.
            Assert.Throws<RowVersionException>(() => PendingBloodUnitTest.RejectTests(tests));
            Assert.Equal(2, PendingBloodUnitTest.GetPendingBloodUnitTests(_division, PendingTestStatus.New).Count);

            // Rejecting only W3 succeeds and stores status 4 with the comment.
            PendingBloodUnitTest.RejectTests(tests.Take(1));
            Assert.Equal("bad run", Sql("select reviewcomment from pendingbloodunittest where bloodunitid = 'W3' and pendingteststatusid = 4 and divisioncode = @p0", _division));
        }

        [Fact]
        public void SpecimenTestsComeByTabWithTheScreenedCellsAndTheCrossmatchValidatedOnItsUnit()
        {
            Guid specimen = Specimen("S5", "Epsilon");
            Guid screen = Guid.NewGuid();
            // Each result gets its own ordered test; the type 6 rows are expected back as two
            // antibody screen models and the type 1 row as the ABORh panel.
            SpecimenResult(specimen, OrderedTest(specimen, 2), screen, 6, "0");
            SpecimenResult(specimen, OrderedTest(specimen, 2), Guid.NewGuid(), 6, "1");
            SpecimenResult(specimen, OrderedTest(specimen, 1), Guid.NewGuid(), 1, "4");
            // The crossmatch is a unit result on an ordered test of this specimen; the unit W5 is
            // inserted only after it.
            UnitResult("W5", null, Guid.NewGuid(), 19, "I", OrderedTest(specimen, 9));
            Unit("W5", "E0005", "O Pos");

            var tests = PendingSpecimenTest.GetPendingSpecimenTests(specimen, _division, PendingTestStatus.New);

            var screens = tests.OfType<PendingSpecimenAbsModel>().ToList();
            Assert.Equal(2, screens.Count);
            Assert.Equal("0", screens.Single(x => x.SC1 == "0").SC1);
            Assert.All(screens, x => Assert.Null(x.SC2));
            Assert.Equal("ABORh", tests.OfType<PendingSpecimenTestModel>().Single(x => !(x is PendingSpecimenAbsModel)).BloodTestPanelName);
            PendingSpecimenXMatchModel crossmatch = tests.OfType<PendingSpecimenXMatchModel>().Single();
            Assert.Equal("S5", crossmatch.SpecimenUid);
            Assert.Equal(TestValidationStatus.Pending, crossmatch.TestValidation.TestValidationStatus);
            // The crossmatch stays Pending until it is validated against unit W5, which yields
            // ExceptionOverride.
            Assert.Equal(TestValidationStatus.ExceptionOverride, crossmatch.Validate(BloodUnitModel.GetBloodUnitsByUnitId("W5", _division).Single()).TestValidationStatus);

            // Accepting all of them leaves the division with no patient pending.
            PendingSpecimenTest.AcceptTests(_division, tests);
            Assert.Empty(PendingSpecimenTest.GetPatientsWithPendingSpecimenTests(_division, PendingTestStatus.New));
        }

        [Fact]
        public void TypeAndScreenFromTheInstrumentIsAcceptedOnTheTasTab()
        {
            Guid specimen = Specimen("S8", "Eta");
            OrderedTest(specimen, 6);
            // The user id equals the division code, which is also the logon user name and the last
            // field of each OBX segment.
            Sql("insert into vbecsuser (vbecsuserid, username, divisioncode) values (@p0, 'tech', @p0)", _division);
            // The ORU message carries the division in MSH, specimen S8 in OBR and two OBX results;
            // the reply is expected to be Accepted and to leave pending tests on S8.
            Assert.Equal("Accepted", vbecs.Examples.Hl7Example.Reply(string.Format("MSH|^~\\&|ECHO|LAB|VBECS|{0}|20261213120000||ORU^R01|1|P|2.5\rOBR|1||S8|XMANY\r"
                + "OBX|1|ST|AntiD1||3||||||F|||20261213115500||{0}\rOBX|2|ST|AntiD2||3||||||F|||20261213115500||{0}\r", _division)));
            var tests = PendingSpecimenTest.GetPendingSpecimenTests(specimen, _division, PendingTestStatus.New);
            using (VbecsBaseForm form = new VbecsBaseForm())
            using (Timer yes = new Timer { Interval = 100, Enabled = true })
            {
                PatientABORhViewModel tab = new PatientABORhViewModel(null, "S8", form, SpecimenTabsViewModel.Items(tests, SpecimenTabsViewModel.TypeAndScreenPanelNames));
                tab.PendingSpecimenList.Single().IsSelected = true;
                // Every visible form is answered Yes while AcceptCommand runs, because its
                // confirmation dialogs would otherwise block.
                yes.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
                tab.AcceptCommand.Execute();
            }
            Assert.Empty(PendingSpecimenTest.GetPatientsWithPendingSpecimenTests(_division, PendingTestStatus.New));
        }

        [Fact]
        public void CrossmatchProductCodesAreTheUnitsAssignedToTheSpecimen()
        {
            // Three units share W8: E0081 through an ordered test on S9, E0082 through an ordered
            // component on S9, and E0083 through an ordered test on S10.
            Guid specimen = Specimen("S9", "Theta"), component = Guid.NewGuid();
            Sql("insert into orderedcomponent (orderedcomponentguid, patientspecimenguid, divisioncode) values (@p0, @p1, @p2)", component, specimen, _division);
            string assign = "insert into orderedunit (orderedunitguid, bloodunitguid, orderedtestguid, orderedcomponentguid, divisioncode) values (@p0, @p1, @p2, @p3, @p4)";
            Sql(assign, Guid.NewGuid(), Unit("W8", "E0081", "O Pos"), OrderedTest(specimen, 9), null, _division);
            Sql(assign, Guid.NewGuid(), Unit("W8", "E0082", "O Pos"), null, component, _division);
            Sql(assign, Guid.NewGuid(), Unit("W8", "E0083", "O Pos"), OrderedTest(Specimen("S10", "Iota"), 9), null, _division);

            // Filtering by S9 keeps the two units assigned to it; without a specimen all three are
            // listed.
            Assert.Equal(new[] { "E0081", "E0082" }, new BloodUnitProductCodeViewModel("W8", "S9", null, null).BloodUnitList.Select(x => x.ProductCode));
            Assert.Equal(3, new BloodUnitProductCodeViewModel("W8", null, null).BloodUnitList.Count);
        }

        [Fact]
        public void BloodUnitSearchFindsAUnitByTheProductCodeChosenForItAndAnAcceptWithoutWorkloadSaysSo()
        {
            Unit("W6", "E0006", "B Pos");
            Unit("W7", "E0007", "B Pos");
            UnitResult("W6", null, Guid.NewGuid(), 4, "B");
            UnitResult("W7", null, Guid.NewGuid(), 4, "B");
            var items = PendingBloodUnitTest.GetPendingBloodUnitTests(_division, PendingTestStatus.New).Select(x => new BloodUnitItemViewModel(x)).ToList();
            using (VbecsBaseForm form = new VbecsBaseForm())
            {
                BloodUnitTabViewModel tab = new BloodUnitTabViewModel(form, items, null);
                // Nothing has changed yet, so the tab is not dirty.
                Assert.False(tab.IsDirty());
                items[0].BloodUnitModel = BloodUnitModel.GetBloodUnitsByUnitId("W6", _division).Single();
                Assert.Equal(TestValidationStatus.Valid, items[0].TestValidation.TestValidationStatus);

                // Lower-case search text still finds E0006, so the match ignores case, and only W6
                // stays in the list.
                tab.ProductCodeSearchText = "e0006";
                tab.SearchCommand.Execute();
                Assert.Equal(new[] { "W6" }, tab.PendingBloodUnitList.Select(x => x.PendingBloodUnitTestModel.BloodUnitId));
                tab.ClearCommand.Execute();
                Assert.Equal(2, tab.PendingBloodUnitList.Count);
                // Clearing the search brings both rows back, and the unit chosen above makes the
                // tab dirty.
                Assert.True(tab.IsDirty());

                var shown = new HashSet<Form>();
                items[0].IsSelected = true;
                // Unlike the accept test above, this test has no workloadprocess row; the timer
                // answers Yes to each form other than the tab's own and keeps it in shown.
                using (Timer yes = new Timer { Interval = 100, Enabled = true })
                {
                    yes.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f != form).ToList().ForEach(f => { shown.Add(f); f.DialogResult = DialogResult.Yes; });
                    tab.AcceptCommand.Execute();
                }
                // Two distinct forms were shown during the accept, and the accepted row leaves the
                // list.
                Assert.Equal(2, shown.Count);
                Assert.Single(tab.PendingBloodUnitList);
            }
        }
    }
}
