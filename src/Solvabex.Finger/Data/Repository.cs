/*
 * Pushes attendance logs to the SAM.ERP SQL Server database, using the local store as a retry
 * queue. InsertData first stores the incoming logs locally, then reads back every unsent record,
 * including ones left from earlier runs. It sends each record as its own INSERT ... SELECT
 * statement. A record is flagged as sent only when its statement runs without error, so failed
 * ones stay queued for the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Solvabex.Finger.Models;
using Solvabex.Finger.Extensions;
using PTC.Framework.Security;
using System.Data.SqlClient;

namespace Solvabex.Finger.Data
{
    public static class Repository
    {
        /// <summary>
        /// Runs one non-query on a fresh connection; any error, including in the connection lookup,
        /// is logged and returned as false rather than thrown.
        /// </summary>
        private static bool ExecuteSQL(string command)
        {
            try
            {
                string SamConn = ConnectionManager.GetConnectionByName("SAM.ERP", "<CONNECTION_KEY>");
                using (SqlConnection sc = new SqlConnection(SamConn))
                {
                    using (SqlCommand com = new SqlCommand(command, sc))
                    {
                        sc.Open();
                        com.ExecuteNonQuery();
                        sc.Close();
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                Extension.WriteLog("Repository: " + ex.Message, true);
                return false;
            }

        }
        /// <summary>
        /// Builds one INSERT ... SELECT per log. EmpID fills both the employee and creator columns,
        /// date and time come from the model's GetDate and GetTime strings, and server functions
        /// fill the save date and department values.
        /// </summary>
        private static string InsertDataScript(InOutLog obj)
        {
            string Scripts = @"                          
                            INSERT INTO [dbo].[TblInouttestGetdata]
                                       ([EmpID],
                                        [CreateUserID],
                                        [WorkDate],
                                        [Time1],
                                        [FromBioInserted],
                                        [RecId],
                                        [IP],
                                        [SaveDate],
                                        [DepartmentInfo_ID],
                                        [DepCode],
                                        [WorkDateSh])

                            select " + obj.EmpID.ToString() + @",
                                   " + obj.EmpID.ToString() + @",
                                   '" + obj.GetDate + @"',
                                   '" + obj.GetTime + @"',
                                   1,
                                   0,
                                   '" + (obj.IpAddress ?? "").Replace("'", "''") + @"',
                                   getdate(),
                                   dbo.GetDepCode(),
                                   dbo.GetDepCode(),
                                   dbo.Today('" + obj.GetDate + @"') 
                            ";
            return Scripts;
        }

        public static void InsertData(List<InOutLog> lstobj, bool dataLogEnable)
        {
            // Storing before sending means a failed send still leaves the new logs queued locally.
            LocalDB.InsertRecord(lstobj);

            StringBuilder Command = new StringBuilder();
        
            List<InOutLog> lstUnSended =  LocalDB.GetUnSendedRecords();

            foreach (InOutLog item in lstUnSended)
            {
                Command.Append(InsertDataScript(item));
            }

            // The concatenated script is used only for the data log and the emptiness check;
            // sending happens per record below.
            string result = Command.ToString();

            if(dataLogEnable)
            {
                Extension.WriteLog("------", false, "DataLog");
                Extension.WriteLog(result, false, "DataLog");
                Extension.WriteLog("------", false, "DataLog");
            }

            if (!string.IsNullOrWhiteSpace(result))
            {
                foreach (InOutLog item in lstUnSended)
                {
                    // Sending per record keeps one failure from blocking the rest; with three
                    // queued logs where the second fails, the first and third are flagged and the
                    // second is retried next time.
                    if (ExecuteSQL(InsertDataScript(item)))
                        LocalDB.UpdateSendedRecords(new List<InOutLog> { item });
                }
            }  
        }
    }
}
