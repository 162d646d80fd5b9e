/*
 * Console entry point that reads device and run settings from appSettings, picks an engine by the
 * configured model, downloads logs and forwards them to the database. Main validates the device
 * info first, then dispatches to RunTM88 or RunStShine. Both share the static device, setting and
 * datalog fields. Any exception escaping a run is written to the log file and console, and the
 * process then ends.
 */
using System;
using System.Collections.Generic;
using Solvabex.Finger.Data;
using Solvabex.Finger.Extensions;
using Solvabex.Finger.Models;

namespace Solvabex.Finger
{
    class Program
    {
        private static Device device;
        private static FetchSetting setting;
        private static List<InOutLog> datalog;

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                datalog = new List<InOutLog>();
                device = FetchDeviceInfo();
                setting = FetchSettingInfo();
                // ModelNo, IP and Port must be non-blank; Password and DeviceNo may be absent and
                // default to empty text and 0.
                if (device == null || string.IsNullOrWhiteSpace(device.ModelNo) || string.IsNullOrWhiteSpace(device.IP) || string.IsNullOrWhiteSpace(device.Port))
                    throw new Exception("* DEVICE INFO IS EMPTY, CHECK CONFIG FILE *");

                // Matching ignores case and surrounding spaces, so " TM88 " selects the TM88
                // engine; any other model does nothing.
                switch (device.ModelNo.ToLower().Trim())
                {
                    case "tm88": RunTM88(); break;
                    case "stshine": RunStShine(); break;
                    default: break;
                }
            }
            catch (Exception ex) { Extension.WriteLog(ex.Message, true); }
            
        }

        private static FetchSetting FetchSettingInfo()
        {
            try
            {
                return new FetchSetting()
                {
                    IsFullDownload = (Extension.GetSettingValue("FullDownload")).ToBoolean(),
                    RemoveLogsAfterDownload = (Extension.GetSettingValue("RemoveLogsAfterDownload")).ToBoolean(),
                    LogDataEnable = (Extension.GetSettingValue("LogDataEnable")).ToBoolean()
                };
            }
            catch (Exception ex)
            {
                Extension.WriteLog("Fetch Settings From Config Failed - " + ex.Message, true);
                return null;
            }
        }
        private static Device FetchDeviceInfo()
        {
            try
            {
                // Keys are read exactly as named here, including DeviePWD; missing keys give empty
                // text, and DeviceNo gives 0.
                return new Device()
                {
                    ModelNo = Extension.GetSettingValue("DeviceModel").ToStringEmpty(),
                    DeviceNo = (Extension.GetSettingValue("DeviceNo")).ToInt32(),
                    IP = Extension.GetSettingValue("DeviceIP").ToStringEmpty(),
                    Port = Extension.GetSettingValue("DevicePort").ToStringEmpty(),
                    Password = Extension.GetSettingValue("DeviePWD").ToStringEmpty(),
                };
            }
            catch (Exception ex)
            {
                Extension.WriteLog("Fetch DeviceInfo From Config Failed (Device Info Is Required please fill it in config file) - " + ex.Message, true);
                return null;
            }
        }

        private static void RunTM88()
        {
            TM88Engine tm88 = new TM88Engine();
            // The Initilize result is not checked; if loading failed, the fetch below returns null
            // and nothing is inserted.
            tm88.Initilize(device);

            if (setting.IsFullDownload)
                datalog = tm88.GetAllLog();
            else
                datalog = tm88.GetNewLog();

            if (datalog != null && datalog.Count > 0)
                Repository.InsertData(datalog, setting.LogDataEnable);

            // Clearing the device depends only on this setting, regardless of how many logs were
            // fetched or sent.
            if (setting.RemoveLogsAfterDownload)
                tm88.RemoveAllLogs();
        }
        private static void RunStShine()
        {
            StShineEngine stshine = new StShineEngine();
            stshine.Initilize(device);
            // ST-Shine runs always fetch new logs only; FullDownload and RemoveLogsAfterDownload
            // are not read here.
            datalog = stshine.GetNewLog();
            if (datalog != null && datalog.Count > 0)
                Repository.InsertData(datalog, setting.LogDataEnable);
        }
    }
    
}
