/*
 * Reads new attendance entries from an ST-Shine device through StShine.dll, loaded by reflection
 * from the executable's folder, and turns them into InOutLog records. Initilize only stores the
 * device and loads the assembly, so it must run before GetNewLog. GetNewLog creates a fresh
 * StShine.Connector with the device IP and port on every call. Failures in either step are logged
 * and reported as false or null instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Solvabex.Finger.Base;
using Solvabex.Finger.Models;
using Solvabex.Finger.Extensions;

namespace Solvabex.Finger
{
    public class StShineEngine : IProcess
    {
        private Assembly stShineDLL;
        private Object connector;
        private Device device;
        public bool Initilize(Device _device)
        {
            try
            {
                device = _device;
                string dllPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "StShine.dll");
                if (!File.Exists(dllPath))
                {
                    throw new Exception("StShine.dll not found in the execution directory");
                }

                stShineDLL = Assembly.LoadFrom(dllPath);
                Extension.WriteLog("StShine.dll Load and Initialize Successful", true);
                return true;
            }
            catch (Exception ex)
            {
                Extension.WriteLog("StShine.dll Load and Initialize Error - " + ex.Message, true);
                return false;
            }
        }

        public List<InOutLog> GetNewLog()
        {
            try
            {
                
                // If Initilize failed, stShineDLL is null and this throws, which the catch turns
                // into a null result.
                Type cType = stShineDLL.GetType("StShine.Connector");
                Object cobj = Activator.CreateInstance(cType, new object[] { device.IP, device.Port });
                MethodInfo mGetNewLogs = cType.GetMethod("GetLogs");
                // Each tuple is read as employee id, then date-time text; a first tuple holding
                // one of the two status strings below marks a failure instead of data.
                List<Tuple<string, string>> resultObj = (List<Tuple<string, string>>)mGetNewLogs.Invoke(cobj, null);
                if (resultObj != null && resultObj[0].Item1.Equals("Connection Error"))
                    throw new Exception("Connection to device failed, maybe network problem.");

                if (resultObj != null && resultObj[0].Item1.Equals("Device Is Empty"))
                    throw new Exception("Device is empty right now.");


                List<InOutLog> lstLog = new List<InOutLog>();
                foreach(Tuple<string,string> item in resultObj)
                {
                    // The date text is parsed with the current culture's rules, EmpID falls back
                    // to 0 when it is not numeric, and every entry is recorded as a fingerprint
                    // check.
                    lstLog.Add(new InOutLog()
                    {
                        IpAddress = device.IP,
                        MachineNo = device.DeviceNo,
                        FullDatetime = DateTime.Parse(item.Item2),
                        EmpID = item.Item1.ToInt64(),
                        verifyMode = VerifyMode.Finger
                    });
                }
                Extension.WriteLog("GetNewLogs from ST-Shine device was Successful", true);
                return lstLog;
            }
            catch (Exception ex)
            {
                Extension.WriteLog("GetNewLogs from ST-Shine device has errored - " + ex.Message, true);
                return null;
            }

        }
        public List<InOutLog> GetAllLog()
        {
            return null;
        }
        public bool RemoveAllLogs()
        {
            return true;
        }
    }
}
