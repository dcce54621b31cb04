/*
 * Records which item IDs have already been copied for one source user, destination user, item type
 * and folder. Each instance uses its own SQLite file, chosen by PathHelper.GetDatabaseFilePath,
 * holding one table named after the folder ID with a single primary-key column. The constructor
 * must run first: it creates the file and table and sets the connection string that every other
 * method uses. Each call opens and closes its own connection. Every method logs and swallows its
 * errors, so a failure shows up as false, zero or a skipped insert rather than an exception.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace CommonAPI
{
    public class ItemsDb
    {
        private readonly string _connectionString;
        private LogGenerator m_objLogger;
        /// <summary>
        /// Set once in the constructor; every statement splices it inside [..] quoting, so it must
        /// already be escaped by SanitizeTableName.
        /// </summary>
        private string _tableName;
        public ItemsDb(string domain, string SrcUserId, string DesUserId, TypeEnum type, string folderId, LogGenerator objLogger)
        {
            try
            {
                m_objLogger = objLogger;
                string dbPath = PathHelper.GetDatabaseFilePath(domain, SrcUserId, DesUserId, type, folderId);
                // Removes the long-path prefix that GetDatabaseFilePath may add, so the data
                // source holds a plain path; \\?\UNC\ turns back into the share's leading \\.
                if (dbPath.StartsWith(@"\\?\UNC\"))
                {
                    dbPath = @"\\" + dbPath.Substring(8);
                }
                else if (dbPath.StartsWith(@"\\?\"))
                {
                    dbPath = dbPath.Substring(4);
                }
                // A blank folder ID gives the table name root; the database file name was chosen
                // one step earlier from the original value.
                if (string.IsNullOrWhiteSpace(folderId)) folderId = "root";
                _tableName = SanitizeTableName(folderId);
                // CreateFile makes an empty database file; the table is added a few lines below.
                if (!File.Exists(dbPath))
                    SQLiteConnection.CreateFile(dbPath);

                // Quoting the path keeps characters such as semicolons inside it from being read
                // as connection-string separators.
                _connectionString = $"Data Source=\"{dbPath}\";Version=3;";

                using (var conn = new SQLiteConnection(_connectionString))
                {
                    conn.Open();
                    EnsureTableExists(conn);
                }
            }
            catch(Exception ex) {
                try
                {
                    objLogger.WriteLog("Error :" + ex.ToString());
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Replaces characters that are invalid in file names, and also hyphens and closing
        /// brackets, with underscores, because SQLite's [..] quoting ends at the first ']'. For
        /// example, "a-b]c" becomes "a_b_c".
        /// </summary>
        private string SanitizeTableName(string tableName)
        {
            try
            {
                char[] invalid = Path.GetInvalidFileNameChars();
                foreach (char c in invalid)
                {
                    try
                    {
                        tableName = tableName.Replace(c, '_');
                    }
                    catch
                    {

                    }
                }
            }
            catch(Exception ex) {
                m_objLogger.WriteLog(ex.ToString());
            }

            return tableName.Replace("-", "_").Replace("]", "_");
        }

        private void EnsureTableExists(SQLiteConnection connection)
        {
            try
            {
                // IF NOT EXISTS lets every constructor call run this, whether the file is new or
                // already holds the table.
                string createTableSql = $@"
            CREATE TABLE IF NOT EXISTS [{_tableName}] (
                ItemId TEXT PRIMARY KEY
            );";

                using (var cmd = new SQLiteCommand(createTableSql, connection))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex) {
                try
                {
                    m_objLogger.WriteLog(ex.ToString());
                }
                catch { }
            }

        }

        /// <summary>
        /// Records one ID; blank IDs return at once without touching the database.
        /// </summary>
        public void InsertItems(string itemId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(itemId))
                    return;
                using (var conn = new SQLiteConnection(_connectionString))
                {
                    conn.Open();
                    string insertSql = $@"
                INSERT OR IGNORE INTO [{_tableName}] (ItemId)
                VALUES (@ItemId);";
                    // INSERT OR IGNORE turns a repeated ID into a no-op, because ItemId is the
                    // primary key, so calling this twice for the same item is harmless.
                    using (var cmd = new SQLiteCommand(insertSql, conn))
                    {
                        // The ID is passed as a parameter; only the escaped table name is placed
                        // in the SQL text.
                        cmd.Parameters.AddWithValue("@ItemId", itemId);

                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch(Exception ex) {
                try
                {
                    m_objLogger.WriteLog(ex.ToString());
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns true only when the query ran and found the ID. A blank ID, a missing table or
        /// any error gives false, so the item looks not yet copied.
        /// </summary>
        public bool ItemExists(string itemId)
        {
            bool exists = false;
            try
            {
                if (string.IsNullOrWhiteSpace(itemId))
                    return exists;
                using (var conn = new SQLiteConnection(_connectionString))
                {
                    conn.Open();
                    string selectSql = $@"
        SELECT COUNT(1) 
        FROM [{_tableName}] 
        WHERE ItemId = @ItemId;";

                    using (var cmd = new SQLiteCommand(selectSql, conn))
                    {
                        cmd.Parameters.AddWithValue("@ItemId", itemId);
                        // SQLite returns COUNT(1) as a 64-bit integer, hence the cast to long.
                        exists = ((long)cmd.ExecuteScalar()) > 0;
                    }
                }

            }
            catch (Exception ex) {
                try
                {
                    m_objLogger.WriteLog(ex.ToString());
                }
                catch { }
            }
            return exists;
        }

        /// <summary>
        /// Returns the number of recorded IDs in this folder's table, or 0 when the table is empty
        /// or the query fails.
        /// </summary>
        public int GetItemCount()
        {
            try
            {
                using (var conn = new SQLiteConnection(_connectionString))
                {
                    conn.Open();
                    string countSql = $"SELECT COUNT(*) FROM [{_tableName}];";

                    using (var cmd = new SQLiteCommand(countSql, conn))
                    {
                        var result = cmd.ExecuteScalar();

                        // The scalar is parsed through its text to get an int; a count beyond int
                        // range fails the parse and gives 0.
                        if (result != null && int.TryParse(result.ToString(), out int count))
                        {
                            return count;
                        }
                    }
                }
            }
            catch (Exception ex) {
                try
                {
                    m_objLogger.WriteLog(ex.ToString());
                }
                catch { }
            }

            return 0;
        }
    }
}
