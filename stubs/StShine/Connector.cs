// Stand-in for the ST-Shine time clock and its driver StShine.dll: a plain device whose memory is the text file
// StShine-<ip>-<port>.txt in this DLL's folder, one record a line: <employee id>,<yyyy-MM-dd HH:mm:ss>.
// No such file means no device answers at that address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StShine
{
    public class Connector
    {
        private readonly string deviceFile;

        public Connector(string ip, string port)
        {
            deviceFile = Path.Combine(Path.GetDirectoryName(typeof(Connector).Assembly.Location), "StShine-" + ip + "-" + port + ".txt");
        }

        public List<Tuple<string, string>> GetLogs()
        {
            if (!File.Exists(deviceFile))
                return new List<Tuple<string, string>> { Tuple.Create("Connection Error", "") };
            List<Tuple<string, string>> logs = File.ReadAllLines(deviceFile).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(new[] { ',' }, 2)).Select(p => Tuple.Create(p[0].Trim(), p[1].Trim())).ToList();
            if (logs.Count == 0)
                logs.Add(Tuple.Create("Device Is Empty", ""));
            return logs;
        }
    }
}
