/*
 * Keeps a local LiteDB store of attendance logs in MyData.db beside the executable. It acts as a
 * queue, so records survive until the server accepts them. Each method opens and disposes its own
 * database handle. Records are inserted unsent, read back by their unsent flag, and flagged once
 * delivered.
 */
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using Solvabex.Finger.Models;

namespace Solvabex.Finger.Data
{
    public static class LocalDB
    {
        public static void InsertRecord(List<InOutLog> lstobj)
        {
            using (LiteDatabase db = new LiteDatabase(System.Windows.Forms.Application.StartupPath + "\\MyData.db"))
            {
                var col = db.GetCollection<InOutLog>("logs");
                col.InsertBulk(lstobj);
            }
        }
        public static List<InOutLog> GetUnSendedRecords()
        {
            List<InOutLog> result;
            using (LiteDatabase db = new LiteDatabase(System.Windows.Forms.Application.StartupPath + "\\MyData.db"))
            {
                var col = db.GetCollection<InOutLog>("logs");
                // Loads every stored log and filters in memory; the returned objects carry the
                // store's Id, which later updates need in order to match.
                result = col.FindAll().Where(l => l.IsSended == false).ToList();
            }
            return result;
        }
        public static void UpdateSendedRecords(List<InOutLog> lstobj)
        {
            using (LiteDatabase db = new LiteDatabase(System.Windows.Forms.Application.StartupPath + "\\MyData.db"))
            {
                var col = db.GetCollection<InOutLog>("logs");
                foreach(InOutLog item in lstobj)
                {
                    item.IsSended = true;
                    // Update matches on Id, so items must come from GetUnSendedRecords; the flag
                    // is also set on the caller's own object.
                    col.Update(item);
                }
            }
        }

    }
}
