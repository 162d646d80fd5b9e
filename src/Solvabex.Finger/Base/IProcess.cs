/*
 * Contract each device engine implements: set up with a device, then fetch or clear attendance
 * logs.
 */
using System.Collections.Generic;
using Solvabex.Finger.Models;

namespace Solvabex.Finger.Base
{
    public interface IProcess
    {
        bool Initilize(Device device);
        List<InOutLog> GetNewLog();
        List<InOutLog> GetAllLog();
        bool RemoveAllLogs();

    }
}
