using System;
using System.IO;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Data.Library;
using SpinFire.IO.Data.Utilities;

namespace SpinFire.IO.Utilities
{
    /// <summary>
    /// The library's connections file in the user preferences folder.
    /// </summary>
    public static class LibraryConnectionsUtilities
    {
        private const string FileName = "LibraryConnections.xml";

        /// <summary>
        /// Writes the connections. An empty fileName is replaced by the file in the user
        /// preferences folder.
        /// </summary>
        public static bool Save(ConnectionsData connectionsData, ref string fileName, out ErrorData errorData)
        {
            errorData = new ErrorData();
            try
            {
                if (string.IsNullOrEmpty(fileName))
                    fileName = Path.Combine(UserPreferences.UserPreferencesDirectory, FileName);

                SerializationUtilities.Serialize(connectionsData, fileName);
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// Reads the connections. An empty fileName is replaced by the file in the user preferences
        /// folder, and when that file doesn't exist there are no connections yet.
        /// </summary>
        public static bool Load(ref string fileName, out ConnectionsData connectionsData, out ErrorData errorData)
        {
            errorData = new ErrorData();
            connectionsData = null;
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Path.Combine(UserPreferences.UserPreferencesDirectory, FileName);
                    if (!File.Exists(fileName))
                    {
                        connectionsData = new ConnectionsData { Connections = new ConnectionData[0] };
                        return true;
                    }
                }

                connectionsData = SerializationUtilities.Deserialize<ConnectionsData>(fileName);
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }
    }
}
