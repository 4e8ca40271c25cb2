/*
 * Turns the OBX results of a parsed HL7 instrument result message into pending blood-unit or
 * patient-specimen test rows. It queues those rows, with any ordered-test task status updates, for
 * one transactional database write. ProcessTestResults is the entry point: database lookups on the
 * OBR identifiers decide whether the message is for a unit, a crossmatch or a specimen, and the
 * OBX segments are built into PendingTest objects. ProcessPendingTestResults then resolves tech
 * ids to users, maps test names to type ids, normalises result text through the static lookup
 * tables and fills the insert tables. Validation problems are collected as strings, and any one of
 * them stops the write. Query failures are rethrown as DataAccessLayerException.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using VBECS.Shared.AppServices;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL.HL7.OpenLibrary;
using renrelio.vbecs.DAL.HL7.OpenLibrary.Messages;
using static renrelio.vbecs.Common.StrRes.ValidMsg;
using static renrelio.vbecs.Common.Utility;

namespace renrelio.vbecs.DAL.HL7AL
{
	public class PendingResultsController
	{
		/// <summary>
		/// Used only by SendLockingConflictEmail, to record mail that could not be sent.
		/// </summary>
		private static readonly ILogger _eventsLogger = VBECS.Shared.AppServices.LogManager.Instance().LoggerLocator.GetLogger("SystemEvents");

		/// <summary>
		/// Shortest tech id that GetUserRecord will send to the database.
		/// </summary>
		private static readonly int MIN_USER_ID_LENGTH = 3;
		#region private properties

		private static Hashtable _testResultLookup = null;
		/// <summary>
		/// Built on first access and then shared by all callers. Its keys are the raw result texts
		/// accepted for ordinary tests, and an empty result is read as "X". Hashtable keys compare
		/// case-sensitively, so "x" is rejected.
		/// </summary>
		private static Hashtable TestResultLookup
		{
			get
			{
				if (_testResultLookup == null)
				{
					_testResultLookup = new Hashtable();
					_testResultLookup.Add(string.Empty, "X");
					_testResultLookup.Add("X", "X");
					_testResultLookup.Add("1", "1");
					_testResultLookup.Add("2", "2");
					_testResultLookup.Add("3", "3");
					_testResultLookup.Add("4", "4");
					_testResultLookup.Add("0", "0");
				}

				return _testResultLookup;
			}
		}

		private static Hashtable _interpLookup = null;
		/// <summary>
		/// Folds the spellings an instrument may send for an interpretation into one code. "Pos"
		/// and "Positive" become "P", "Neg" and "Negative" become "N", and ABO groups pass through
		/// unchanged.
		/// </summary>
		private static Hashtable InterpLookup
		{
			get
			{
				if (_interpLookup == null)
				{
					_interpLookup = new Hashtable();
					_interpLookup.Add(string.Empty, "X");
					_interpLookup.Add("X", "X");
					_interpLookup.Add("P", "P");
					_interpLookup.Add("Pos", "P");
					_interpLookup.Add("Positive", "P");
					_interpLookup.Add("A", "A");
					_interpLookup.Add("B", "B");
					_interpLookup.Add("AB", "AB");
					_interpLookup.Add("O", "O");
					_interpLookup.Add("N", "N");
					_interpLookup.Add("Neg", "N");
					_interpLookup.Add("Negative", "N");
				}

				return _interpLookup;
			}
		}

		private static Hashtable _antigenLookup = null;
		/// <summary>
		/// Grades reaction strengths 1 to 4 as positive "P" and 0 as negative "N". It has no entry
		/// for "X" or for empty text, so AntigenLookup rejects those, while the indexer used in
		/// AntiD1AntiD2Compare yields null for them.
		/// </summary>
		private static Hashtable AntigenLookUp
		{
			get
			{
				if (_antigenLookup == null)
				{
					_antigenLookup = new Hashtable();
					_antigenLookup.Add("1", "P");
					_antigenLookup.Add("2", "P");
					_antigenLookup.Add("3", "P");
					_antigenLookup.Add("4", "P");
					_antigenLookup.Add("0", "N");
				}

				return _antigenLookup;
			}
		}

		private static Hashtable _xminterpLookup = null;
		/// <summary>
		/// Normalises the crossmatch interpretation spellings to "C", "I" or "X"; an empty result
		/// counts as "X".
		/// </summary>
		private static Hashtable XMInterpLookup
		{
			get
			{
				if (_xminterpLookup == null)
				{
					_xminterpLookup = new Hashtable();
					_xminterpLookup.Add(string.Empty, "X");
					_xminterpLookup.Add("X", "X");
					_xminterpLookup.Add("C", "C");
					_xminterpLookup.Add("Comp", "C");
					_xminterpLookup.Add("Compatible", "C");
					_xminterpLookup.Add("I", "I");
					_xminterpLookup.Add("Incomp", "I");
					_xminterpLookup.Add("Incompatible", "I");
				}

				return _xminterpLookup;
			}
		}

		private static Hashtable _xminterpcombinedLookup = null;
		/// <summary>
		/// Keyed by two concatenated XMInterpLookup codes: any incompatible half makes the pair
		/// "I", and only "CC" gives "C". Each code is one character, so XMInterpISHandling never
		/// matches the empty or "X" keys, and a pair containing "X" (such as "CX") is reported as
		/// unsupported.
		/// </summary>
		private static Hashtable XMInterpCombinedLookup
		{
			get
			{
				if (_xminterpcombinedLookup == null)
				{
					_xminterpcombinedLookup = new Hashtable();
					_xminterpcombinedLookup.Add(string.Empty, "X");
					_xminterpcombinedLookup.Add("X", "X");
					_xminterpcombinedLookup.Add("CC", "C");
					_xminterpcombinedLookup.Add("CI", "I");
					_xminterpcombinedLookup.Add("IC", "I");
					_xminterpcombinedLookup.Add("II", "I");
				}

				return _xminterpcombinedLookup;
			}
		}

		#endregion private methods

		#region Public Methods
		/// <summary>
		/// Reads pending unit tests for a unit, division, status and test type from the first
		/// result table. PendingBloodUnitTestExists calls it to refuse a second pending result of
		/// the same type.
		/// </summary>
		public static DataTable GetPendingBloodUnitTest(string unitId, string divsionCode, PendingTestStatus pendingTestStatusId, int bloodTestTypeId)
		{
			SqlParameter[] paramArray = new SqlParameter[]{new SqlParameter("@BloodUnitId", SqlDbType.VarChar),
																	new SqlParameter("@DivisionCode", SqlDbType.VarChar),
																	new SqlParameter("@PendingTestStatusId", SqlDbType.Int),
																	new SqlParameter("@BloodTestTypeId", SqlDbType.Int)};

			paramArray[0].Value = unitId;
			paramArray[1].Value = divsionCode;
			paramArray[2].Value = (int)pendingTestStatusId;
			paramArray[3].Value = bloodTestTypeId;

			DataSet ds;
			try
			{

				ds = StoredProcedure.GetData("spHL7GetPendingBloodUnitTest", paramArray);
			}
			catch (Exception ex)
			{
				throw new DataAccessLayerException(string.Format("Internal error: can't get pending blood unit test data from VBECS DB for UnitId: {0}, DivsionCode: {1}, PendingTestStatusId {2} and BloodTestTypId: {3}", unitId, divsionCode, pendingTestStatusId.ToString(), bloodTestTypeId.ToString()), ex);
			}
			return ds.Tables[0];
		}

		/// <summary>
		/// Specimen counterpart of GetPendingBloodUnitTest; PendingSpecimenTestExists calls it with
		/// the pending verification status.
		/// </summary>
		public static System.Data.DataTable GetPendingSpecimenTest(string specimenUid, string divsionCode, PendingTestStatus pendingTestStatusId, int bloodTestTypeId)
		{
			SqlParameter[] paramArray = new SqlParameter[]{new SqlParameter("@SpecimenUid", SqlDbType.VarChar),
																	new SqlParameter("@DivisionCode", SqlDbType.VarChar),
																	new SqlParameter("@PendingTestStatusId", SqlDbType.Int),
																	new SqlParameter("@BloodTestTypeId", SqlDbType.Int)};

			paramArray[0].Value = specimenUid;
			paramArray[1].Value = divsionCode;
			paramArray[2].Value = (int)pendingTestStatusId;
			paramArray[3].Value = bloodTestTypeId;

			DataSet ds;
			try
			{

				ds = StoredProcedure.GetData("spHL7GetPendingSpecimenTest", paramArray);
			}
			catch (Exception ex)
			{
				throw new DataAccessLayerException(string.Format("Internal error: Internal error: can't get pending specimen test data from VBECS DB for SpecimenUid: {0}, DivsionCode: {1}, PendingTestStatusId {2} and BloodTestTypId: {3}", specimenUid, divsionCode, pendingTestStatusId.ToString(), bloodTestTypeId.ToString()), ex);
			}
			return ds.Tables[0];
		}

		/// <summary>
		/// Finds the unit rows for a unit id in a division. ProcessTestResults treats any row as
		/// proof that the OBR unit id names a blood unit.
		/// </summary>
		public static DataTable GetBloodUnit(string unitId, string divsionCode)
		{
			SqlParameter[] parameters = new SqlParameter[] {new SqlParameter("@unitId", SqlDbType.VarChar),
																		new SqlParameter("@divisioncode", SqlDbType.VarChar)};
			parameters[0].Value = unitId;
			parameters[1].Value = divsionCode;

			DataSet ds;
			try
			{
				ds = StoredProcedure.GetData("dbo.spGetBloodUnitsByUnitId", parameters);
			}
			catch (Exception ex)
			{
				throw new DataAccessLayerException(string.Format("Internal error: can't get blood unit data from VBECS DB for UnitId: {0}, DivsionCode: {1}.", unitId, divsionCode), ex);
			}
			return ds.Tables[0];
		}

		/// <summary>
		/// Returns the ordered tests on a specimen for a panel name, optionally narrowed to one
		/// blood test name.
		/// </summary>
		public static DataTable GetSpecimen(string specimenUid, string testPanelName, string bloodTestName, string divisionCode)
		{
			SqlParameter[] parameters = new SqlParameter[] {new SqlParameter("@SpecimenUid", SqlDbType.VarChar),
																		new SqlParameter("@TestPanelName", SqlDbType.VarChar),
																		new SqlParameter("@BloodTestName", SqlDbType.VarChar),
																		new SqlParameter("@divisioncode", SqlDbType.VarChar)};
			parameters[0].Value = specimenUid;
			parameters[1].Value = testPanelName;
			// A blank blood test name is sent as null rather than as an empty string;
			// ProcessTestResults passes it blank, and GetPendingSpecimenTests passes each OBX test
			// type.
			parameters[2].Value = string.IsNullOrEmpty(bloodTestName) ? null : bloodTestName;
			parameters[3].Value = divisionCode;

			DataSet ds;
			try
			{
				ds = StoredProcedure.GetData("spHL7GetOrderedTestBySpecimenUIDAndTestName", parameters);
			}
			catch (Exception ex)
			{
				throw new DataAccessLayerException(string.Format("Internal error: can't get specimen data from VBECS DB for UpecimenUid: {0}, TestPanelName: {1}.", specimenUid, testPanelName), ex);
			}

			// When there is no result set, an empty table comes back instead, so callers can test
			// Rows.Count directly.
			if (ds != null && ds.Tables.Count > 0)
				return ds.Tables[0];
			else
				return new DataTable();
		}

		/// <summary>
		/// Fetches the crossmatch order rows that link a specimen to a unit. ProcessTestResults
		/// swaps these in for the plain unit rows, so that GetPendingBloodUnitTests reads the
		/// order, component and specimen guids from them.
		/// </summary>
		public static DataTable HL7GetXMBySpecimenUIDAndUnitID(string specimenUid, string bloodUnitId, string divisionCode)
		{
			SqlParameter[] paramArray = new SqlParameter[]{new SqlParameter("@SpecimenUid", SqlDbType.VarChar),
															new SqlParameter("@eyeReadableUnitId", SqlDbType.VarChar),
															new SqlParameter("@divisioncode", SqlDbType.VarChar)};
			paramArray[0].Value = specimenUid;
			paramArray[1].Value = bloodUnitId;
			paramArray[2].Value = divisionCode;

			DataSet ds;
			try
			{
				ds = StoredProcedure.GetData("spHL7GetXMBySpecimenUIDAndUnitID", paramArray);
			}
			catch (Exception ex)
			{
				throw new DataAccessLayerException(string.Format("Internal error: can't get XM data from VBECS DB for UpecimenUid: {0}, BloodUnitId: {1}, DivisionCode {2}.", specimenUid, bloodUnitId, divisionCode), ex);
			}

			return ds.Tables[0];
		}

		/// <summary>
		/// Resolves an instrument tech id to a user row, searching all users. A short id adds a
		/// message and returns null. An ambiguous id adds a message but still returns the first
		/// row, and that recorded message later stops the write.
		/// </summary>
		public static DataRow GetUserRecord(string userId, ref List<string> validationErrors)
		{
			// For example, "ab" is below the three-character minimum and returns before any query.
			if (userId.Length < MIN_USER_ID_LENGTH)
			{
				validationErrors.Add(string.Format("Tech ID: {0} is required to be at least {1} long.", userId, MIN_USER_ID_LENGTH));
				return null;
			}

			SqlParameter[] parameters = new SqlParameter[] {new SqlParameter("@vbecsuserid", SqlDbType.VarChar),
															  new SqlParameter("@searchallusers", SqlDbType.Bit)};
			parameters[0].Value = userId;
			parameters[1].Value = true;

			DataTable dtUser;

			try
			{
				dtUser = StoredProcedure.GetDataTable("spHL7GetVbecsUserWithVariableLengthID", parameters);
			}
			catch (Exception ex)
			{
				throw new DataAccessLayerException(string.Format("Internal error: can't get user data from VBECS DB for UserId: {0}, SearchAllUsers: {1}.", userId, 1), ex);
			}

			if (dtUser == null || dtUser.Rows.Count == 0)
				return null;

			if (dtUser.Rows.Count > 1)
				validationErrors.Add(string.Format("Tech ID: {0} is insufficiently unique.", userId));

			return dtUser.Rows[0];
		}

		/// <summary>
		/// Maps a panel name and an OBX test type to the blood test type id and, when the mapping
		/// row has one, a second antigen test type id. Both outputs stay 0 on every failure path,
		/// and each failure adds a message and returns false. Example: a row with BloodTestTypeId
		/// 12 and an empty AntigenTestTypeId gives testTypeId 12, mappedTypeId 0 and true.
		/// </summary>
		public static bool GetTestTypeMapping(string testName, string testType, int orderableTestId, out int testTypeId, out int mappedTypeId, ref List<string> validationErrors)
		{

			testTypeId = 0;
			mappedTypeId = 0;


			SqlParameter[] parameters = new SqlParameter[] {new SqlParameter("@BloodTestPanelName", SqlDbType.VarChar),
																		new SqlParameter("@BloodTestName", SqlDbType.VarChar),
																		new SqlParameter("@OrderableTestId", SqlDbType.Int)};
			parameters[0].Value = testName;
			parameters[1].Value = testType;
			// Zero means no orderable test id is known, as for the interpretation tests cleared by
			// XMInterpISHandling, and it is sent as a database null instead.
			if (orderableTestId != 0)
				parameters[2].Value = orderableTestId;
			else
				parameters[2].Value = DBNull.Value;

			DataTable dtMappedTestTypeId;

			try
			{
				dtMappedTestTypeId = StoredProcedure.GetDataTable("spHL7GetBloodTestTypeMapping", parameters);
			}
			catch (Exception ex)
			{
				throw new DataAccessLayerException(string.Format("Internal error: can't get test type mapping from VBECS DBfor TestName: {0}, TestType: {1} and orderableTestId {2}.", testName, testType, orderableTestId), ex);  
			}
			

			if (dtMappedTestTypeId == null || dtMappedTestTypeId.Rows.Count == 0 || dtMappedTestTypeId.Rows[0].ItemArray.Length == 0)
			{
				validationErrors.Add(string.Format("PendingResultController.GetTestTypeMapping: Failed to find TestTypeId for TestName: {0} and TestType {1}.", testName, testType));
				return false;
			}

			if (!Int32.TryParse(dtMappedTestTypeId.Rows[0]["BloodTestTypeId"].ToString(), out testTypeId))
			{
				validationErrors.Add(string.Format("PendingResultController.GetTestTypeMapping: Cannot convert TestTypeId {0} to type int.", dtMappedTestTypeId.Rows[0]["BloodTestTypeId"].ToString()));
				return false;
			}

			if (dtMappedTestTypeId.Rows[0].ItemArray.Length < 1)
			{
				validationErrors.Add(string.Format("PendingResultController.GetTestTypeMapping: mapped type ID doesn't exist for test type id {0}.", testTypeId));
				return false;
			}

			// A DBNull or empty antigen column leaves mappedTypeId at 0, which
			// ProcessPendingTestResults reads as "no extra row".
			if (dtMappedTestTypeId.Rows[0]["AntigenTestTypeId"] != null && !string.IsNullOrEmpty(dtMappedTestTypeId.Rows[0]["AntigenTestTypeId"].ToString()))
			{
				if (!Int32.TryParse(dtMappedTestTypeId.Rows[0]["AntigenTestTypeId"].ToString(), out mappedTypeId))
				{
					validationErrors.Add(string.Format("PendingResultController.GetTestTypeMapping: Cannot convert MappedTypeId {0} to type int.", dtMappedTestTypeId.Rows[0]["AntigenTestTypeId"].ToString()));
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Queues one task status row that moves an ordered test to pending verification. Without
		/// adding anything, it returns false if the table already holds a row for the same
		/// OrderedTestGuid or if that guid is empty. Repeated calls for the tests of one order
		/// therefore add one row.
		/// </summary>
		public static bool AddUpdateOrderedTestTaskStatus(ref DataTable updateTaskStatus, PendingTest pendingTest, ref List<string> errorList)
		{
			// The duplicate check runs first, as a DataTable filter on the guid's text form.
			if (updateTaskStatus.Select("orderedtestguid='" + pendingTest.OrderedTestGuid + "'").Length > 0)
				return false;

			DataRow orderTestStatus = updateTaskStatus.NewRow();

			if (pendingTest.OrderedTestGuid == Guid.Empty)
			{
				errorList.Add(string.Format("PendingResultController.AddUpdateOrderedTestTaskStatus: OrderedTestGuid is null."));
				return false;
			}
			else
			{
				if (pendingTest.OrderedTestGuid == Guid.Empty)
					orderTestStatus["OrderedTestGuid"] = pendingTest.OrderedTestGuid;
				else
					orderTestStatus["OrderedTestGuid"] = pendingTest.OrderedTestGuid;

				orderTestStatus["TaskStatusCode"] = GetTaskStatusCodeFromEnum(TaskStatus.PendingVerification);
				// RowVersion comes from the order row read in GetPendingSpecimenTests, or from the
				// first crossmatch row read in GetPendingBloodUnitTests.
				orderTestStatus["RowVersion"] = pendingTest.RowVersion;
				orderTestStatus["LastUpdateFunctionId"] = UpdateFunction.HL7Parser;
				// By the time ProcessPendingTestResults calls this, TestTechId has already been
				// replaced by the resolved user id.
				orderTestStatus["LastUpdateUser"] = pendingTest.TestTechId;

				// True means the table grew by exactly one row.
				int rowCount = updateTaskStatus.Rows.Count;
				updateTaskStatus.Rows.Add(orderTestStatus);

				if (updateTaskStatus.Rows.Count == rowCount + 1)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Writes a specimen test into a new row of the specimen insert table, storing empty guids
		/// as database nulls. The status is always pending verification, whatever the test carries.
		/// </summary>
		public static bool AddPendingSpecimenRow(ref DataTable pendingResultTable, PendingSpecimenTest pendingTest)
		{
			DataRow pendingTestRow = pendingResultTable.NewRow();
			// A second reference to the argument, not a copy; nothing here modifies the test.
			PendingSpecimenTest newTest = pendingTest;

			if (newTest.OrderedTestGuid == Guid.Empty)
				pendingTestRow["OrderedTestGuid"] = DBNull.Value;
			else
				pendingTestRow["OrderedTestGuid"] = newTest.OrderedTestGuid;

			if (newTest.PatientSpecimenGuid == Guid.Empty)
				pendingTestRow["PatientSpecimenGuid"] = DBNull.Value;
			else
				pendingTestRow["PatientSpecimenGuid"] = newTest.PatientSpecimenGuid;

			pendingTestRow["BloodTestTypeId"] = newTest.BloodTestTypeId;
			pendingTestRow["TestDate"] = newTest.TestDate;
			pendingTestRow["TestTechId"] = newTest.TestTechId;
			pendingTestRow["TestResultId"] = newTest.TestResultId;
			pendingTestRow["AutoInstrumentName"] = newTest.AutoInstrumentName;
			pendingTestRow["AutoInstrumentComments"] = newTest.AutoInstrumentComments;
			pendingTestRow["DivisionCode"] = newTest.DivisionCode;
			// Set to pending verification regardless of the test's own PendingTestStatusId.
			pendingTestRow["PendingTestStatusId"] = PendingTestStatus.PendingVerification;
			pendingTestRow["SpecimenResultSetGuid"] = newTest.ResultSetGuid;
			pendingTestRow["LastUpdateUser"] = newTest.LastUpdateUser;
			pendingTestRow["LastUpdateFunctionId"] = UpdateFunction.HL7Parser;

			int rowCount = pendingResultTable.Rows.Count;
			pendingResultTable.Rows.Add(pendingTestRow);

			if (pendingResultTable.Rows.Count == rowCount + 1)
				return true;

			return false;
		}

		/// <summary>
		/// Unit counterpart of AddPendingSpecimenRow. Each optional guid that is empty becomes a
		/// database null, and the test's ResultSetGuid is stored as UnitResultSetGuid.
		/// </summary>
		public static bool AddPendingUnitRow(ref DataTable pendingResultTable, PendingBloodUnitTest pendingTest)
		{
			DataRow rowResult = pendingResultTable.NewRow();
			PendingBloodUnitTest newTest = pendingTest;

			if (newTest.BloodUnitTestGuid == Guid.Empty)
				rowResult["BloodUnitTestGuid"] = DBNull.Value;
			else
				rowResult["BloodUnitTestGuid"] = newTest.BloodUnitTestGuid;

			if (newTest.BloodUnitGuid == Guid.Empty)
				rowResult["BloodUnitGuid"] = DBNull.Value;
			else
				rowResult["BloodUnitGuid"] = newTest.BloodUnitGuid;

			if (newTest.OrderedUnitGuid == Guid.Empty)
				rowResult["OrderedUnitGuid"] = DBNull.Value;
			else
				rowResult["OrderedUnitGuid"] = newTest.OrderedUnitGuid;

			rowResult["BloodTestTypeId"] = newTest.BloodTestTypeId;
			rowResult["BloodUnitId"] = newTest.BloodUnitId;
			rowResult["TestDate"] = newTest.TestDate;
			rowResult["TestTechId"] = newTest.TestTechId;
			rowResult["TestResultId"] = newTest.TestResultId;
			rowResult["AutoInstrumentComments"] = newTest.AutoInstrumentComments;

			if (newTest.OrderedTestGuid == Guid.Empty)
				rowResult["OrderedTestGuid"] = DBNull.Value;
			else
				rowResult["OrderedTestGuid"] = newTest.OrderedTestGuid;

			if (newTest.OrderedComponentGuid == Guid.Empty)
				rowResult["OrderedComponentGuid"] = DBNull.Value;
			else
				rowResult["OrderedComponentGuid"] = newTest.OrderedComponentGuid;

			rowResult["AutoInstrumentName"] = newTest.AutoInstrumentName;
			rowResult["DivisionCode"] = newTest.DivisionCode;
			// Unlike the specimen row, the status comes from the test, which
			// GetPendingBloodUnitTests sets to pending verification.
			rowResult["PendingTestStatusId"] = newTest.PendingTestStatusId;

			if (newTest.ResultSetGuid == Guid.Empty)
				rowResult["UnitResultSetGuid"] = DBNull.Value;
			else
				rowResult["UnitResultSetGuid"] = newTest.ResultSetGuid;

			rowResult["LastUpdateUser"] = newTest.LastUpdateUser;
			rowResult["LastUpdateFunctionId"] = UpdateFunction.HL7Parser;

			int rowCount = pendingResultTable.Rows.Count;
			pendingResultTable.Rows.Add(rowResult);

			if (pendingResultTable.Rows.Count == rowCount + 1)
				return true;

			return false;
		}

		/// <summary>
		/// Adds the extra antigen-typed row for a result whose type mapping has an antigen type id.
		/// The test is cloned so the caller can still queue the original under its own type. The
		/// clone takes mappedTypeId and the message comment, and AntigenLookup grades its result.
		/// Example: result "3" with mappedTypeId 40 queues a clone of type 40 with result "P", and
		/// the original is later stored with result "3". It returns false only when grading fails,
		/// and then both AntigenLookup and this method add a message.
		/// </summary>
		public static bool AntigenProcessing(int mappedTypeId, PendingTest pendingTest, string comment, ref DataTable pendingDataTable, ref DataTable updateOrderTable, ref List<string> errorList)
		{
			PendingTest newTest;

			if (pendingTest is PendingBloodUnitTest)
				newTest = new PendingBloodUnitTest((PendingBloodUnitTest)pendingTest);
			else
				newTest = new PendingSpecimenTest((PendingSpecimenTest)pendingTest);

			newTest.BloodTestTypeId = mappedTypeId;
			if (string.IsNullOrEmpty(comment))
				newTest.AutoInstrumentComments = string.Empty;
			else
				newTest.AutoInstrumentComments = comment;

			newTest.TestResultId = AntigenLookup(newTest, ref errorList);

			if (string.IsNullOrEmpty(newTest.TestResultId))
			{
				errorList.Add(string.Format("Not supported antigen test result ID: {0} on Test: {1} For Blood Test {2}.", newTest.TestResultText, newTest.OrderableTestName, newTest.BloodTestTypeName));
				return false;
			}

			if (pendingTest is PendingBloodUnitTest)
			{
				AddPendingUnitRow(ref pendingDataTable, (PendingBloodUnitTest)newTest);
			}
			else
			{
				AddPendingSpecimenRow(ref pendingDataTable, (PendingSpecimenTest)newTest);
				// Only specimen tests carry an ordered-test status. A test already pending
				// verification needs no update, and a second row for the same order is dropped.
				if (pendingTest.TaskStatusCode != GetTaskStatusCodeFromEnum(TaskStatus.PendingVerification).ToString())
					AddUpdateOrderedTestTaskStatus(ref updateOrderTable, (PendingSpecimenTest)newTest, ref errorList);
			}

			return true;
		}

		/// <summary>
		/// Splits a combined ABO/Rh interpretation into its two halves. The first half is stored as
		/// a cloned row under the test's current type id and graded through InterpLookup. The
		/// second half is handed back, and the caller stores it on the original test under the
		/// mapped type. Example: "A Pos" queues a clone with result "A" and returns "Pos".
		/// </summary>
		public static bool AboRhIterpProcessing(int testTypeId, string testComment, PendingTest pendingTest, out string testResultText, ref DataTable pendingDataTable, ref DataTable updateOrderTable, ref List<string> errorList)
		{
			testResultText = string.Empty;
			// Split with no arguments cuts on whitespace and keeps empty pieces, so "A  Pos" with
			// two spaces gives three parts and is rejected.
			string[] trArray = pendingTest.TestResultText.Split();
			if (trArray.Count() != 2)
			{
				errorList.Add(string.Format("Not supported ABORh intrepritaion invalid count: {0} on Test: {1} For Blood Test {2}.",
										pendingTest.TestResultText, pendingTest.OrderableTestName, pendingTest.BloodTestTypeName));
				return false;
			}

			PendingTest newTest;

			if (pendingTest is PendingBloodUnitTest)
				newTest = new PendingBloodUnitTest((PendingBloodUnitTest)pendingTest);
			else
				newTest = new PendingSpecimenTest((PendingSpecimenTest)pendingTest);

			// The clone keeps only the ABO half; the caller's original is untouched until it
			// receives the Rh half.
			newTest.TestResultText = trArray[0];
			testResultText = trArray[1];

			if (string.IsNullOrEmpty(testComment))
				newTest.AutoInstrumentComments = string.Empty;
			else
				newTest.AutoInstrumentComments = testComment;

			// A first half that is not in InterpLookup, such as "Z", yields null and adds two
			// messages: one from the lookup and one below.
			newTest.TestResultId = InterpResultLookup(newTest, ref errorList);

			if (string.IsNullOrEmpty(newTest.TestResultId))
			{
				errorList.Add(string.Format("Not supported ABORh intrepritaion result ID: {0} on Test: {1} For Blood Test {2}.",
									newTest.TestResultText, newTest.OrderableTestName, newTest.BloodTestTypeName));
				return false;
			}

			if (pendingTest is PendingBloodUnitTest)
			{
				AddPendingUnitRow(ref pendingDataTable, (PendingBloodUnitTest)newTest);
			}
			else
			{
				AddPendingSpecimenRow(ref pendingDataTable, (PendingSpecimenTest)newTest);
				if (pendingTest.TaskStatusCode != GetTaskStatusCodeFromEnum(TaskStatus.PendingVerification).ToString())
					AddUpdateOrderedTestTaskStatus(ref updateOrderTable, (PendingSpecimenTest)newTest, ref errorList);
			}

			return true;
		}

		/// <summary>
		/// Merges a specimen's two AntiD readings into one AntiD result when they agree. It acts
		/// only when exactly two test names contain "AntiD", and it casts both to
		/// PendingSpecimenTest. Each result must be in TestResultLookup and must grade the same
		/// through AntigenLookUp. "2" and "4" both give "P" and merge, while "0" and "3" give "N"
		/// and "P" and add an error. "X" has no antigen grade and reads as null, so two "X" results
		/// merge, but "X" with "1" does not.
		/// </summary>
		public static void AntiD1AntiD2Compare(ref List<PendingTest> pendingTests, ref List<string> errorList)
		{
			List<PendingTest> antiD = pendingTests.FindAll(x => x.BloodTestTypeName.Contains("AntiD"));

			if (antiD.Any() && antiD.Count == 2)
			{
				PendingSpecimenTest test1 = (PendingSpecimenTest)antiD[0];
				PendingSpecimenTest test2 = (PendingSpecimenTest)antiD[1];

				// Only the first problem found is reported; the later checks are skipped.
				if (!TestResultLookup.Contains(test1.TestResultText))
				{
					errorList.Add(string.Format("Not supported AntiD1 test result ID: {0} on Test: {1} For Blood Test {2}.",
											test1.TestResultText, test1.OrderableTestName, test1.BloodTestTypeName));
				}
				else if (!TestResultLookup.Contains(test2.TestResultText))
				{
					errorList.Add(string.Format("Not supported AntiD2 test result ID: {0} on Test: {1} For Blood Test {2}.",
											test2.TestResultText, test2.OrderableTestName, test2.BloodTestTypeName));
				}
				//mapped ids are the same then combine them
				else if ((AntigenLookUp[test1.TestResultText] != AntigenLookUp[test2.TestResultText]))
				{
					errorList.Add(string.Format("Not supported AntiD1 test result {0} is not equal to AntiD2 test result ID: {1} on Test: {2} For Blood Test {3}.",
											test1.TestResultText, test2.TestResultText, test2.OrderableTestName, test2.BloodTestTypeName));
				}
				else
				{
					// test1 is removed along with the other reading and then re-added under the
					// merged name, so it moves to the end of the list and keeps its own result
					// text.
					pendingTests.RemoveAll(x => x.BloodTestTypeName.Contains("AntiD1"));
					pendingTests.RemoveAll(x => x.BloodTestTypeName.Contains("AntiD2"));
					test1.BloodTestTypeName = "AntiD";
					pendingTests.Add(test1);
				}
			}
		}

		/// <summary>
		/// Prepares crossmatch results before the main loop. Two interpretation tests are each
		/// reduced to one code and combined into an extra "XMInterp" test. For example, "Comp" and
		/// "Incompatible" give "C" and "I", the key "CI", and the combined result "I". A single
		/// interpretation test is only reduced to its code. Any unsupported text adds an error and
		/// returns at once, which also skips the IS step at the end.
		/// </summary>
		public static void XMInterpISHandling(ref List<PendingTest> pendingTests, ref List<string> errorList)
		{
			List<PendingTest> Interp = pendingTests.FindAll(x => x.BloodTestTypeName.Contains("Interp"));

			if (Interp.Any() && Interp.Count == 2)
			{
				// On the crossmatch path the list comes from GetPendingBloodUnitTests, so these
				// casts hold.
				PendingBloodUnitTest ir1 = (PendingBloodUnitTest)Interp[0];
				PendingBloodUnitTest ir2 = (PendingBloodUnitTest)Interp[1];

				//if they combine to make a reactive not reactive, or unlike interp then send out the message to the user
				if (!XMInterpLookup.Contains(ir1.TestResultText))
				{
					errorList.Add(string.Format("Not supported Interp: {0} on Test: {1} For Blood Test {2}.",
						ir1.TestResultText, ir1.OrderableTestName, ir1.BloodTestTypeName));
					return;
				}
				else if (!XMInterpLookup.Contains(ir2.TestResultText))
				{
					errorList.Add(string.Format("Not supported Interp: {0} on Test: {1} For Blood Test {2}.",
						ir2.TestResultText, ir2.OrderableTestName, ir2.BloodTestTypeName));
					return;
				}

				// Both texts passed the XMInterpLookup check above, so each indexer returns a
				// one-letter code.
				string combinedInterp = (string)XMInterpLookup[ir1.TestResultText] + (string)XMInterpLookup[ir2.TestResultText];

				if (!XMInterpCombinedLookup.Contains(combinedInterp))
				{
					errorList.Add(string.Format("Not supported Interp: {0} on Test: {1} For Blood Test {2}.",
						ir1.TestResultText, ir1.OrderableTestName, ir1.BloodTestTypeName));
					return;
				}

				// The combined test is a clone of the first interpretation, so it inherits that
				// test's tech id, date and order guids.
				PendingBloodUnitTest newIR1 = new PendingBloodUnitTest(ir1);
				newIR1.BloodTestTypeName = "XMInterp";
				newIR1.TestResultText = (string)XMInterpCombinedLookup[combinedInterp];
				newIR1.TestResultId = (string)XMInterpCombinedLookup[combinedInterp];

				pendingTests.Add(newIR1);

				// ProcessPendingTestResults does not grade interpretation tests on this panel, so
				// these codes are the values stored. Clearing OrderableTestId makes
				// GetTestTypeMapping send a null id for both originals.
				ir1.TestResultId = (string)XMInterpLookup[ir1.TestResultText];
				ir1.OrderableTestId = 0;
				ir2.TestResultId = (string)XMInterpLookup[ir2.TestResultText];
				ir2.OrderableTestId = 0;
			}
			else if (Interp.Any() && Interp.Count == 1)
			{
				// A lone interpretation gets its code directly and no combined test is added.
				PendingTest ir1 = Interp[0];

				if (!XMInterpLookup.Contains(ir1.TestResultText))
				{
					errorList.Add(string.Format("Not supported Interp: {0} on Test: {1} For Blood Test {2}.",
						ir1.TestResultText, ir1.OrderableTestName, ir1.BloodTestTypeName));
					return;
				}
				else
				{
					ir1.TestResultId = (string)XMInterpLookup[ir1.TestResultText];
				}
			}

			//if we have crossmatch results but no IS result, add one as not interpretable
			if (pendingTests.Any() && !pendingTests.Exists(x => x.BloodTestTypeName == "IS"))
			{
				// The placeholder clones whichever test is first in the list, so it shares that
				// test's unit, tech id and date. Its "X" later passes ResultLookup unchanged.
				PendingBloodUnitTest interp = new PendingBloodUnitTest((PendingBloodUnitTest)pendingTests[0]);

				interp.BloodTestTypeName = "IS";
				interp.TestResultText = "X";
				interp.TestResultId = "X";

				pendingTests.Add(interp);
			}
		}

		/// <summary>
		/// Normalises an ordinary reaction result through TestResultLookup. Text that is not a key,
		/// such as "5" or "x", returns null and adds a message.
		/// </summary>
		public static string ResultLookup(PendingTest pendingTest, ref List<string> errorList)
		{
			if (!TestResultLookup.Contains(pendingTest.TestResultText))
			{
				errorList.Add(string.Format("Not supported test result ID: {0} on Test: {1} For Blood Test {2}.",
										pendingTest.TestResultText, pendingTest.OrderableTestName, pendingTest.BloodTestTypeName));
				return null;
			}
			else
				return TestResultLookup[pendingTest.TestResultText].ToString();
		}

		/// <summary>
		/// Grades antigen reactions. "X" and empty text are not keys here, unlike in ResultLookup,
		/// so they are reported.
		/// </summary>
		public static string AntigenLookup(PendingTest pendingTest, ref List<string> errorList)
		{
			if (!AntigenLookUp.Contains(pendingTest.TestResultText))
			{
				errorList.Add(string.Format("Not supported test result ID: {0} on Test: {1} For Blood Test {2}.",
										pendingTest.TestResultText, pendingTest.OrderableTestName, pendingTest.BloodTestTypeName));
				return null;

			}
			else
				return AntigenLookUp[pendingTest.TestResultText].ToString();
		}

		/// <summary>
		/// Crossmatch counterpart of InterpResultLookup, which reads XMInterpLookup instead.
		/// </summary>
		public static string XMInterpResultLookup(PendingTest pendingTest, ref List<string> errorList)
		{
			if (!XMInterpLookup.Contains(pendingTest.TestResultText))
			{
				errorList.Add(string.Format("Not supported test interpritation ID: {0} on Test: {1} For Blood Test {2}.",
										pendingTest.TestResultText, pendingTest.OrderableTestName, pendingTest.BloodTestTypeName));
				return null;
			}
			else
				return XMInterpLookup[pendingTest.TestResultText].ToString();
		}

		/// <summary>
		/// Maps interpretation spellings, for example "Negative" to "N". It grades non-crossmatch
		/// interpretation tests and the Rh half returned by AboRhIterpProcessing.
		/// </summary>
		public static string InterpResultLookup(PendingTest pendingTest, ref List<string> errorList)
		{
			if (!InterpLookup.Contains(pendingTest.TestResultText))
			{
				errorList.Add(string.Format("Not supported test interpritation ID: {0} on Test: {1} For Blood Test {2}.",
										pendingTest.TestResultText, pendingTest.OrderableTestName, pendingTest.BloodTestTypeName));
				return null;
			}
			else
				return InterpLookup[pendingTest.TestResultText].ToString();
		}

		/// <summary>
		/// True when a test of this type is already pending verification for the specimen; any
		/// returned row counts.
		/// </summary>
		public static bool PendingSpecimenTestExists(string specimenUID, string divisionCode, int bloodTestType)
		{
			DataTable pendingSpecimenTest =  GetPendingSpecimenTest(specimenUID, divisionCode, PendingTestStatus.PendingVerification, bloodTestType);

			return pendingSpecimenTest != null && pendingSpecimenTest.Rows.Count > 0;
		}

		public static bool PendingBloodUnitTestExists(string unitId, string divisionCode, int bloodTestType)
		{
			DataTable pendingBloodUnitTest = GetPendingBloodUnitTest(unitId, divisionCode, PendingTestStatus.PendingVerification, bloodTestType);
			return pendingBloodUnitTest != null && pendingBloodUnitTest.Rows.Count > 0;
		}

		/// <summary>
		/// Handles one message. Lookups on the OBR unit id and specimen uid choose the route, each
		/// route builds and processes pending tests, and the queued procedures run together only
		/// when no message was recorded. The returned list holds every validation message, and a
		/// database failure is thrown instead of returned.
		/// </summary>
		public static List<string> ProcessTestResults(HL7AIOruMessage message, BloodTestPanelName bloodTestPanelName)
		{
			//first bring back blood unit test for id and type
			//foreach obxsegment bring back test type and mapping
			//call appropriate interfaces
			bool XMUnitRow = false;
			List<string> validationErrors = new List<string>();
			// The MSH receiving facility serves as the division code for every lookup made for
			// this message.
			DataTable dtBloodUnit = GetBloodUnit(message.Obr.UnitId, message.Msh.ReceivingFacility);
			bool XMUnitBool = dtBloodUnit != null && dtBloodUnit.Rows.Count > 0;

			// Groups OBX segments by test type and flags any group that has a second member. The
			// message is recorded here but does not return at once; it blocks the write later.
			if (message.ObxSegments.GroupBy(s => s.TestTypeId).SelectMany(grp => grp.Skip(1)).Any())
			{
				validationErrors.Add(string.Format("Duplcate Tests in Message OBX.3."));
			}

			// Every OBX result status must map to a final result, so a single non-final segment
			// blocks the whole message.
			bool invalidResultStatus = message.ObxSegments.Where(x => HL7Utility.GetObservationResultStatusEnumFromChar(x.SpecimenActionCode) != ObservationResultStatus.FinalResult).Any();

			if (invalidResultStatus)
				validationErrors.Add(string.Format("Invalid Observation Result Status OBX.11."));

			ArrayList sprocArray = new ArrayList();
			ArrayList dtArray = new ArrayList();

			//for crossmatch, verify existance when unit is not, then swap
			DataTable dtSpecimen = null;
			// A crossmatch needs both a unit and a crossmatch order joining that unit to the
			// specimen. dtBloodUnit is replaced by those order rows for the later steps.
			if (bloodTestPanelName == BloodTestPanelName.T4LE6)
			{
				if (!XMUnitBool)
				{
					validationErrors.Add(string.Format("No Crossmatch Blood Unit  Available for Identifier: {0}.", message.Obr.UnitId));
					return validationErrors;
				}

				dtBloodUnit = HL7GetXMBySpecimenUIDAndUnitID(message.Obr.SpecimenUid, message.Obr.UnitId, message.Msh.ReceivingFacility);

				XMUnitRow = dtBloodUnit.Rows.Count > 0;

				if (!XMUnitRow)
				{
					validationErrors.Add(string.Format("No Crossmatch Specimen Available for Identifier: {0}.", message.Obr.SpecimenUid));
					return validationErrors;
				}

			}
			else if (XMUnitBool && bloodTestPanelName != BloodTestPanelName.BldUnitAbo1 && bloodTestPanelName != BloodTestPanelName.Bld2ndAntibody && bloodTestPanelName != BloodTestPanelName.BldUnitAntiD)
			{
				validationErrors.Add(string.Format("Invalid Test: {0} For Blood Unit Identifier: {1}.", bloodTestPanelName, message.Obr.UnitId));
				return validationErrors;
			}

			// From here XMUnitRow means that order rows were found: crossmatch rows from above, or
			// specimen orders from this query.
			if (!XMUnitRow)
			{
				dtSpecimen = GetSpecimen(message.Obr.SpecimenUid, message.Obr.TestName, string.Empty, message.Msh.ReceivingFacility);
				XMUnitRow = dtSpecimen != null && dtSpecimen.Rows.Count > 0;
			}

			//if we have results for both, then process
			if (XMUnitBool && XMUnitRow)
			{
				// Reached for a crossmatch, and also for a unit panel whose specimen uid matches
				// specimen orders; in both cases the unit rows drive the tests.
				string comment = string.Empty;
				IList<PendingTest> pendingTests = GetPendingBloodUnitTests(message, ref dtBloodUnit, out comment, bloodTestPanelName, ref validationErrors);
				validationErrors.AddRange(ProcessPendingTestResults((List<PendingTest>)pendingTests, comment, ref sprocArray, ref dtArray, bloodTestPanelName));

				if (validationErrors.Count == 0)
				{
					//after processing all requests, either succeed or fail all together on the database
					StoredProcedure aStoredProcedure = new StoredProcedure();
					try
					{

						aStoredProcedure.TransactionalGetValue(sprocArray, dtArray);
					}
					catch (Exception ex)
					{
						throw new DataAccessLayerException("Internal error: Crossmatch Insert Failed.", ex);
					}
				}
				return validationErrors;
			}
			else if (!XMUnitRow && XMUnitBool)
			{
				// Unit panel with no specimen orders: the same unit processing runs, and only the
				// failure message differs.
				string comment = string.Empty;
				IList<PendingTest> pendingTests = GetPendingBloodUnitTests(message, ref dtBloodUnit, out comment, bloodTestPanelName, ref validationErrors);
				validationErrors.AddRange(ProcessPendingTestResults((List<PendingTest>)pendingTests, comment, ref sprocArray, ref dtArray, bloodTestPanelName));

				if (validationErrors.Count == 0)
				{
					//after processing all requests, either succeed or fail all together on the database
					StoredProcedure aStoredProcedure = new StoredProcedure();
					try
					{

						aStoredProcedure.TransactionalGetValue(sprocArray, dtArray);
					}
					catch (Exception ex)
					{
						throw new DataAccessLayerException("Internal error: Blood Unit Insert Failed.", ex);
					}
				}
				return validationErrors;
			}
			else if (XMUnitRow)
			{
				if (dtSpecimen == null)
				{
					validationErrors.Add("No specimen data for specimen results found");
					return validationErrors;
				}

				// A unit-only panel cannot be applied to a specimen.
				if (bloodTestPanelName == BloodTestPanelName.BldUnitAbo1)
				{
					validationErrors.Add(string.Format("Invalid Test: {0} For Specimen Identifier: {1}.", bloodTestPanelName, message.Obr.SpecimenUid));
					return validationErrors;
				}

				// Several orders on one specimen are allowed only for these two panels;
				// GetPendingSpecimenTests then matches each OBX to one order by its test type.
				if (dtSpecimen.Rows.Count > 1 && bloodTestPanelName != BloodTestPanelName.Bld2ndAntibody && bloodTestPanelName != BloodTestPanelName.AntigenTyping)
				{
					string testName = dtSpecimen.Rows[0]["OrderableTestName"] == DBNull.Value ? string.Empty : dtSpecimen.Rows[0]["OrderableTestName"].ToString();
					validationErrors.Add(string.Format("Multiple Tests Exist for Specimen UID: {0} and Test Name: {1}.",
								message.Obr.SpecimenUid, testName));
					return validationErrors;
				}

				string comment = string.Empty;
				IList<PendingTest> pendingTests = GetPendingSpecimenTests(message, out comment, bloodTestPanelName, ref validationErrors);

				// Errors from building the tests, including the duplicate and status checks above,
				// end this route before any row is queued.
				if (validationErrors.Count > 0)
					return validationErrors;

				validationErrors.AddRange(ProcessPendingTestResults((List<PendingTest>)pendingTests, comment, ref sprocArray, ref dtArray, bloodTestPanelName));

				if (validationErrors.Count == 0)
				{
					//after processing all requests, either succeed or fail all together on the database
					StoredProcedure aStoredProcedure = new StoredProcedure();
					try
					{

						aStoredProcedure.TransactionalGetValue(sprocArray, dtArray);
					}
					catch (Exception ex)
					{
						throw new DataAccessLayerException("Internal error: Patient Specimen Insert Failed.", ex);
					}
				}
				return validationErrors;
			}
			else // no results in db for either unit or specimen
			{
				// When the OBR carries the same identifier in both fields, the message names it
				// only once.
				if (message.Obr.UnitId == message.Obr.SpecimenUid)
				{
					validationErrors.Add(string.Format("No Blood Unit Or Specimen Available for Identifier: {0}.",
					   message.Obr.UnitId));
				}
				else
				{
					validationErrors.Add(string.Format("No Blood Unit Or Specimen Available for Specimen UID: {0} and Blood Unit ID: {1}.",
					message.Obr.SpecimenUid, message.Obr.UnitId));
				}

				return validationErrors;
			}

		}

		/// <summary>
		/// Builds one PendingBloodUnitTest per non-comment OBX segment. All tests of the message
		/// share one new result set guid and the OBR comment. BloodUnitGuid comes from the single
		/// unit row and is left empty when there are several. For a crossmatch, the order guids,
		/// orderable test id and row version come from the first crossmatch row; other panels leave
		/// them empty with a one-byte row version.
		/// </summary>
		public static IList<PendingTest> GetPendingBloodUnitTests(HL7AIOruMessage message, ref DataTable bloodUnitTable, out string comment, BloodTestPanelName bloodTestPanelName, ref List<string> validationErrors)
		{
			Guid guidResultSet = Guid.NewGuid();
			comment = message.Obr.TestComment;
			Guid bloodUnitGuid = bloodUnitTable.Rows.Count > 1 ? Guid.Empty : (Guid)bloodUnitTable.Rows[0]["BloodUnitGuid"];
			int orderableTestId = 0;
			Guid orderedTestGuid = Guid.Empty;
			Guid orderedUnitGuid = Guid.Empty;
			Guid orderedComponentGuid = Guid.Empty;
			Guid patientspecimenGuid = Guid.Empty;
			Guid bloodUnitStatusGuid = Guid.Empty;
			byte[] rowVersion = new byte[1];


			//only for crossmatch because the repeats do not match against div/unit
			if (bloodTestPanelName == BloodTestPanelName.T4LE6)
			{
				// With several crossmatch rows, a mix of ordered-test rows and repeat (component)
				// rows adds an error.
				if (bloodUnitTable.Rows.Count > 1)
				{
					bool isTest = bloodUnitTable.Select("orderedtestguid<>'" + DBNull.Value + "'").Length > 0;
					bool isRepeatTest = bloodUnitTable.Select("orderedcomponentguid<>'" + DBNull.Value + "'").Length > 0;

					//this should never happen unless bad data is in the table
					if (isTest & isRepeatTest)
						validationErrors.Add(string.Format("Test and Repeat Test Found For BloodUnitId: {0} and SpecimenUid: {1}.", message.Obr.UnitId, message.Obr.SpecimenUid));
				}
				orderableTestId = bloodUnitTable.Rows[0]["OrderableTestId"] == DBNull.Value ? 9 : (int)bloodUnitTable.Rows[0]["OrderableTestId"];
				orderedTestGuid = bloodUnitTable.Rows[0]["OrderedTestGuid"] == DBNull.Value ? Guid.Empty : (Guid)bloodUnitTable.Rows[0]["OrderedTestGuid"];
				// OrderedUnitGuid is read only when there is exactly one row; with several rows it
				// stays empty.
				orderedUnitGuid = bloodUnitTable.Rows.Count == 1 ? (bloodUnitTable.Rows[0]["OrderedUnitGuid"] == DBNull.Value ? Guid.Empty : (Guid)bloodUnitTable.Rows[0]["OrderedUnitGuid"]) : Guid.Empty;
				orderedComponentGuid = bloodUnitTable.Rows[0]["OrderedComponentGuid"] == DBNull.Value ? Guid.Empty : (Guid)bloodUnitTable.Rows[0]["OrderedComponentGuid"];
				patientspecimenGuid = bloodUnitTable.Rows[0]["PatientSpecimenGuid"] == DBNull.Value ? Guid.Empty : (Guid)bloodUnitTable.Rows[0]["PatientSpecimenGuid"];
				rowVersion = bloodUnitTable.Rows[0]["RowVersion"] == DBNull.Value ? null : (byte[])bloodUnitTable.Rows[0]["RowVersion"];
			}

			IList<PendingTest> pendingTests = new List<PendingTest>();
			foreach (HL7AIOruMessage.ObxSegment result in message.ObxSegments)
			{
				PendingBloodUnitTest pendingTest = new PendingBloodUnitTest();
				// OBX segments whose test type contains "Comment" are skipped and add no pending
				// test.
				if (result.TestTypeId.Contains("Comment"))
					continue;

				//defaults
				pendingTest.BloodUnitGuid = bloodUnitGuid;
				pendingTest.OrderedTestGuid = orderedTestGuid;
				pendingTest.OrderedUnitGuid = orderedUnitGuid;
				pendingTest.OrderedComponentGuid = orderedComponentGuid;
				pendingTest.PatientSpecimenGuid = patientspecimenGuid;
				pendingTest.OrderableTestId = orderableTestId;
				pendingTest.BloodUnitStatusGuid = bloodUnitStatusGuid;
				pendingTest.AutoInstrumentComments = comment;
				pendingTest.OrderableTestName = message.Obr.TestName;
				pendingTest.TestTechId = result.TestTechId;
				pendingTest.BloodTestTypeName = result.TestTypeId;
				pendingTest.TestDate = result.TestDateTime;
				// The raw instrument text goes to TestResultText; TestResultId is filled later by
				// the lookups in ProcessPendingTestResults.
				pendingTest.TestResultText = result.TestResultId;
				pendingTest.DivisionCode = message.Msh.ReceivingFacility;
				pendingTest.PendingTestStatusId = (byte)PendingTestStatus.PendingVerification;
				pendingTest.AutoInstrumentName = message.Obr.InstrumentName;
				pendingTest.RowVersion = rowVersion;
				pendingTest.BloodUnitId = message.Obr.UnitId;
				pendingTest.ResultSetGuid = guidResultSet;

				pendingTests.Add(pendingTest);
			}

			return pendingTests;
		}

		/// <summary>
		/// Builds one PendingSpecimenTest per non-comment OBX segment. For each one it queries the
		/// specimen's order for that OBX test type, so each test carries its own ordered test,
		/// specimen guid, row version, orderable test id and task status. If an OBX matches no
		/// order, or more than one, an error is added and the tests built so far are returned;
		/// ProcessTestResults then stops because of that error.
		/// </summary>
		public static IList<PendingTest> GetPendingSpecimenTests(HL7AIOruMessage message, out string comment, BloodTestPanelName bloodTestPanelName, ref List<string> validationErrors)
		{
			IList<PendingTest> pendingTests = new List<PendingTest>();

			comment = message.Obr.TestComment;

			if (message.ObxSegments == null)
				return pendingTests;

			foreach (HL7AIOruMessage.ObxSegment result in message.ObxSegments)
			{
				PendingSpecimenTest pendingTest = new PendingSpecimenTest();

				if (result.TestTypeId.Contains("Comment"))
					continue;

				pendingTest.OrderableTestName = message.Obr.TestName;
				pendingTest.TestTechId = result.TestTechId;
				pendingTest.BloodTestTypeName = result.TestTypeId;
				pendingTest.TestDate = result.TestDateTime;
				pendingTest.TestResultText = result.TestResultId;
				pendingTest.DivisionCode = message.Msh.ReceivingFacility;
				pendingTest.PendingTestStatusId = (byte)PendingTestStatus.PendingVerification;
				pendingTest.AutoInstrumentName = message.Obr.InstrumentName;
				pendingTest.SpecimenUid = message.Obr.SpecimenUid;
				//query for specimen results to verify existance
				DataTable dtSpecimen = GetSpecimen(message.Obr.SpecimenUid, message.Obr.TestName, result.TestTypeId, message.Msh.ReceivingFacility);

				// Exactly one order row is required. ResultSetGuid is set to the ordered test
				// guid, so results for the same order form one set.
				if (dtSpecimen != null && dtSpecimen.Rows.Count == 1 && dtSpecimen.Rows[0].ItemArray.Any())
				{
					pendingTest.OrderedTestGuid = (Guid)dtSpecimen.Rows[0]["OrderedTestGuid"];
					pendingTest.ResultSetGuid = pendingTest.OrderedTestGuid;
					pendingTest.PatientSpecimenGuid = (Guid)dtSpecimen.Rows[0]["PatientSpecimenGuid"];
					pendingTest.RowVersion = (byte[])dtSpecimen.Rows[0]["RowVersion"];
					pendingTest.OrderName = dtSpecimen.Rows[0]["OrderableTestName"].ToString();
					int orderId = 0;
					// An unreadable orderable test id is reported, but the test is still added
					// with id 0.
					if (!Int32.TryParse(dtSpecimen.Rows[0]["OrderableTestId"].ToString(), out orderId))
					{
						validationErrors.Add(string.Format("PendingResultController.GetTestTypeMapping: Cannot convert TestTypeId: {0} to type int for test name: {1}.",
												dtSpecimen.Rows[0]["OrderableTestId"], pendingTest.OrderName));
					}

					pendingTest.OrderableTestId = orderId;
					pendingTest.TaskStatusCode = dtSpecimen.Rows[0]["TaskStatusCode"].ToString();
					
					pendingTests.Add(pendingTest);
				}
				else
				{
					//This will happen from time to time if we have custom mappings that allow multiple instances of the
					//oribital test of one type.
					if (dtSpecimen.Rows.Count > 1)
					{
						string testName = dtSpecimen.Rows[0]["OrderableTestName"] == null ?
												string.Empty : dtSpecimen.Rows[0]["OrderableTestName"].ToString();
						validationErrors.Add(string.Format("Multiple Tests Exist for Specimen UID: {0} and Test Name: {1}.",
							message.Obr.SpecimenUid, testName));
						return pendingTests;
					}
					else if (dtSpecimen.Rows.Count < 1)
					{
						int testTypeId;
						int mappedTypeId = 0;
						// The mapping lookup adds its own message when the panel and test type
						// have no mapping; the not-found message follows it.
						GetTestTypeMapping(pendingTest.OrderableTestName, pendingTest.BloodTestTypeName, pendingTest.OrderableTestId, out testTypeId, out mappedTypeId, ref validationErrors);
						validationErrors.Add(string.Format("No Blood Unit Or Specimen Available for Identifier: {0} and Test Name: {1}.",
												message.Obr.SpecimenUid, result.TestTypeId));
						return pendingTests;

					}
				}
			}

			return pendingTests;
		}

		/// <summary>
		/// Per-test processing shared by every route. The first test decides between unit and
		/// specimen handling, and the panel selects any pre-pass. Each test then has its tech id
		/// resolved, its type mapped, its result normalised and a row added; a test that fails a
		/// step is skipped with a message. Afterwards the queued rows are checked against existing
		/// pending tests and locks. Only when there are no errors are procedure names and tables
		/// appended to sprocArray and dtArray, paired by position.
		/// </summary>
		public static List<string> ProcessPendingTestResults(List<PendingTest> pendingTests, string comment, ref ArrayList sprocArray, ref ArrayList dtArray, BloodTestPanelName bloodTestPanelName)
		{
			List<string> validationErrors = new List<string>();
			// True only for the second antibody panel; it enables the extra antigen rows below.
			bool cereologistResult = false;
			if (bloodTestPanelName == BloodTestPanelName.Bld2ndAntibody)
				cereologistResult = true;

			// An empty list gives null here, so bloodUnit is false and the specimen path runs.
			PendingTest pendingTest = pendingTests.FirstOrDefault();
			bool bloodUnit = pendingTest is PendingBloodUnitTest;

			DataTable pendingTestPaitentSpecimen = GetInsertPendingPatientSpecimenTestSprocTable();
			DataTable pendingTestBloodUnitTest = GetInsertPendingBloodUnitTestSprocTable();
			DataTable orderTestTaskStatus = GetOrderTaskStatusSprocTable();

			// The pre-passes may remove, rename or add tests, so they must run before the loop and
			// before pendingTests[0] is read after it.
			if (bloodTestPanelName == BloodTestPanelName.XMANY || bloodTestPanelName == BloodTestPanelName.XMMF1ABO)
			{
				AntiD1AntiD2Compare(ref pendingTests, ref validationErrors);
			}
			else if (bloodTestPanelName == BloodTestPanelName.T4LE6)
			{
				XMInterpISHandling(ref pendingTests, ref validationErrors);
			}

			// Caches user rows by instrument tech id, so each distinct id is queried once per
			// message. The first non-null e-mail address from a resolved user is kept for
			// lock-conflict mail.
			Dictionary< string, DataRow > userRecordLookup = new Dictionary<string, DataRow>();
			string pendingResultsEmailAddress = null;
			foreach (var test in pendingTests)
			{
				int testTypeId = 0;
				int mappedTypeId = 0;
				// Comments are cleared by default; only interpretation tests other than RhInterp
				// get the OBR comment back below.
				test.AutoInstrumentComments = string.Empty;

				DataRow dtUser = null;
				// An unresolved id is not cached, so a later test with the same id queries again
				// and adds its own messages.
				if (!userRecordLookup.ContainsKey(test.TestTechId))
				{
					dtUser = GetUserRecord(test.TestTechId, ref validationErrors);
					if (dtUser == null || StDbNullConvert.ToString(dtUser["VbecsUserId"]) == null)
					{
						validationErrors.Add(string.Format("Invalid User ID: {0} on Test: {1}.", test.TestTechId, test.BloodTestTypeName));
						continue;
					}

					userRecordLookup.Add(test.TestTechId, dtUser);
				}
				else
				{
					dtUser = userRecordLookup[test.TestTechId];
				}

				// From here TestTechId holds the resolved user id, which the row writers and
				// AddUpdateOrderedTestTaskStatus store.
				test.TestTechId = dtUser["VbecsUserId"].ToString();
				test.LastUpdateUser = dtUser["VbecsUserId"].ToString();
				pendingResultsEmailAddress = pendingResultsEmailAddress ?? StDbNullConvert.ToString(dtUser["UserEmail"]);

				if (test.BloodTestTypeName.Contains("Interp") && !test.BloodTestTypeName.Contains("RhInterp"))
				{
					test.AutoInstrumentComments = comment;
				}

				if (!bloodUnit)
				{
					// Duplicate rows for the same OrderedTestGuid are dropped by
					// AddUpdateOrderedTestTaskStatus, so each ordered test gets at most one status
					// row.
					if (test.TaskStatusCode != GetTaskStatusCodeFromEnum(TaskStatus.PendingVerification).ToString())
						AddUpdateOrderedTestTaskStatus(ref orderTestTaskStatus, test, ref validationErrors);
				}

				// A missing mapping skips the test, but any task status row queued just above
				// stays queued.
				if (!GetTestTypeMapping(test.OrderableTestName, test.BloodTestTypeName, test.OrderableTestId, out testTypeId, out mappedTypeId, ref validationErrors))
					continue;

				test.BloodTestTypeId = testTypeId;

				// Only on the second antibody panel does a mapped antigen type add a clone row.
				// The original then continues to its own row, so one OBX yields two rows; if the
				// clone fails, the original is skipped too.
				if (mappedTypeId != 0 && cereologistResult)
				{
					if (bloodUnit)
					{
						// A fresh result set guid is set before cloning, so the unit clone and the
						// original share it, apart from the other tests of the message.
						test.ResultSetGuid = Guid.NewGuid();
						if (!AntigenProcessing(mappedTypeId, test, comment, ref pendingTestBloodUnitTest, ref orderTestTaskStatus, ref validationErrors))
							continue;
					}
					else
					{
						if (!AntigenProcessing(mappedTypeId, test, comment, ref pendingTestPaitentSpecimen, ref orderTestTaskStatus, ref validationErrors))
							continue;
					}
				}
				else if (mappedTypeId != 0 && test.BloodTestTypeName == "ABORhInterp")
				{
					// The clone stores the ABO half under testTypeId. The original switches to
					// mappedTypeId with the Rh half, for example "Pos", which the Interp branch
					// below grades to "P".
					string testResultText;
					if (bloodUnit)
					{
						if (!AboRhIterpProcessing(testTypeId, comment, test, out testResultText, ref pendingTestBloodUnitTest, ref orderTestTaskStatus, ref validationErrors))
							continue;
					}
					else
					{
						if (!AboRhIterpProcessing(testTypeId, comment, test, out testResultText, ref pendingTestPaitentSpecimen, ref orderTestTaskStatus, ref validationErrors))
							continue;
					}

					// Without this the original would be queued under the ABO type id a second
					// time.
					test.BloodTestTypeId = mappedTypeId;
					test.TestResultText = testResultText;
				}

				if (test.BloodTestTypeName.Contains("Interp"))
				{
					// Crossmatch interpretation ids were already set by XMInterpISHandling, so
					// they bypass InterpResultLookup.
					if (!(bloodTestPanelName == BloodTestPanelName.T4LE6))
					{
						test.TestResultId = InterpResultLookup(test, ref validationErrors);

						if (test.AutoInstrumentComments == null)
							test.AutoInstrumentComments = string.Empty;

						if (string.IsNullOrEmpty(test.TestResultId))
						{
							continue;
						}
					}
				}
				else
				{
					// Every other test, including the merged AntiD entry and the IS placeholder
					// from the pre-passes, is graded through TestResultLookup.
					test.TestResultId = ResultLookup(test, ref validationErrors);
					if (string.IsNullOrEmpty(test.TestResultId))
					{
						continue;
					}
				}

				// Rows go to the table chosen from the first test's kind.
				if (bloodUnit)
				{
					AddPendingUnitRow(ref pendingTestBloodUnitTest, (PendingBloodUnitTest) test);
				}
				else
				{
					AddPendingSpecimenRow(ref pendingTestPaitentSpecimen, (PendingSpecimenTest) test);
				}
			}

			// For crossmatch, only the first test's ordered test is queued for a task status
			// update, after the loop has resolved its tech id to the VBECS user.
			if (bloodTestPanelName == BloodTestPanelName.T4LE6 && pendingTests[0].OrderedTestGuid != Guid.Empty && pendingTests[0].TaskStatusCode != GetTaskStatusCodeFromEnum(TaskStatus.PendingVerification).ToString())
				AddUpdateOrderedTestTaskStatus(ref orderTestTaskStatus, pendingTests[0], ref validationErrors);

			if (bloodUnit)
			{
				// The first test supplies the unit id, division and guids for the existence and
				// lock checks.
				PendingBloodUnitTest unitTest = pendingTests.Any() ? pendingTests.First() as PendingBloodUnitTest : new PendingBloodUnitTest();

				if (unitTest == null)
				{
					validationErrors.Add("There are no results to process for Blood Unit");
					return validationErrors;
				}

				//Checking to see if any of the to be processed Blood Unit Tests already exists
				foreach (DataRow element in pendingTestBloodUnitTest.Rows)
				{

					if (element == null || element["BloodTestTypeId"] == null)
					{
						validationErrors.Add(string.Format("There are no results to process for Blood Unit: {0}.",
																unitTest.BloodUnitId));
						break;
					}

					// Each queued row's type is checked against tests already pending verification
					// for the unit; the first clash adds one message and stops the scan.
					bool pendingBloodUnitTestExists = PendingBloodUnitTestExists(unitTest.BloodUnitId, unitTest.DivisionCode,
																		Convert.ToInt16(element["BloodTestTypeId"]));

					if (pendingBloodUnitTestExists)
					{
						if (bloodTestPanelName == BloodTestPanelName.T4LE6)
							validationErrors.Add(string.Format("There is already a pending crossmatch test for Blood Unit ID: {0}.",
							unitTest.BloodUnitId));
						else
						{
							validationErrors.Add(string.Format("There is already a pending blood unit test for Blood Unit ID: {0}.",
							unitTest.BloodUnitId));
						}
						break;
					}//else test does not exist continue
				}

				if (validationErrors.Count == 0)
				{
					// The lock check runs only when everything else passed. A conflict adds the
					// lock message and mails it to the address gathered in the loop.
					if (LockManager.IsPendingBloodUnitTestLocked(unitTest.BloodUnitGuid, unitTest.BloodUnitId,
														unitTest.OrderedUnitGuid, unitTest.DivisionCode))
					{
						string lockMessage = string.Format(Locking.PendingBloodUnitTestExists(unitTest.BloodUnitId).ResString, unitTest.BloodUnitId);
						validationErrors.Add(lockMessage);
						SendLockingConflictEmail(pendingResultsEmailAddress, lockMessage);
					}
				}
			}
			else
			{
				string orderedTestList = string.Empty;
				string comma = string.Empty;
				PendingSpecimenTest specimenTest = pendingTests.Any() ? pendingTests.First() as PendingSpecimenTest : new PendingSpecimenTest();

				if (specimenTest == null)
				{
					validationErrors.Add("There are no results to process for Specimen");
					return validationErrors;
				}

				//Checking to see if any of the to be processed Patient Specimen Tests already exist
				foreach (DataRow element in pendingTestPaitentSpecimen.Rows)
				{

					if (element == null || element["BloodTestTypeId"] == null)
					{
						validationErrors.Add(string.Format("There are not specimen test rows to process for Specimen UID: {0} and Test Name: {1}.",
												specimenTest.SpecimenUid, specimenTest.OrderName));
						break;
					}

					// Same per-type check for the specimen; a clash adds one message and ends the
					// scan.
					bool pendingSpecimenTestExists = PendingSpecimenTestExists(specimenTest.SpecimenUid, specimenTest.DivisionCode,
																			Convert.ToInt16(element["BloodTestTypeId"]));
					if (pendingSpecimenTestExists)
					{
						validationErrors.Add(string.Format("There is already a pending specimen test for Specimen UID: {0} and Test Name: {1}.",
													specimenTest.SpecimenUid, specimenTest.OrderName));
						break;
					}
					// Builds a comma-separated list of the queued rows' ordered test guids for the
					// specimen lock check. A database-null guid adds an empty entry, because
					// DBNull converts to an empty string.
					orderedTestList += comma + element["OrderedTestGuid"].ToString();
					comma = ",";
				}

				if (validationErrors.Count == 0)
				{
					if (LockManager.IsPendingSpecimenTestLocked(specimenTest.PatientSpecimenGuid, orderedTestList, specimenTest.DivisionCode))
					{
						string lockMessage = string.Format(Locking.PendingSpecimenTestExists(specimenTest.SpecimenUid).ResString,
																specimenTest.SpecimenUid);

						validationErrors.Add(lockMessage);

						SendLockingConflictEmail(pendingResultsEmailAddress, lockMessage);
					}
				}
			}

			// Only an error-free run appends work. The caller must still check its own list before
			// running the procedures.
			if (validationErrors.Count == 0)
			{
				if (bloodUnit)
				{
					// Unit results queue their insert, plus task status updates only for a
					// crossmatch that built at least one status row.
					sprocArray.Add("dbo.spHL7InsertPendingBloodUnitTest");
					dtArray.Add(pendingTestBloodUnitTest);
					//this should only happen on test and retest for crossmatch
					if (bloodTestPanelName == BloodTestPanelName.T4LE6 && orderTestTaskStatus.Rows.Count > 0)
					{
						dtArray.Add(orderTestTaskStatus);
						sprocArray.Add("dbo.spUpdateOrderedTestTaskStatus");
					}
				}
				else
				{
					// Specimen results always queue both procedures, even when the task status
					// table has no rows; names and tables go in matching order.
					sprocArray.Add("dbo.spHL7InsertPendingSpecimenTest");
					sprocArray.Add("dbo.spUpdateOrderedTestTaskStatus");
					dtArray.Add(pendingTestPaitentSpecimen);
					dtArray.Add(orderTestTaskStatus);

				}
			}

			return validationErrors;
		}	

		/// <summary>
		/// Sends notice of a lock conflict. With no address nothing is sent, and a failed send is
		/// only logged at info level with the address and text. The validation result is therefore
		/// unchanged either way.
		/// </summary>
		private static void SendLockingConflictEmail(string emailAddress, string messageBody)
		{
			if (emailAddress != null)
			{
				try
				{
					HL7MailMessage mailMessage = new HL7MailMessage();
					mailMessage.SendMessage(emailAddress, "Auto_Instrument.HL7.Parser@DNS        ", "Pending Results Controller Error", messageBody, GlobalContext.Instance().AppSettingsReader.GetValue<string>("VBECS_SmtpServer"));
				}
				catch
				{
					_eventsLogger.Info(string.Format("Error trying to email <{0}> : {1}", emailAddress, messageBody));
				}
			}
		}

		#endregion Public Methods
		#region table constructors

		/// <summary>
		/// Schema for the unit insert table. Column names must match the ones AddPendingUnitRow
		/// writes, because a DataRow indexer throws on an unknown column.
		/// </summary>
		public static DataTable GetInsertPendingBloodUnitTestSprocTable()
		{
			DataTable table = new DataTable("PendingBloodUnitTest");

			table.Columns.Add("BloodUnitTestGuid", typeof(Guid));
			table.Columns.Add("BloodUnitGuid", typeof(Guid));
			table.Columns.Add("BloodTestTypeId", typeof(int));
			table.Columns.Add("BloodUnitId", typeof(string));
			table.Columns.Add("TestDate", typeof(DateTime));
			table.Columns.Add("TestTechId", typeof(string));
			table.Columns.Add("TestResultId", typeof(string));
			table.Columns.Add("AutoInstrumentComments", typeof(string));
			table.Columns.Add("OrderedTestGuid", typeof(Guid));
			table.Columns.Add("OrderedComponentGuid", typeof(Guid));
			table.Columns.Add("AutoInstrumentName", typeof(string));
			table.Columns.Add("DivisionCode", typeof(string));
			table.Columns.Add("PendingTestStatusId", typeof(int));
			table.Columns.Add("UnitResultSetGuid", typeof(Guid));
			table.Columns.Add("OrderedUnitGuid", typeof(Guid));
			table.Columns.Add("LastUpdateUser", typeof(string));
			table.Columns.Add("LastUpdateFunctionId", typeof(int));

			return table;
		}

		/// <summary>
		/// Schema for the specimen insert table filled by AddPendingSpecimenRow; the result set
		/// guid lives in SpecimenResultSetGuid.
		/// </summary>
		public static DataTable GetInsertPendingPatientSpecimenTestSprocTable()
		{
			DataTable table = new DataTable("PendingSpecimenTest");

			table.Columns.Add("OrderedTestGuid", typeof(Guid));
			table.Columns.Add("PatientSpecimenGuid", typeof(Guid));
			table.Columns.Add("BloodTestTypeId", typeof(int));
			table.Columns.Add("TestDate", typeof(DateTime));
			table.Columns.Add("TestTechId", typeof(string));
			table.Columns.Add("TestResultId", typeof(string));
			table.Columns.Add("AutoInstrumentName", typeof(string));
			table.Columns.Add("AutoInstrumentComments", typeof(string));
			table.Columns.Add("DivisionCode", typeof(string));
			table.Columns.Add("PendingTestStatusId", typeof(int));
			table.Columns.Add("SpecimenResultSetGuid", typeof(Guid));
			table.Columns.Add("LastUpdateUser", typeof(string));
			table.Columns.Add("LastUpdateFunctionId", typeof(int));

			return table;
		}

		/// <summary>
		/// Schema for the task status rows written by AddUpdateOrderedTestTaskStatus, with the row
		/// version kept as a byte array.
		/// </summary>
		public static DataTable GetOrderTaskStatusSprocTable()
		{
			DataTable table = new DataTable("PendingSpecimenTest");

			table.Columns.Add("OrderedTestGuid", typeof(Guid));
			table.Columns.Add("RowVersion", typeof(byte[]));
			table.Columns.Add("TaskStatusCode", typeof(string));
			table.Columns.Add("LastUpdateUser", typeof(string));
			table.Columns.Add("LastUpdateFunctionId", typeof(int));

			return table;
		}

		#endregion
		#region internal classes

		/// <summary>
		/// Pending result for a blood unit, adding unit and order guids to PendingTest. Its copy
		/// constructor lets the pre-passes and the antigen and ABO/Rh steps build extra rows
		/// without changing the source test.
		/// </summary>
		public class PendingBloodUnitTest: PendingTest
		{
			public PendingBloodUnitTest(PendingBloodUnitTest pendingTest)
				: base(pendingTest)
			{
				this.PendingBloodUnitTestId = pendingTest.PendingBloodUnitTestId;
				this.BloodUnitTestGuid = pendingTest.BloodUnitTestGuid;
				this.BloodUnitGuid = pendingTest.BloodUnitGuid;
				this.BloodUnitId = pendingTest.BloodUnitId;
				this.OrderedComponentGuid = pendingTest.OrderedComponentGuid;
				this.OrderedUnitGuid = pendingTest.OrderedUnitGuid;
				this.BloodUnitStatusGuid = pendingTest.BloodUnitStatusGuid;
			}

			public PendingBloodUnitTest() :
				base()
			{
				this.PendingBloodUnitTestId = 0;
				this.BloodUnitTestGuid = Guid.Empty;
				this.BloodUnitGuid = Guid.Empty;
				this.BloodUnitId = string.Empty;
				this.OrderedComponentGuid = Guid.Empty;
				this.OrderedUnitGuid = Guid.Empty;
				this.BloodUnitStatusGuid = Guid.Empty;
			}

			public int PendingBloodUnitTestId { get; set; }
			public Guid BloodUnitTestGuid { get; set; }
			public Guid BloodUnitGuid { get; set; }
			public string BloodUnitId { get; set; }
			public Guid OrderedComponentGuid { get; set; }
			public Guid OrderedUnitGuid { get; set; }
			public Guid BloodUnitStatusGuid { get; set; }

		}

		/// <summary>
		/// Pending result for a patient specimen, adding the specimen uid and the order name used
		/// in messages.
		/// </summary>
		public class PendingSpecimenTest : PendingTest
		{
			public PendingSpecimenTest(PendingSpecimenTest pendingTest)
				: base(pendingTest)
			{
				this.SpecimenTestGuid = pendingTest.SpecimenTestGuid;
				this.OrderName = pendingTest.OrderName;
				this.SpecimenUid = pendingTest.SpecimenUid;
			}

			public PendingSpecimenTest() :
				base()
			{
				this.SpecimenTestGuid = Guid.Empty;
				this.OrderName = string.Empty;
				this.SpecimenUid = string.Empty;
			}

			public Guid SpecimenTestGuid { get; set; }
			public string OrderName { get; set; }
			public string SpecimenUid { get; set; }

		}

		/// <summary>
		/// Fields shared by unit and specimen results. TestResultText holds the instrument's raw
		/// text, and TestResultId holds the normalised code that gets stored.
		/// </summary>
		public class PendingTest
		{
			/// <summary>
			/// Copies every field except TaskStatusCode, which stays null on clones. RowVersion
			/// copies the array reference, so both tests share the same array.
			/// </summary>
			public PendingTest(PendingTest pendingTest)
			{
				this.BloodTestTypeId = pendingTest.BloodTestTypeId;
				this.BloodTestTypeName = pendingTest.BloodTestTypeName;
				this.TestTechId = pendingTest.TestTechId;
				this.TestDate = pendingTest.TestDate;
				this.TestResultId = pendingTest.TestResultId;
				this.TestTechUserName = pendingTest.TestTechUserName;
				this.TestResultText = pendingTest.TestResultText;
				this.AutoInstrumentComments = pendingTest.AutoInstrumentComments;
				this.AutoInstrumentName = pendingTest.AutoInstrumentName;
				this.DivisionCode = pendingTest.DivisionCode;
				this.PendingTestStatusId = pendingTest.PendingTestStatusId;
				this.ResultSetGuid = pendingTest.ResultSetGuid;
				this.OrderableTestId = pendingTest.OrderableTestId;
				this.OrderableTestName = pendingTest.OrderableTestName;
				this.RowVersion = pendingTest.RowVersion;
				this.LastUpdateUser = pendingTest.LastUpdateUser;
				this.OrderedTestGuid = pendingTest.OrderedTestGuid;
				this.PatientSpecimenGuid = pendingTest.PatientSpecimenGuid;
			}

			/// <summary>
			/// Strings and guids default to empty; TestDate and TaskStatusCode keep their type
			/// defaults.
			/// </summary>
			public PendingTest()
			{
				this.BloodTestTypeId = 0;
				this.BloodTestTypeName = string.Empty;
				this.TestTechId = string.Empty;
				this.TestResultId = string.Empty;
				this.TestTechUserName = string.Empty;
				this.TestResultText = string.Empty;
				this.AutoInstrumentComments = string.Empty;
				this.AutoInstrumentName = string.Empty;
				this.DivisionCode = string.Empty;
				this.PendingTestStatusId = 0;
				this.ResultSetGuid = Guid.Empty;
				this.OrderableTestId = 0;
				this.OrderableTestName = string.Empty;
				this.RowVersion = null;
				this.LastUpdateUser = string.Empty;
				this.OrderedTestGuid = Guid.Empty;
				this.PatientSpecimenGuid = Guid.Empty;
			}

			public int BloodTestTypeId { get; set; }
			public string BloodTestTypeName { get; set; }
			public DateTime TestDate { get; set; }
			public string TestTechId { get; set; }
			public string TestResultId { get; set; }
			public string TestTechUserName { get; set; }
			public string TestResultText { get; set; }
			public string AutoInstrumentComments { get; set; }
			public string AutoInstrumentName { get; set; }
			public string DivisionCode { get; set; }
			/// <summary>
			/// Held as a byte; the builders assign the pending verification status cast to byte.
			/// </summary>
			public byte PendingTestStatusId { get; set; }
			public Guid ResultSetGuid { get; set; }
			public int OrderableTestId { get; set; }
			public string OrderableTestName { get; set; }
			public byte[] RowVersion { get; set; }
			public string LastUpdateUser { get; set; }
			public Guid OrderedTestGuid { get; set; }
			public Guid PatientSpecimenGuid { get; set; }
			/// <summary>
			/// Set only by GetPendingSpecimenTests from the order row. Unit tests leave it null,
			/// which compares unequal to the pending verification code, so the crossmatch status
			/// update after the loop is queued whenever the first test has an ordered test guid.
			/// </summary>
			public string TaskStatusCode { get; set; }
		}
		#endregion
	}

}
