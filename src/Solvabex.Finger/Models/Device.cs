/*
 * Connection details for one attendance device, filled from appSettings and passed to an engine's
 * Initilize.
 */
namespace Solvabex.Finger.Models
{
    public class Device
    {
        public string ModelNo { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string Password { get; set; }
        public int DeviceNo { get; set; }
    }
}
