/*
 * Runs instrument result messages through Hl7Example.Reply against the PostgreSQL database named
 * by the "vbecs" connection string, then reads back the rows the messages wrote. xUnit builds a
 * new instance for each test, so the constructor gives every test its own division and user and
 * Dispose deletes every row in that division. Tests seed rows with Sql and the Specimen and Unit
 * helpers, build an ORU^R01 message from Obx segments with Send, and check the reply text
 * ("Accepted", or "Refused:" plus the reason). They then check SpecimenRows, UnitRows and
 * TaskStatuses, whose row strings are compared in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using Npgsql;
using renrelio.vbecs.DAL;
using renrelio.vbecs.DAL.HL7AL;
using vbecs.Examples;
using Xunit;

namespace vbecs.Tests
{
	/// <summary>
	/// Instrument result messages through the hl7 example's join (text, panel by name, PendingResultsController),
	/// each test in a division of its own, whose rows it removes.
	/// </summary>
	public class Hl7Tests : IDisposable
	{
		/// <summary>
		/// "T" plus 8 hex digits gives a 9-character division code unique to this instance, so rows
		/// left by other runs never match the queries, which all filter on it.
		/// </summary>
		private readonly string _division = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
		/// <summary>
		/// "U" plus 9 hex digits gives a 10-character user ID; the user is also the default tech in
		/// Obx, so accepted results are expected to carry it.
		/// </summary>
		private readonly string _user = "U" + Guid.NewGuid().ToString("N").Substring(0, 9);

		public Hl7Tests()
		{
			Sql("insert into division (divisioncode, divisionname) values (@p0, 'test')", _division);
			// The e-mail address set here is the one the lock test expects in the logged mail
			// attempt.
			Sql("insert into vbecsuser (vbecsuserid, username, useremail, divisioncode) values (@p0, 'tech', @p1, @p2)", _user, _user + "@localhost", _division);
		}

		public void Dispose()
		{
			// Tables holding references are emptied first: lock, the pending tests and orderedunit
			// go before orderedtest, patientspecimen and bloodunit, and vbecsuser goes before
			// division.
			foreach (string table in new[] { "lock", "pendingspecimentest", "pendingbloodunittest", "orderedunit", "orderedtest", "patientspecimen", "bloodunit", "vbecsuser", "division" })
				Sql("delete from " + table + " where divisioncode = @p0", _division);
		}

		private static List<string> Sql(string sql, params object[] values)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["vbecs"].ConnectionString))
			using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
			{
				connection.Open();
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("p" + i, values[i]);
				List<string> rows = new List<string>();
				using (NpgsqlDataReader reader = command.ExecuteReader())
					while (reader.Read())
						rows.Add(string.Join(" ", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue)));
				return rows;
			}
		}

		/// <summary>A specimen with an ordered test per orderable test id; returns the ordered test guids.</summary>
		private Guid[] Specimen(string uid, params int[] orderableTestIds)
		{
			Guid specimen = Guid.NewGuid();
			Sql("insert into patientspecimen (patientspecimenguid, specimenuid, divisioncode) values (@p0, @p1, @p2)", specimen, uid, _division);
			// Select is lazy; ToArray runs the inserts now, so every ordered test exists before
			// the caller sends a message.
			return orderableTestIds.Select(id =>
			{
				Guid test = Guid.NewGuid();
				Sql("insert into orderedtest (orderedtestguid, patientspecimenguid, orderabletestid, divisioncode) values (@p0, @p1, @p2, @p3)", test, specimen, id, _division);
				return test;
			}).ToArray();
		}

		private Guid Unit(string unitId)
		{
			Guid unit = Guid.NewGuid();
			Sql("insert into bloodunit (bloodunitguid, eyereadableunitid, divisioncode) values (@p0, @p1, @p2)", unit, unitId, _division);
			return unit;
		}

		/// <summary>
		/// Builds one OBX segment ended by "\r": field 3 is the test name, 5 the result, 11 the
		/// result status (default "F") and 16 the tech ID, which is this test's user unless one is
		/// given.
		/// </summary>
		private string Obx(string testName, string result, string status = "F", string tech = null)
		{
			return string.Format("OBX|1|ST|{0}||{1}||||||{2}|||20261213115500||{3}\r", testName, result, status, tech ?? _user);
		}

		/// <summary>
		/// The division code goes into MSH-6, and OBR-2, OBR-3 and OBR-4 carry the unit ID, the
		/// specimen UID and the panel name; the OBX segments are appended in order.
		/// </summary>
		private string Send(string unitId, string sampleId, string panel, params string[] obx)
		{
			return Hl7Example.Reply(string.Format("MSH|^~\\&|ECHO|LAB|VBECS|{0}|20261213120000||ORU^R01|1|P|2.5\rOBR|1|{1}|{2}|{3}\r{4}", _division, unitId, sampleId, panel, string.Concat(obx)));
		}

		private List<string> SpecimenRows()
		{
			// Each row reads "type result tech", ordered by blood test type, so expected arrays
			// list types in ascending order.
			return Sql("select bloodtesttypeid || ' ' || testresultid || ' ' || testtechid from pendingspecimentest where divisioncode = @p0 order by bloodtesttypeid", _division);
		}

		private List<string> UnitRows()
		{
			// The last column is "true" when the row points at a blood unit.
			return Sql("select bloodtesttypeid || ' ' || testresultid || ' ' || (bloodunitguid is not null) from pendingbloodunittest where divisioncode = @p0 order by bloodtesttypeid", _division);
		}

		private List<string> TaskStatuses()
		{
			// Nulls show as "-", so "- -" means the ordered test has no task status and no update
			// user, that is, no result touched it.
			return Sql("select coalesce(taskstatuscode, '-') || ' ' || coalesce(lastupdateuser, '-') from orderedtest where divisioncode = @p0 order by orderabletestid", _division);
		}

		[Fact]
		public void AboRhPanelSplitsInterpretationAndSetsPendingVerificationOnce()
		{
			string uid = _division + "S";
			Specimen(uid, 1);
			string[] obx = { Obx("AntiA", "4"), Obx("AntiB", "0"), Obx("ABORhInterp", "A Pos") };

			// The ABORh panel's three OBX segments are expected to give four rows: types 1 and 2
			// from AntiA and AntiB, and the interpretation "A Pos" split into type 4 "A" and type
			// 5 "P".
			Assert.Equal("Accepted", Send("", uid, "ABORh", obx));
			Assert.Equal(new[] { "1 4 " + _user, "2 0 " + _user, "4 A " + _user, "5 P " + _user }, SpecimenRows());
			Assert.Equal(new[] { "P " + _user }, TaskStatuses());

			// Sending the same panel again is refused and adds nothing, so the count stays at 4.
			Assert.Equal(string.Format("Refused:\nThere is already a pending specimen test for Specimen UID: {0} and Test Name: ABO/Rh.", uid), Send("", uid, "ABORh", obx));
			Assert.Equal(4, SpecimenRows().Count);
		}

		[Fact]
		public void AntibodyScreenKeepsTheCommentOnTheInterpretationOnly()
		{
			string uid = _division + "S";
			Specimen(uid, 2);

			// The comment segment is expected to land only on the type 8 interpretation row; types
			// 6 and 7 end with an empty comment.
			Assert.Equal("Accepted", Send("", uid, "ABS", Obx("SC1", "0"), Obx("SC2", "1"), Obx("ABSInterp", "Pos"), Obx("Comment", "weak reaction")));
			Assert.Equal(new[] { "6 0 ", "7 1 ", "8 P weak reaction" },
				Sql("select bloodtesttypeid || ' ' || testresultid || ' ' || autoinstrumentcomments from pendingspecimentest where divisioncode = @p0 order by 1", _division));
			Assert.Equal(new[] { "P " + _user }, TaskStatuses());
		}

		[Fact]
		public void AntigenPanelWritesEachOrderedTest()
		{
			string uid = _division + "S";
			// The first ordered test (orderable test 4) is already at status P and is expected to
			// stay untouched ("P -"), while the test for orderable test 5 gets P and the user.
			Sql("update orderedtest set taskstatuscode = 'P' where orderedtestguid = @p0", Specimen(uid, 4, 5)[0]);

			Assert.Equal("Accepted", Send("", uid, "AntigenTyping", Obx("AntiK", "0"), Obx("AntiE", "2")));
			Assert.Equal(new[] { "11 0 " + _user, "13 2 " + _user }, SpecimenRows());
			Assert.Equal(new[] { "P -", "P " + _user }, TaskStatuses());
		}

		/// <summary>
		/// XMANY is sent with only the AntiD pair; XMMF1ABO also carries AntiA and AntiB, whose
		/// expected rows come comma-separated in aboRows.
		/// </summary>
		[Theory]
		[InlineData("XMANY", "")]
		[InlineData("XMMF1ABO", "1 4 ,2 0 ,")]
		public void AntiDPairIsCombinedOnlyWhenBothAgree(string panel, string aboRows)
		{
			string uid = _division + "S";
			Specimen(uid, 6);
			string abo = aboRows == "" ? "" : Obx("AntiA", "4") + Obx("AntiB", "0");

			// The pair 3 and 0 is refused, while the pair 3 and 2 that follows is accepted and
			// written as a single type 3 row with result 3.
			Assert.Equal("Refused:\nNot supported AntiD1 test result 3 is not equal to AntiD2 test result ID: 0 on Test: " + panel + " For Blood Test AntiD2.",
				Send("", uid, panel, abo, Obx("AntiD1", "3"), Obx("AntiD2", "0")));
			Assert.Equal("Accepted", Send("", uid, panel, abo, Obx("AntiD1", "3"), Obx("AntiD2", "2")));
			// For XMMF1ABO, "1 4 ,2 0 ," plus "3 3 " splits into "1 4 ", "2 0 " and "3 3 ", each
			// then followed by the user; for XMANY only "3 3 " plus the user remains.
			Assert.Equal((aboRows + "3 3 ").Split(',').Select(row => row + _user), SpecimenRows());
		}

		[Fact]
		public void BloodUnitResultsAreWrittenForTheUnit()
		{
			string unitId = _division + "U";
			Unit(unitId);

			Assert.Equal("Accepted", Send("", unitId, "BldUnitAbo1", Obx("AntiA", "4"), Obx("AntiB", "0"), Obx("ABOInterp", "A")));
			Assert.Equal(new[] { "1 4 true", "2 0 true", "4 A true" }, UnitRows());
		}

		[Fact]
		public void SecondAntibodyWritesTheAntigenRowToo()
		{
			string unitId = _division + "U";
			Unit(unitId);

			Assert.Equal("Accepted", Send("", unitId, "Bld2ndAntibody", Obx("AntiK", "2")));
			// One AntiK result on this panel is expected to give two unit rows: type 11 with
			// result 2 and type 12 with "P".
			Assert.Equal(new[] { "11 2 true", "12 P true" }, UnitRows());
		}

		[Fact]
		public void CrossmatchCombinesInterpretationsAddsImmediateSpinAndSetsTheTaskStatus()
		{
			string uid = _division + "S", unitId = _division + "U";
			Guid test = Specimen(uid, 9)[0];
			Sql("insert into orderedunit (orderedunitguid, bloodunitguid, orderedtestguid, divisioncode) values (@p0, @p1, @p2, @p3)", Guid.NewGuid(), Unit(unitId), test, _division);
			// Only the first 7 characters of the user ID are sent as the tech, yet the reply is
			// expected to be accepted and the task status to name the full user.
			string tech = _user.Substring(0, 7);

			Assert.Equal("Accepted", Send(unitId, uid, "T4LE6", Obx("AHG", "0", tech: tech), Obx("AHGInterp", "Comp", tech: tech), Obx("ISInterp", "I", tech: tech)));
			// Three OBX segments are expected to give five unit rows (types 15 to 19): a type 15
			// "X" and a second immediate-spin row, type 19 "I", that no segment sent.
			Assert.Equal(new[] { "15 X true", "16 0 true", "17 C true", "18 I true", "19 I true" }, UnitRows());
			// All five rows must point at both the ordered test and its ordered unit.
			Assert.Equal(5, Sql("select 1 from pendingbloodunittest where divisioncode = @p0 and orderedtestguid = @p1 and orderedunitguid is not null", _division, test).Count);
			Assert.Equal(new[] { "P " + _user }, TaskStatuses());
		}

		[Fact]
		public void StaleRowVersionRollsBackThePendingTestsToo()
		{
			Guid test = Specimen(_division + "S", 1)[0];
			DataTable pending = PendingResultsController.GetInsertPendingPatientSpecimenTestSprocTable();
			// The two tables are filled by hand in the layouts that PendingResultsController
			// supplies, so both procedures run in one TransactionalGetValue call.
			pending.Rows.Add(test, DBNull.Value, 1, DateTime.Now, _user, "4", "", "", _division, 2, test, _user, 1);
			DataTable status = PendingResultsController.GetOrderTaskStatusSprocTable();
			status.Rows.Add(test, new byte[8], "P", _user, 1);

			// The status update is expected to fail, and the pending test insert that ran before
			// it must be rolled back with it: no pending rows, and an untouched status.
			Assert.ThrowsAny<NpgsqlException>(() => new StoredProcedure().TransactionalGetValue(
				new System.Collections.ArrayList { "dbo.spHL7InsertPendingSpecimenTest", "dbo.spUpdateOrderedTestTaskStatus" }, new System.Collections.ArrayList { pending, status }));
			Assert.Empty(SpecimenRows());
			Assert.Equal(new[] { "- -" }, TaskStatuses());
		}

		[Theory]
		[InlineData("duplicate", "Duplcate Tests in Message OBX.3.")]
		[InlineData("status", "Invalid Observation Result Status OBX.11.")]
		[InlineData("unknown tech", "Invalid User ID: ZZZZZZZZZ on Test: AntiA.")]
		[InlineData("short tech", "Tech ID: ZZ is required to be at least 3 long.\nInvalid User ID: ZZ on Test: AntiA.")]
		[InlineData("result", "Not supported test result ID: 5 on Test: ABORh For Blood Test AntiA.")]
		[InlineData("abo count", "Not supported ABORh intrepritaion invalid count: A  Pos on Test: ABORh For Blood Test ABORhInterp.")]
		[InlineData("no sample", "No Blood Unit Or Specimen Available for Identifier: {0}X.")]
		public void RefusalsReturnTheMessageAndWriteNothing(string refusal, string expected)
		{
			string uid = _division + "S";
			Specimen(uid, 1);
			// Each case changes one thing in the otherwise valid AntiA segment, or sends a
			// malformed ABORh interpretation for "abo count".
			string obx = refusal == "abo count" ? Obx("ABORhInterp", "A  Pos") : Obx("AntiA", refusal == "result" ? "5" : "4", refusal == "status" ? "P" : "F",
				refusal == "unknown tech" ? "ZZZZZZZZZ" : refusal == "short tech" ? "ZZ" : null);

			// "duplicate" sends the same segment twice, and "no sample" names a UID that was never
			// inserted; any {0} in the expected text becomes the specimen UID.
			Assert.Equal("Refused:\n" + string.Format(expected, uid), Send("", refusal == "no sample" ? uid + "X" : uid, "ABORh", obx, refusal == "duplicate" ? obx : ""));
			// No refusal may leave a pending row or touch the task status.
			Assert.Empty(SpecimenRows());
			Assert.Equal(new[] { "- -" }, TaskStatuses());
		}

		[Fact]
		public void LockedUnitOrSpecimenIsRefusedAndTheMailAttemptLogged()
		{
			string uid = _division + "S", unitId = _division + "U";
			Guid test = Specimen(uid, 3)[0];
			Guid unit = Unit(unitId);
			// One insert adds two locks in this division: one on the blood unit and one on the
			// ordered test, with @p2 reused for both.
			Sql("insert into lock (lockguid, lockedrecordguid, divisioncode) values (@p0, @p1, @p2), (@p3, @p4, @p2)", Guid.NewGuid(), unit, _division, Guid.NewGuid(), test);
			TextWriter error = Console.Error;
			StringWriter log = new StringWriter();
			// Console.Error is redirected to catch the logged mail attempt and is restored in
			// finally, so later code writes to the real stream again.
			Console.SetError(log);
			try
			{
				string unitReply = Send("", unitId, "BldUnitAbo1", Obx("AntiA", "4"));
				string specimenReply = Send("", uid, "DAT", Obx("DATPoly", "0"), Obx("DATInterp", "Neg"));

				string unitLock = renrelio.vbecs.Common.StrRes.ValidMsg.Locking.PendingBloodUnitTestExists(unitId).ResString;
				Assert.Equal("Refused:\n" + unitLock, unitReply);
				Assert.Equal("Refused:\n" + renrelio.vbecs.Common.StrRes.ValidMsg.Locking.PendingSpecimenTestExists(uid).ResString, specimenReply);
				// The log is expected to show a failed mail to this test's user address, carrying
				// the same lock message as the unit reply.
				Assert.Contains(string.Format("Error trying to email <{0}@localhost> : {1}", _user, unitLock), log.ToString());
			}
			finally
			{
				Console.SetError(error);
			}
			Assert.Empty(UnitRows());
			Assert.Empty(SpecimenRows());
			Assert.Equal(new[] { "- -" }, TaskStatuses());
		}
	}
}
