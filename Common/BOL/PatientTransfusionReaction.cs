using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Npgsql;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The transfusion reaction workup of a TRW order, saved step by step: each save stores its rows and moves
    /// PartialSaveId on in one transaction, provided nobody changed the workup since it was read.
    /// </summary>
    public class PatientTransfusionReaction
    {
        /// <summary>
        /// SQLSTATE the database raises when an update meets another row version.
        /// </summary>
        private const string RowVersionViolation = "VB001";

        /// <summary>
        /// The workup of the order; PartialSaveId None when no step of it is saved yet.
        /// </summary>
        public PatientTransfusionReaction(OrderedTest orderedTest)
        {
            DataTable table = StoredProcedure.GetDataTable("GetPatientTransfusionReaction", new[] { new SqlParameter("@OrderedTestGuid", orderedTest.OrderedTestGuid) });
            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                PatientTransfusionReactionGuid = (Guid)row["PatientTransfusionReactionGuid"];
                PartialSaveId = (PatientTransfusionPartialSaveId)(int)row["PartialSaveId"];
                PreSpecimenNotAvailableIndicator = (bool)row["PreSpecimenNotAvailableIndicator"];
                PostSpecimenNotAvailableIndicator = (bool)row["PostSpecimenNotAvailableIndicator"];
                RowVersion = (byte[])row["RowVersion"];
            }
        }

        public Guid PatientTransfusionReactionGuid { get; private set; }

        public PatientTransfusionPartialSaveId PartialSaveId { get; private set; }

        public bool PreSpecimenNotAvailableIndicator { get; private set; }

        public bool PostSpecimenNotAvailableIndicator { get; private set; }

        public byte[] RowVersion { get; private set; }

        /// <summary>
        /// The saved implicated units (TransfusionReaction).
        /// </summary>
        public ArrayList GetTransfusionReactions()
        {
            ArrayList reactions = new ArrayList();
            foreach (DataRow row in GetRows("GetTransfusionReactions").Rows)
            {
                reactions.Add(new TransfusionReaction(row));
            }
            return reactions;
        }

        /// <summary>
        /// The saved comments (PatientTransfusionComment) of the units and of the workup.
        /// </summary>
        public ArrayList GetPatientTransfusionComments()
        {
            ArrayList comments = new ArrayList();
            foreach (DataRow row in GetRows("GetPatientTransfusionComments").Rows)
            {
                comments.Add(new PatientTransfusionComment(row));
            }
            return comments;
        }

        /// <summary>
        /// The saved symptoms, each an ArrayList of symptom id and text.
        /// </summary>
        public ArrayList GetSymtoms()
        {
            return ToLists(GetRows("GetPatientTransfusionReactionSymptoms"));
        }

        /// <summary>
        /// The symptoms to choose from, each an ArrayList of symptom id and text.
        /// </summary>
        public static ArrayList GetTransfusionReactionSymptoms()
        {
            return ToLists(StoredProcedure.GetDataTable("GetTransfusionReactionSymptoms", null));
        }

        /// <summary>
        /// The results of a bag's hemolysis inspection, each an ArrayList of code and text.
        /// </summary>
        public static ArrayList GetHemolysisInspections()
        {
            return ToLists(StoredProcedure.GetDataTable("GetHemolysisInspections", null));
        }

        /// <summary>
        /// Stores the implicated units (TransfusionReaction), their bag comments and the exception reports of failed
        /// clerical checks (null for none); no units means none were identified.
        /// </summary>
        public bool SaveImplicatedBloodUnits(ArrayList transfusionReactions, ArrayList comments, DataTable clericalCheckExceptions)
        {
            ArrayList names = new ArrayList { "UpdatePatientTransfusionReactionPartialSave", "InsertTransfusionReaction" };
            DataTable units = NewTable("PatientTransfusionReactionGuid", "PatientTransfusionGuid", "BagReturnedIndicator", "BagHemolysisInspectionCode", "BagClericalChecksOkIndicator", "LastUpdateUser");
            foreach (TransfusionReaction unit in transfusionReactions)
            {
                units.Rows.Add(PatientTransfusionReactionGuid, unit.PatientTransfusionGuid, unit.BagReturnedIndicator, unit.BagHemolysisInspectionCode, unit.BagClericalChecksOkIndicator, LogonUser.LogonUserName);
            }
            ArrayList tables = new ArrayList { PartialSaveTable(PatientTransfusionPartialSaveId.ImplicatedUnitListSaved), units };
            names.Add("InsertPatientTransfusionComment");
            tables.Add(CommentTable(comments));
            if (clericalCheckExceptions != null)
            {
                names.Add("Insert" + clericalCheckExceptions.TableName);
                tables.Add(clericalCheckExceptions);
            }
            return Save(names, tables);
        }

        /// <summary>
        /// Stores the chosen symptoms (each an ArrayList starting with the symptom id) and the symptom details.
        /// </summary>
        public bool SaveSymptoms(ArrayList symptoms, PatientTransfusionComment symptomDetails)
        {
            DataTable chosen = NewTable("PatientTransfusionReactionGuid", "SymptomId");
            foreach (ArrayList symptom in symptoms)
            {
                chosen.Rows.Add(PatientTransfusionReactionGuid, Convert.ToInt16(symptom[0]));
            }
            return Save(new ArrayList { "UpdatePatientTransfusionReactionPartialSave", "InsertPatientTransfusionReactionSymptom", "InsertPatientTransfusionComment" },
                        new ArrayList { PartialSaveTable(PatientTransfusionPartialSaveId.SymptomsSaved), chosen, CommentTable(new ArrayList { symptomDetails }) });
        }

        /// <summary>
        /// Stores whether the pre- and post-transfusion specimens are available, creating the order's workup when it has none.
        /// </summary>
        public bool SaveSpecimen(bool preSpecimenNotAvailable, bool postSpecimenNotAvailable, OrderedTest orderedTest)
        {
            DataTable specimen = NewTable("PatientTransfusionReactionGuid", "OrderedTestGuid", "PatientGuid", "PartialSaveId",
                                          "PreSpecimenNotAvailableIndicator", "PostSpecimenNotAvailableIndicator", "RowVersion", "LastUpdateUser");
            specimen.Rows.Add(PatientTransfusionReactionGuid == Guid.Empty ? Guid.NewGuid() : PatientTransfusionReactionGuid, orderedTest.OrderedTestGuid,
                              orderedTest.Patient.PatientGuid, (int)PatientTransfusionPartialSaveId.SpecimenSaved, preSpecimenNotAvailable,
                              postSpecimenNotAvailable, (object)RowVersion ?? DBNull.Value, LogonUser.LogonUserName);
            return Save(new ArrayList { "SavePatientTransfusionReactionSpecimen" }, new ArrayList { specimen });
        }

        /// <summary>
        /// Stores the serologic results (TransfusionReactionTest: of the specimens, of the implicated units) and their
        /// comments, and completes the workup and its order's task.
        /// </summary>
        public bool SaveSerologicTests(ArrayList specimenTests, ArrayList unitTests, ArrayList testComments, OrderedTest orderedTest, DataTable exceptions, ArrayList workloadProcessIds)
        {
            DataTable task = NewTable("OrderedTestGuid", "TaskStatusCode", "RowVersion", "LastUpdateUser");
            task.Rows.Add(orderedTest.OrderedTestGuid, Utility.GetTaskStatusCodeFromEnum(TaskStatus.Completed).ToString(), orderedTest.RowVersion, LogonUser.LogonUserName);
            DataTable tests = NewTable("PatientTransfusionReactionGuid", "BloodUnitGuid", "TestName", "PreTransfusionInterp", "PostTransfusionInterp",
                                       "TestDate", "TestedBy", "RackName", "InstrumentName", "LastUpdateUser");
            ArrayList allTests = new ArrayList(specimenTests);
            allTests.AddRange(unitTests);
            foreach (TransfusionReactionTest test in allTests)
            {
                tests.Rows.Add(PatientTransfusionReactionGuid, NullIfEmpty(test.BloodUnitGuid), test.TestName, test.PreTransfusionInterp, test.PostTransfusionInterp,
                               test.TestDate, test.TestedBy, test.RackName, test.InstrumentName, LogonUser.LogonUserName);
            }
            ArrayList names = new ArrayList { "UpdatePatientTransfusionReactionPartialSave", "UpdateOrderedTestTaskStatus", "InsertTransfusionReactionTest", "InsertPatientTransfusionComment" };
            ArrayList tables = new ArrayList { PartialSaveTable(PatientTransfusionPartialSaveId.Complete), task, tests, CommentTable(testComments) };
            if (exceptions != null)
            {
                names.Add("Insert" + exceptions.TableName);
                tables.Add(exceptions);
            }
            return Save(names, tables);
        }

        /// <summary>
        /// The saved serologic results (TransfusionReactionTest).
        /// </summary>
        public List<TransfusionReactionTest> GetSerologicTests()
        {
            return ProcedureRows.Get("GetTransfusionReactionTests", "@PatientTransfusionReactionGuid", PatientTransfusionReactionGuid, row => new TransfusionReactionTest(row));
        }

        /// <summary>
        /// The printed workup: the patient and specimen, the implicated units, the symptoms, the serologic tests and the
        /// comments on the symptoms and tests, a table each.
        /// </summary>
        public DataSet GetWorkupReport()
        {
            return StoredProcedure.GetData("GetTransfusionReactionWorkupReport", new[] { new SqlParameter("@PatientTransfusionReactionGuid", PatientTransfusionReactionGuid) });
        }

        private DataTable GetRows(string storedProcedureName)
        {
            return StoredProcedure.GetDataTable(storedProcedureName, new[] { new SqlParameter("@PatientTransfusionReactionGuid", PatientTransfusionReactionGuid) });
        }

        private static ArrayList ToLists(DataTable table)
        {
            ArrayList lists = new ArrayList();
            foreach (DataRow row in table.Rows)
            {
                lists.Add(new ArrayList(row.ItemArray));
            }
            return lists;
        }

        private static DataTable NewTable(params string[] columns)
        {
            DataTable table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(object));
            }
            return table;
        }

        private DataTable PartialSaveTable(PatientTransfusionPartialSaveId step)
        {
            DataTable table = NewTable("PatientTransfusionReactionGuid", "PartialSaveId", "RowVersion", "LastUpdateUser");
            table.Rows.Add(PatientTransfusionReactionGuid, (int)step, RowVersion, LogonUser.LogonUserName);
            return table;
        }

        /// <summary>
        /// Comments with neither a canned comment nor text are left out.
        /// </summary>
        private DataTable CommentTable(ArrayList comments)
        {
            DataTable table = NewTable("PatientTransfusionReactionGuid", "PatientTransfusionGuid", "CannedCommentGuid", "PatientTransfusionCommentText", "CommentCategoryCode", "LastUpdateUser");
            foreach (PatientTransfusionComment comment in comments)
            {
                if (comment.CannedCommentGuid != Guid.Empty || comment.PatientTransfusionCommentText.Trim().Length > 0)
                {
                    table.Rows.Add(PatientTransfusionReactionGuid, NullIfEmpty(comment.PatientTransfusionGuid), NullIfEmpty(comment.CannedCommentGuid),
                                   comment.PatientTransfusionCommentText, comment.CommentCategoryCode, LogonUser.LogonUserName);
                }
            }
            return table;
        }

        private static object NullIfEmpty(Guid guid)
        {
            return guid == Guid.Empty ? (object)DBNull.Value : guid;
        }

        /// <summary>
        /// Runs the step's procedures in one transaction; false when the database refused them.
        /// </summary>
        private static bool Save(ArrayList storedProcedureNames, ArrayList dataTables)
        {
            try
            {
                new StoredProcedure().TransactionalGetValue(storedProcedureNames, dataTables);
                return true;
            }
            catch (PostgresException e) when (e.SqlState == RowVersionViolation)
            {
                throw new RowVersionException(e.MessageText, e);
            }
            catch (NpgsqlException)
            {
                return false;
            }
        }
    }
}
