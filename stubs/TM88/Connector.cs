// Stand-in for the TM88 time clock and its driver TM88.dll: a plain device whose memory is the text file
// TM88-<ip>-<port>.txt in this DLL's folder, one record a line: <enroll number>,<verify mode>,<yyyy-MM-dd HH:mm>.
// No such file means no device answers at that address.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TM88
{
    public class Connector
    {
        private readonly string deviceFile;
        private readonly string readCountFile;

        public Connector(string ip, string port, string password, int deviceNo)
        {
            deviceFile = Path.Combine(Path.GetDirectoryName(typeof(Connector).Assembly.Location), "TM88-" + ip + "-" + port + ".txt");
            readCountFile = deviceFile + ".read";
        }

        public DataTable GetAllLogs()
        {
            return ReadLogs(0);
        }

        // Records added since the previous GetNewLogs; the count handed out is kept beside the device file.
        public DataTable GetNewLogs()
        {
            int handedOut = File.Exists(readCountFile) ? int.Parse(File.ReadAllText(readCountFile)) : 0;
            DataTable table = ReadLogs(handedOut);
            if (table != null)
                File.WriteAllText(readCountFile, (handedOut + table.Rows.Count).ToString());
            return table;
        }

        public bool RemoveDeviceLog()
        {
            if (!File.Exists(deviceFile))
                return false;
            File.WriteAllText(deviceFile, "");
            File.Delete(readCountFile);
            return true;
        }

        private DataTable ReadLogs(int skip)
        {
            if (!File.Exists(deviceFile))
                return null;
            DataTable table = new DataTable();
            foreach (string column in new[] { "dwEnrollNumber", "dwVerifyMode", "dwYear", "dwMonth", "dwDay", "dwHour", "dwMinute" })
                table.Columns.Add(column, typeof(int));
            foreach (string line in File.ReadAllLines(deviceFile).Where(l => l.Trim().Length > 0).Skip(skip))
            {
                string[] parts = line.Split(',');
                DateTime time = DateTime.ParseExact(parts[2].Trim(), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                table.Rows.Add(int.Parse(parts[0]), int.Parse(parts[1]), time.Year, time.Month, time.Day, time.Hour, time.Minute);
            }
            return table;
        }
    }
}
