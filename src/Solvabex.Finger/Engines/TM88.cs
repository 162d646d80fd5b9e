/*
 * Talks to a TM88 device through TM88.dll, loaded by reflection, and maps the DataTable rows it
 * returns into InOutLog records. Initilize loads the assembly and builds a single TM88.Connector
 * from the device IP, port, password and device number. The other methods reuse that connector and
 * its type, so Initilize must be called first. GetNewLog and GetAllLog differ only in the
 * connector method they invoke, and RemoveAllLogs clears the device. Errors are logged and surface
 * as null or false rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvabex.Finger.Base;
using System.IO;
using System.Reflection;
using Solvabex.Finger.Models;
using System.Data;
using Solvabex.Finger.Extensions;

namespace Solvabex.Finger

{
    public class TM88Engine : IProcess
    {
        private Assembly tm88DLL;
        private Type connectorType;
        private Object connector;
        private Device device;
        public bool Initilize(Device _device)
        {
            try
            {
                device = _device;
                string dllPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "TM88.dll");
                if(!File.Exists(dllPath))
                {
                    throw new Exception("TM88.dll not found in the execution directory");
                }

                tm88DLL = Assembly.LoadFrom(dllPath);
                connectorType = tm88DLL.GetType("TM88.Connector");
                // The argument order must match the TM88.Connector constructor; if construction
                // throws, connector stays null and later invocations fail into their catch blocks.
                connector = Activator.CreateInstance(connectorType,new object[] { device.IP, device.Port, device.Password, device.DeviceNo });
                Extension.WriteLog("TM88.dll Load and Initialize Successful", true);
                return true;
            }
            catch (Exception ex)
            {
                Extension.WriteLog("TM88.dll Load and Initialize Error - " + ex.Message, true);
                return false;
            }
        }
        
        public List<InOutLog> GetNewLog()
        {
            try
            {
                // If Initilize failed before connectorType was set, this line throws and the catch
                // returns null.
                MethodInfo mGetNewLogs = connectorType.GetMethod("GetNewLogs");
                Object result = mGetNewLogs.Invoke(connector, null);
                if (result == null) throw new Exception("GetNewLogs executed and returns null");
                List<InOutLog> lstLog = new List<InOutLog>();
                DataTable dt = (DataTable)result;
               
                // Each row must have the dw-prefixed columns. Unconvertible values become 0
                // through ToInt32, so an enroll number beyond int range gives EmpID 0.
                // dwVerifyMode is cast straight to VerifyMode, so codes outside 1 to 6 stay
                // unnamed values.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    lstLog.Add(new InOutLog()
                    {
                        IpAddress = device.IP,
                        MachineNo = device.DeviceNo,
                        Day = dt.Rows[i]["dwDay"].ToInt32(),
                        Month = dt.Rows[i]["dwMonth"].ToInt32(),
                        Year = dt.Rows[i]["dwYear"].ToInt32(),
                        Hour = dt.Rows[i]["dwHour"].ToInt32(),
                        Minute = dt.Rows[i]["dwMinute"].ToInt32(),
                        EmpID = dt.Rows[i]["dwEnrollNumber"].ToInt32(),
                        verifyMode = (VerifyMode)dt.Rows[i]["dwVerifyMode"].ToInt32()
                    });
                   
                }
                Extension.WriteLog("GetNewLogs from TM88 device was Successful", true);
                return lstLog;
            }
            catch(Exception ex)
            {
                Extension.WriteLog("GetNewLogs from TM88 device has errored - " + ex.Message, true);
                return null;
            }
        }
        public List<InOutLog> GetAllLog()
        {
            try
            {
                // Same row mapping as GetNewLog; only the connector method name differs, and a
                // null result is reported as an error.
                MethodInfo mGetAllLogs = connectorType.GetMethod("GetAllLogs");
                Object result = mGetAllLogs.Invoke(connector,null);
                if (result == null) throw new Exception("GetAllLogs executed and returns null");
                List<InOutLog> lstLog = new List<InOutLog>();
                DataTable dt = (DataTable)result;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    lstLog.Add(new InOutLog()
                    {
                        IpAddress = device.IP,
                        MachineNo = device.DeviceNo,
                        Day = dt.Rows[i]["dwDay"].ToInt32(),
                        Month = dt.Rows[i]["dwMonth"].ToInt32(),
                        Year = dt.Rows[i]["dwYear"].ToInt32(),
                        Hour = dt.Rows[i]["dwHour"].ToInt32(),
                        Minute = dt.Rows[i]["dwMinute"].ToInt32(),
                        EmpID = dt.Rows[i]["dwEnrollNumber"].ToInt32(),
                        verifyMode = (VerifyMode)dt.Rows[i]["dwVerifyMode"].ToInt32()
                    });

                }
                Extension.WriteLog("GetAllLogs from TM88 device was Successful", true);
                return lstLog;
            }
            catch (Exception ex)
            {
                Extension.WriteLog("GetAllLogs from TM88 device has errored - " + ex.Message, true);
                return null;
            }
        }

        public bool RemoveAllLogs()
        {
            try
            {
                MethodInfo mRemoveDeviceLog = connectorType.GetMethod("RemoveDeviceLog");
                Object result = mRemoveDeviceLog.Invoke(connector, null);
                // ToBoolean accepts true, "1" and "true"; any other result, including null, throws
                // an empty exception so the catch logs the failure and returns false.
                if (!result.ToBoolean()) throw new Exception();
                Extension.WriteLog("RemoveLogs from TM88 device was Successful", true);
                // Reaching this line means the result converted to true, so this always returns
                // true.
                return result.ToBoolean();
            }
            catch (Exception ex)
            {
                Extension.WriteLog("RemoveLogs from TM88 device has errored - " + ex.Message, true);
                return false;
            }
             
        }
    }
}
