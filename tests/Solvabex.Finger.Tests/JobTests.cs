using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Solvabex.Finger.Tests
{
    // Each test runs the built Solvabex.Finger.exe with mono from a folder of its own, as a user runs it.
    public class JobTests : IDisposable
    {
        private const string TwoRecords = "101,1,2026-12-10 08:05\n102,1,2026-12-10 17:30\n";
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string app;
        private readonly string erpFile;
        private readonly int erpPort;
        private Process erp;

        public JobTests()
        {
            app = Path.Combine(root, "app");
            Directory.CreateDirectory(app);
            foreach (string file in new[] { "Solvabex.Finger.exe", "LiteDB.dll", "System.Buffers.dll", "PTC.Framework.dll", "TM88.dll", "StShine.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(app, file));
            erpFile = Path.Combine(root, "erp.sql");
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            erpPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }

        public void Dispose()
        {
            if (erp != null)
                erp.Kill();
            Directory.Delete(root, true);
        }

        private static Process Mono(string exe, string arguments)
        {
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        private void StartErp(string reject = "")
        {
            erp = Mono(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErpServer.exe"), erpPort + " \"" + erpFile + "\" \"" + reject + "\"");
            erp.StandardOutput.ReadLine();
        }

        private void Device(string name, string records)
        {
            File.WriteAllText(Path.Combine(app, name + "-127.0.0.1-4370.txt"), records);
        }

        // The program writes its logs to StartupPath + "\\" + name, as on Windows.
        private string Log(string name)
        {
            return File.ReadAllText(app + "\\" + name + ".txt");
        }

        private int SentInserts()
        {
            return File.Exists(erpFile) ? Regex.Matches(File.ReadAllText(erpFile), "INSERT INTO").Count : 0;
        }

        private string Run(string model, string ip = "127.0.0.1", params string[] flags)
        {
            string settings = "<add key='DeviceModel' value='" + model + "'/><add key='DeviceNo' value='1'/><add key='DeviceIP' value='" + ip + "'/><add key='DevicePort' value='4370'/>";
            foreach (string flag in flags)
                settings += "<add key='" + flag + "' value='true'/>";
            File.WriteAllText(Path.Combine(app, "Solvabex.Finger.exe.config"), "<configuration><appSettings>" + settings + "</appSettings><connectionStrings>"
                + "<add name='SAM.ERP' connectionString='Data Source=127.0.0.1," + erpPort + ";User ID=sa;Password=sa;Connect Timeout=2'/></connectionStrings></configuration>");
            Process run = Mono(Path.Combine(app, "Solvabex.Finger.exe"), "");
            string output = run.StandardOutput.ReadToEnd();
            run.WaitForExit();
            return output;
        }

        [Fact]
        public void TM88SyncSendsEachNewRecordOnce()
        {
            Device("TM88", TwoRecords);
            StartErp();
            string output = Run("TM88");
            Assert.Contains("TM88.dll Load and Initialize Successful", output);
            Assert.Contains("GetNewLogs from TM88 device was Successful", output);
            Assert.DoesNotContain("Repository:", output);
            string sql = File.ReadAllText(erpFile);
            Assert.Equal(2, SentInserts());
            Assert.Matches(@"select 101,\s+101,\s+'20261210',\s+'0805',\s+1,\s+0,\s+'127.0.0.1'", sql);
            Assert.Matches(@"select 102,\s+102,\s+'20261210',\s+'1730'", sql);

            Run("TM88");
            Assert.Equal(2, SentInserts());
        }

        [Fact]
        public void TM88FullDownloadReadsEveryRecordAgain()
        {
            Device("TM88", TwoRecords);
            StartErp();
            Run("TM88");
            Assert.Contains("GetAllLogs from TM88 device was Successful", Run("TM88", "127.0.0.1", "FullDownload"));
            Assert.Equal(4, SentInserts());
        }

        [Fact]
        public void TM88ClearAfterDownloadEmptiesTheDevice()
        {
            Device("TM88", TwoRecords);
            Assert.Contains("RemoveLogs from TM88 device was Successful", Run("TM88", "127.0.0.1", "RemoveLogsAfterDownload"));
            Assert.Equal("", File.ReadAllText(Path.Combine(app, "TM88-127.0.0.1-4370.txt")));
        }

        [Fact]
        public void StShineSyncSendsTheDeviceRecords()
        {
            Device("StShine", "7,2026-12-10 08:05:00\n8,2026-12-10 17:30:00\n");
            StartErp();
            Assert.Contains("GetNewLogs from ST-Shine device was Successful", Run("StShine"));
            Assert.Equal(2, SentInserts());
            Assert.Matches(@"select 8,\s+8,\s+'20261210',\s+'1730'", File.ReadAllText(erpFile));
        }

        [Theory]
        [InlineData(null, "Connection to device failed, maybe network problem.")]
        [InlineData("", "Device is empty right now.")]
        public void StShineReportsADeviceItCannotRead(string records, string message)
        {
            if (records != null)
                Device("StShine", records);
            Assert.Contains(message, Run("StShine"));
        }

        [Fact]
        public void DataLogHoldsTheBatchSentBetweenDashLines()
        {
            Device("TM88", TwoRecords);
            StartErp();
            Run("TM88", "127.0.0.1", "LogDataEnable");
            Assert.Equal("------\n" + File.ReadAllText(erpFile) + "\n------\n", Log("DataLog"));
        }

        [Fact]
        public void RecordsNotSentGoWithTheNextRun()
        {
            Device("TM88", TwoRecords);
            Assert.Contains("Repository:", Run("TM88"));
            File.AppendAllText(Path.Combine(app, "TM88-127.0.0.1-4370.txt"), "103,1,2026-12-11 08:00\n");
            StartErp();
            Run("TM88");
            Assert.Equal(3, SentInserts());
        }

        [Fact]
        public void ARecordTheErpRejectsHoldsBackNoOther()
        {
            Device("TM88", TwoRecords);
            StartErp("select 101,");
            Assert.Contains("Repository:", Run("TM88"));
            File.AppendAllText(Path.Combine(app, "TM88-127.0.0.1-4370.txt"), "103,1,2026-12-11 08:00\n");
            Run("TM88");
            Assert.Equal(2, SentInserts());
            Assert.DoesNotContain("select 101,", File.ReadAllText(erpFile));
        }

        [Theory]
        [InlineData("TM88", "", "", "* DEVICE INFO IS EMPTY, CHECK CONFIG FILE *")]
        [InlineData("TM88", "127.0.0.1", "TM88.dll", "TM88.dll not found in the execution directory")]
        [InlineData("StShine", "127.0.0.1", "StShine.dll", "StShine.dll not found in the execution directory")]
        public void ConfigAndDriverChecksAreReported(string model, string ip, string removedDll, string message)
        {
            if (removedDll != "")
                File.Delete(Path.Combine(app, removedDll));
            Assert.Contains(message, Run(model, ip));
            Assert.Contains(message, Log("FingerLog"));
        }
    }
}
