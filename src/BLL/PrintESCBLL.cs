/*
 * Stores printers and each printer's ticket settings in two SQLite tables, t_service_PrintMT and
 * t_service_PrinterToSet, which are linked by printerID. Every public method opens its own
 * connection through Open, and Open creates both tables if they are missing, so any call works on
 * a new database file. Values are bound by position as @p0, @p1 and so on, and a null value is
 * stored as "". Rows are read back as strings in id order. InsertPrinterToSet swaps a printer's
 * whole set of settings inside one transaction.
 */
using System.Collections.Generic;
using LL.Model;
using Microsoft.Data.Sqlite;

namespace BLL
{
    /// <summary>
    /// 打印机与打印配置 (printers and their ticket settings) in the local database; db is its
    /// connection string.
    /// </summary>
    public class PrintESCBLL
    {
        /// <summary>
        /// The instance holds no state: each method takes the connection string, so one shared
        /// object serves every database.
        /// </summary>
        public static readonly PrintESCBLL Instance = new PrintESCBLL();

        const string Schema =
            "CREATE TABLE IF NOT EXISTS t_service_PrintMT (id INTEGER PRIMARY KEY AUTOINCREMENT, PrintName TEXT, Property TEXT, IsUsed TEXT, width TEXT);" +
            "CREATE TABLE IF NOT EXISTS t_service_PrinterToSet (id INTEGER PRIMARY KEY AUTOINCREMENT, printerID TEXT, ToType TEXT, Times TEXT);";

        /// <summary>
        /// The schema runs on every open; CREATE TABLE IF NOT EXISTS makes repeat runs do nothing,
        /// so existing rows stay as they are.
        /// </summary>
        static SqliteConnection Open(string db)
        {
            var connection = new SqliteConnection(db);
            connection.Open();
            Execute(connection, Schema);
            return connection;
        }

        static int Execute(SqliteConnection connection, string sql, params object[] values)
        {
            return Command(connection, sql, values).ExecuteNonQuery();
        }

        static SqliteCommand Command(SqliteConnection connection, string sql, object[] values)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                // A null becomes "", so no column written through here is NULL, and the GetString
                // reads in QueryPrinters can use the column as it stands.
                command.Parameters.AddWithValue("@p" + i, values[i] ?? "");
            }
            return command;
        }

        static List<t_service_PrintMT> QueryPrinters(string db, string where, params object[] values)
        {
            var list = new List<t_service_PrintMT>();
            using (var connection = Open(db))
            using (var reader = Command(connection, "SELECT id, PrintName, Property, IsUsed, width FROM t_service_PrintMT " + where + " ORDER BY id", values).ExecuteReader())
            {
                while (reader.Read())
                {
                    // id is an INTEGER column, so it is read as a long and turned into the string
                    // the model carries; the other columns are TEXT.
                    list.Add(new t_service_PrintMT { id = reader.GetInt64(0).ToString(), PrintName = reader.GetString(1), Property = reader.GetString(2), IsUsed = reader.GetString(3), width = reader.GetString(4) });
                }
            }
            return list;
        }

        public List<t_service_PrintMT> GetPrintList(string db)
        {
            return QueryPrinters(db, "");
        }

        public List<t_service_PrintMT> GetUsedPrintList(string db)
        {
            // IsUsed holds text, and only the exact value "1" counts as switched on.
            return QueryPrinters(db, "WHERE IsUsed = '1'");
        }

        public t_service_PrintMT GetConfig(string db, string printerId)
        {
            var list = QueryPrinters(db, "WHERE id = @p0", printerId);
            // Returns null when no printer has that id; with the AUTOINCREMENT key there is at
            // most one match.
            return list.Count > 0 ? list[0] : null;
        }

        public bool CheckPrintIsExists(string db, string printName)
        {
            return QueryPrinters(db, "WHERE PrintName = @p0", printName).Count > 0;
        }

        /// <summary>
        /// Returns the rows inserted, 1 when the insert succeeds. The new id is not returned, so a
        /// caller must find the printer again by name or list.
        /// </summary>
        public int InsertTemplate(string db, t_service_PrintMT printer)
        {
            using (var connection = Open(db))
            {
                return Execute(connection, "INSERT INTO t_service_PrintMT (PrintName, Property, IsUsed, width) VALUES (@p0, @p1, @p2, @p3)",
                    printer.PrintName, printer.Property, printer.IsUsed, printer.width);
            }
        }

        public int UpdateIsUsed(string db, string printerId, string isUsed)
        {
            using (var connection = Open(db))
            {
                // printerId binds to @p0 and isUsed to @p1, matching the order the arguments are
                // passed in. The result is 0 when no printer has that id.
                return Execute(connection, "UPDATE t_service_PrintMT SET IsUsed = @p1 WHERE id = @p0", printerId, isUsed);
            }
        }

        public int UpdateWidth(string db, string printerId, string width)
        {
            using (var connection = Open(db))
            {
                return Execute(connection, "UPDATE t_service_PrintMT SET width = @p1 WHERE id = @p0", printerId, width);
            }
        }

        public List<t_service_PrinterToSet> GetPrinterToSetList(string db, string printerId)
        {
            var list = new List<t_service_PrinterToSet>();
            // Unlike the printer queries, this one takes its filter fixed to printerID, and the
            // single value goes in as @p0.
            using (var connection = Open(db))
            using (var reader = Command(connection, "SELECT id, printerID, ToType, Times FROM t_service_PrinterToSet WHERE printerID = @p0 ORDER BY id", new object[] { printerId }).ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new t_service_PrinterToSet { id = reader.GetInt64(0).ToString(), printerID = reader.GetString(1), ToType = reader.GetString(2), Times = reader.GetString(3) });
                }
            }
            return list;
        }

        /// <summary>
        /// Stores the list as the printer's settings in place of the ones saved before; returns the
        /// rows stored.
        /// </summary>
        public int InsertPrinterToSet(string db, string printerId, List<t_service_PrinterToSet> list)
        {
            using (var connection = Open(db))
            {
                // BEGIN groups the delete and all inserts, so the printer's old settings and the
                // new ones are written together at COMMIT.
                Execute(connection, "BEGIN");
                // Every old setting of the printer is removed first; an empty list therefore
                // leaves the printer with no settings and returns 0.
                Execute(connection, "DELETE FROM t_service_PrinterToSet WHERE printerID = @p0", printerId);
                var rows = 0;
                foreach (var item in list)
                {
                    // The item's own id and printerID are ignored: each row gets a new id and
                    // takes printerId from the argument.
                    rows += Execute(connection, "INSERT INTO t_service_PrinterToSet (printerID, ToType, Times) VALUES (@p0, @p1, @p2)", printerId, item.ToType, item.Times);
                }
                Execute(connection, "COMMIT");
                return rows;
            }
        }
    }
}
