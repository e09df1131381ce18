/*
 * Builds one MySQL connection from the server, database, user and password settings and hands it
 * to callers. Callers open it, run their commands on the public connection field, then close it.
 * Both steps log a MySqlException and return false instead of throwing.
 */
using System;
using FixManager.Properties;
using MySql.Data.MySqlClient;

namespace FixManager.Helpers
{
    /// <summary>
    /// Connection to the SteamDB MySQL database (server, database, user and password from the settings)
    /// </summary>
    public class DBConnect
    {
        public MySqlConnection connection;

        public DBConnect()
        {
            var connectionString = new MySqlConnectionStringBuilder
            {
                Server = Settings.Default.DatabaseServer,
                Database = Settings.Default.DatabaseName,
                UserID = Settings.Default.DatabaseUser,
                Password = Settings.Default.DatabasePassword
            };
            // Only builds the connection; no server is contacted until OpenConnection runs.
            connection = new MySqlConnection(connectionString.ConnectionString);
        }

        public bool OpenConnection()
        {
            try
            {
                connection.Open();
                return true;
            }
            catch (MySqlException e)
            {
                // Only MySqlException is caught, so other exception types reach the caller.
                VisionHelper.LogError(e);
                return false;
            }
        }

        public bool CloseConnection()
        {
            try
            {
                connection.Close();
                return true;
            }
            catch (MySqlException e)
            {
                VisionHelper.LogError(e);
                return false;
            }
        }
    }
}
