/*
 * Run options read from appSettings; missing or unparsable values become false.
 */
namespace Solvabex.Finger.Models
{
    public class FetchSetting
    {
        public bool IsFullDownload { get; set; }
        public bool RemoveLogsAfterDownload { get; set; }
        public bool LogDataEnable { get; set; }
    }
}
