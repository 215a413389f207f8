using AppSettings.AppSetting;
using Npgsql;

namespace DataLayer.Data
{
    /// <summary>
    /// One open connection to the database in settings, for the repositories that run their own SQL.
    /// </summary>
    public class DBConnection : IDisposable
    {
        public NpgsqlConnection Connection { get; }

        public DBConnection()
        {
            Connection = new NpgsqlConnection(AppConfig.ConnectionString);
            Connection.Open();
        }

        public void Dispose() => Connection.Dispose();
    }
}
