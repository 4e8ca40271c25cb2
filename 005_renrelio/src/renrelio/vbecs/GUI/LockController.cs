using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// The record locks a form holds. A lock belongs to a lock session: records locked in the same session
    /// (a form and the dialogs it shares its session with) are not a conflict; a record locked in another
    /// session is.
    /// </summary>
    public class LockController
    {
        private readonly List<Guid> _lockedRecords = new List<Guid>();

        public LockController() : this(Guid.NewGuid()) { }

        public LockController(Guid lockSessionGuid)
        {
            LockSessionGuid = lockSessionGuid;
        }

        public Guid LockSessionGuid { get; private set; }

        /// <summary>
        /// True when the last SetLocks met a record locked in another session.
        /// </summary>
        public bool LockingConflict { get; set; }

        /// <summary>
        /// Locks each record for this session; false (and LockingConflict) when another session holds one of them.
        /// </summary>
        public bool SetLocks(params Guid[] recordGuids)
        {
            LockingConflict = false;
            foreach (Guid recordGuid in recordGuids)
            {
                DataTable holder = StoredProcedure.GetDataTable("SetRecordLock", new[]
                {
                    new SqlParameter("@LockedRecordGuid", recordGuid), new SqlParameter("@LockSessionGuid", LockSessionGuid),
                    new SqlParameter("@VbecsUserId", (object)LogonUser.LogonUserName ?? DBNull.Value), new SqlParameter("@DivisionCode", (object)LogonUser.LogonUserDivisionCode ?? DBNull.Value)
                });
                if ((Guid)holder.Rows[0]["LockSessionGuid"] != LockSessionGuid)
                {
                    LockingConflict = true;
                    return false;
                }
                // A record this session had already locked (for the parent form) stays the parent's to release.
                if ((bool)holder.Rows[0]["LockCreated"])
                {
                    _lockedRecords.Add(recordGuid);
                }
            }
            return true;
        }

        /// <summary>
        /// Releases the locks this controller took on these records; records it does not hold are left alone.
        /// </summary>
        public void ReleaseLocks(params Guid[] recordGuids)
        {
            foreach (Guid recordGuid in recordGuids)
            {
                if (_lockedRecords.Remove(recordGuid))
                {
                    StoredProcedure.GetDataTable("ReleaseRecordLock", new[] { new SqlParameter("@LockedRecordGuid", recordGuid), new SqlParameter("@LockSessionGuid", LockSessionGuid) });
                }
            }
        }

        public void ReleaseAllLocks()
        {
            ReleaseLocks(_lockedRecords.ToArray());
        }
    }
}
