/*
 * Calls PostgreSQL functions through Npgsql, taking SQL Server style SqlParameter arrays from
 * callers. CreateCommand turns each parameter into a named argument with a mapped type. GetData
 * runs the select in its own connection and transaction and, for refcursor results, fetches each
 * cursor before committing. TransactionalGetValue runs many calls under one transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Npgsql;
using NpgsqlTypes;

namespace renrelio.vbecs.DAL
{
    /// <summary>
    /// Runs the application's stored procedures on the database named by the "vbecs" connection string.
    /// Each procedure is a PostgreSQL function of the same name, called with named arguments taken from
    /// the parameter names (without "@"). A function returning refcursors gives one table per cursor.
    /// </summary>
    public class StoredProcedure
    {
        /// <summary>
        /// Each call opens a new connection, which the caller must dispose. The "vbecs" entry has
        /// to exist among the configuration's connection strings.
        /// </summary>
        private static NpgsqlConnection OpenConnection()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["vbecs"].ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// A null whose type was only inferred (SqlParameter's default NVarChar) goes as an untyped null,
        /// so the database takes the type of the function's argument.
        /// </summary>
        private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, NpgsqlTransaction transaction, string storedProcedureName, IEnumerable<SqlParameter> parameters)
        {
            NpgsqlCommand command = new NpgsqlCommand { Connection = connection, Transaction = transaction };
            List<string> arguments = new List<string>();
            foreach (SqlParameter parameter in parameters ?? new SqlParameter[0])
            {
                // The "@" is dropped because PostgreSQL named notation takes bare names:
                // "@DivisionCode" becomes "DivisionCode => @DivisionCode". The unquoted name folds
                // to lower case, matching an argument divisioncode.
                string name = parameter.ParameterName.TrimStart('@');
                arguments.Add(string.Format("{0} => @{0}", name));
                NpgsqlParameter npgsqlParameter = new NpgsqlParameter(name, parameter.Value ?? DBNull.Value);
                NpgsqlDbType type;
                // A null that was declared NVarChar on purpose is also sent untyped.
                bool untypedNull = npgsqlParameter.Value == DBNull.Value && parameter.SqlDbType == SqlDbType.NVarChar;
                // A SqlDbType missing from TypeMap, for example Float, leaves the type for Npgsql
                // to infer from the value.
                if (!untypedNull && TypeMap.TryGetValue(parameter.SqlDbType, out type))
                    npgsqlParameter.NpgsqlDbType = type;
                command.Parameters.Add(npgsqlParameter);
            }
            // For LockManager this gives "select * from
            // spGetPendingSpecimenTestLocks(PatientSpecimenGuid => @PatientSpecimenGuid, ...)",
            // and with no parameters the argument list is "()". The name goes in unquoted, so it
            // folds to lower case too.
            command.CommandText = string.Format("select * from {0}({1})", storedProcedureName, string.Join(", ", arguments));
            return command;
        }

        /// <summary>
        /// Every character type goes as varchar and TinyInt widens to smallint. The SQL Server
        /// Timestamp row version goes as bytea, so row version values travel as bytes.
        /// </summary>
        private static readonly Dictionary<SqlDbType, NpgsqlDbType> TypeMap = new Dictionary<SqlDbType, NpgsqlDbType>
        {
            { SqlDbType.VarChar, NpgsqlDbType.Varchar }, { SqlDbType.NVarChar, NpgsqlDbType.Varchar },
            { SqlDbType.Char, NpgsqlDbType.Varchar }, { SqlDbType.NChar, NpgsqlDbType.Varchar },
            { SqlDbType.Text, NpgsqlDbType.Text }, { SqlDbType.NText, NpgsqlDbType.Text },
            { SqlDbType.Int, NpgsqlDbType.Integer }, { SqlDbType.SmallInt, NpgsqlDbType.Smallint },
            { SqlDbType.TinyInt, NpgsqlDbType.Smallint }, { SqlDbType.BigInt, NpgsqlDbType.Bigint },
            { SqlDbType.Bit, NpgsqlDbType.Boolean }, { SqlDbType.UniqueIdentifier, NpgsqlDbType.Uuid },
            { SqlDbType.DateTime, NpgsqlDbType.Timestamp }, { SqlDbType.SmallDateTime, NpgsqlDbType.Timestamp },
            { SqlDbType.Decimal, NpgsqlDbType.Numeric }, { SqlDbType.Timestamp, NpgsqlDbType.Bytea },
            { SqlDbType.VarBinary, NpgsqlDbType.Bytea }, { SqlDbType.Binary, NpgsqlDbType.Bytea },
        };

        /// <summary>
        /// Runs the procedure and returns its result tables.
        /// </summary>
        public static DataSet GetData(string storedProcedureName, SqlParameter[] parameters)
        {
            DataSet dataSet = new DataSet();
            // The transaction is what keeps refcursors open: PostgreSQL closes them when the
            // transaction ends, so every fetch below must run before Commit.
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlTransaction transaction = connection.BeginTransaction())
            {
                DataTable result = new DataTable();
                using (NpgsqlCommand command = CreateCommand(connection, transaction, storedProcedureName, parameters))
                using (NpgsqlDataReader reader = command.ExecuteReader())
                    result.Load(reader);
                // PostgreSQL names a scalar function's single output column after the function, so
                // the schema prefix is cut and the name lowered: "dbo.spGetX" expects column
                // "spgetx". Only then, with at least one row, is pg_cursors asked.
                if (result.Columns.Count == 1 && result.Columns[0].ColumnName == storedProcedureName.Substring(storedProcedureName.LastIndexOf('.') + 1).ToLowerInvariant()
                    && result.Rows.Count > 0 && IsRefCursor(connection, transaction, result))
                {
                    // Each row names one cursor, and tables are added in row order. The name is
                    // double-quoted because generated names such as "<unnamed portal 1>" hold
                    // spaces.
                    foreach (DataRow row in result.Rows)
                    {
                        DataTable table = new DataTable();
                        using (NpgsqlCommand fetch = new NpgsqlCommand(string.Format("fetch all in \"{0}\"", row[0]), connection, transaction))
                        using (NpgsqlDataReader reader = fetch.ExecuteReader())
                            table.Load(reader);
                        dataSet.Tables.Add(table);
                    }
                }
                else
                    dataSet.Tables.Add(result);
                transaction.Commit();
            }
            return dataSet;
        }

        /// <summary>
        /// Only the first row's value is looked up among the session's open cursors. A text column
        /// that merely shares the function's name is returned as data.
        /// </summary>
        private static bool IsRefCursor(NpgsqlConnection connection, NpgsqlTransaction transaction, DataTable result)
        {
            using (NpgsqlCommand command = new NpgsqlCommand("select 1 from pg_cursors where name = @name", connection, transaction))
            {
                command.Parameters.AddWithValue("name", result.Rows[0][0].ToString());
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Runs the procedure and returns its first result table.
        /// </summary>
        public static DataTable GetDataTable(string storedProcedureName, SqlParameter[] parameters)
        {
            // This is the first cursor's table when the function returns refcursors, otherwise the
            // plain select result; LockManager counts its rows.
            DataSet dataSet = GetData(storedProcedureName, parameters);
            return dataSet.Tables.Count > 0 ? dataSet.Tables[0] : null;
        }

        /// <summary>
        /// Runs storedProcedureNames[i] once for each row of dataTables[i], with one parameter per column
        /// ("@" + column name), all in one transaction: either every call is committed or none is.
        /// </summary>
        public int TransactionalGetValue(ArrayList storedProcedureNames, ArrayList dataTables)
        {
            // The lists pair up by index, so storedProcedureNames[i] runs with dataTables[i].
            // calls counts executions: tables of 3 and then 2 rows give 5, and an empty table adds
            // none.
            int calls = 0;
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlTransaction transaction = connection.BeginTransaction())
            {
                for (int i = 0; i < storedProcedureNames.Count; i++)
                {
                    DataTable table = (DataTable)dataTables[i];
                    foreach (DataRow row in table.Rows)
                    {
                        List<SqlParameter> parameters = new List<SqlParameter>();
                        foreach (DataColumn column in table.Columns)
                            parameters.Add(new SqlParameter("@" + column.ColumnName, row[column]));
                        using (NpgsqlCommand command = CreateCommand(connection, transaction, (string)storedProcedureNames[i], parameters))
                            command.ExecuteNonQuery();
                        calls++;
                    }
                }
                // Reached only when every call succeeded. A failing call throws past it, and
                // disposing the transaction rolls back the earlier calls.
                transaction.Commit();
            }
            return calls;
        }
    }
}
