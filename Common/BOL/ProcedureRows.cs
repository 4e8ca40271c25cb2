using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    internal static class ProcedureRows
    {
        /// <summary>
        /// Runs the procedure with one GUID parameter and makes an object of each row it returns.
        /// </summary>
        internal static List<T> Get<T>(string storedProcedureName, string parameterName, Guid value, Func<DataRow, T> create)
        {
            DataTable table = StoredProcedure.GetDataTable(storedProcedureName,
                new[] { new SqlParameter(parameterName, SqlDbType.UniqueIdentifier) { Value = value } });
            return table.Rows.Cast<DataRow>().Select(create).ToList();
        }
    }
}
