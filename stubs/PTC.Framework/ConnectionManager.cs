// Stand-in for PTC.Framework, outside code that no registry serves: only the member Solvabex.Finger calls.
using System.Configuration;

namespace PTC.Framework.Security
{
    public static class ConnectionManager
    {
        // The key decrypts the connection string on the real framework; here the config holds it in plain text.
        public static string GetConnectionByName(string name, string key)
        {
            return ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }
    }
}
