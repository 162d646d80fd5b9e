/*
 * Attendance record shared by the engines, the local store and the SQL export. Its date and time
 * are held either as separate fields or as one FullDatetime.
 */
using System;

namespace Solvabex.Finger.Models
{
    public class InOutLog
    {
        /// <summary>
        /// LiteDB uses Id as the document key and fills it on insert; updates match on it.
        /// </summary>
        public int Id { get; set; }
        public bool IsSended { get; set; }
        public long EmpID { get; set; }
        public int Day { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int MachineNo { get; set; }
        public VerifyMode verifyMode { get; set; }
        public int DeviceRecID { get; set; }
        /// <summary>
        /// Yields yyyyMMdd text, preferring FullDatetime when it is set; month 3 and day 7 render
        /// as "03" and "07".
        /// </summary>
        public string GetDate
        {
            get
            {
                if (FullDatetime != null)
                    return FullDatetime.Value.Year.ToString() + FullDatetime.Value.Month.ToString("00") + FullDatetime.Value.Day.ToString("00");
                else
                    return Year.ToString() + Month.ToString("00") + Day.ToString("00"); 
            } 
        }
        /// <summary>
        /// Yields HHmm text; for example, hour 9 and minute 5 give "0905".
        /// </summary>
        public string GetTime
        {
            get
            {
                if (FullDatetime != null)
                    return FullDatetime.Value.Hour.ToString("00") + FullDatetime.Value.Minute.ToString("00");
                else
                    return Hour.ToString("00") + Minute.ToString("00");
            }
        }

        public string IpAddress { get; set; }
        public DateTime? FullDatetime { get; set; }
    }
    public enum VerifyMode
    {
        Finger=1,
        Password=2,
        Card=3,
        Face=4,
        Eye=5,
        Voice=6
    }
}
