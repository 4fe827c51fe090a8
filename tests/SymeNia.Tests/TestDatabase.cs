using System;
using System.Data.SQLite;
using System.IO;

namespace SymeNia.Tests
{
    // Starts every test on fresh databases, as a first start of the program does.
    public static class TestDatabase
    {
        public static string PathOf(string dbName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases\\" + dbName + ".sqlite3");
        }

        public static void Fresh()
        {
            // Pooled connections keep database files open. Clearing them lets the files be
            // deleted.
            SQLiteConnection.ClearAllPools();
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases"));
            // Covers every database under the base folder, including company ones, so no data
            // carries over between tests.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.sqlite3", SearchOption.AllDirectories))
            {
                File.Delete(file);
            }
            // Recreates Maindb and the Default company, as a first start does.
            new FirstInitDatabase();
        }

        public static void Execute(string dbName, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + PathOf(dbName)))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the raw value. SQLite counts come back as long, hence 3L in the tests.
        /// </summary>
        public static object Scalar(string dbName, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + PathOf(dbName)))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }
    }
}
