/*
 * Reads tables from a SQLite database file whose path is passed to each call, loading them either
 * into a DataTable or into a tab-separated text file. Every query opens and disposes its own
 * connection, so calls share no state. Loaded rows pass through DealUpper before use, and export
 * results come back as a status string rather than as an exception.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.IO;

namespace eShop.ItemDB.ExportTool
{
    public class DBInfo
    {
        /// <summary>
        /// 查询基础库中的门店编号
        /// </summary>
        public string dbBranchNo(string ls_pathdb)
        {
            // Returns the first row's branch_no, or an empty string when the table has no rows;
            // query errors are not caught here.
            string SqlText = "select branch_no from t_pc_branch_price limit 1";
            SQLiteConnection sh = new SQLiteConnection("data source=" + ls_pathdb);
            SQLiteCommand cm = new SQLiteCommand();
            cm.CommandText = SqlText;
            cm.Connection = sh;
            SQLiteDataAdapter myAdapter = new SQLiteDataAdapter(cm);
            DataTable ld_mydt = new DataTable();
            using (sh) using (cm) using (myAdapter)
            {
                myAdapter.Fill(ld_mydt);
            }
            if (ld_mydt != null && ld_mydt.Rows.Count > 0)
            {
                return ld_mydt.Rows[0][0].ToString();
            }
            return "";
        }
        public DataTable dbDataTable(string tablename, string ls_pathdb)
        {
            // QuoteIdentifier keeps the table name from being read as SQL.
            string SqlText = "select * from " + QuoteIdentifier(tablename);
            SQLiteConnection sh = new SQLiteConnection("data source=" + ls_pathdb);
            SQLiteCommand cm = new SQLiteCommand();
            cm.CommandText = SqlText;
            cm.Connection = sh;
            SQLiteDataAdapter myAdapter = new SQLiteDataAdapter(cm);
            DataTable ld_mydt = new DataTable();
            using (sh) using (cm) using (myAdapter)
            {
                myAdapter.Fill(ld_mydt);
            }
            ld_mydt.TableName = tablename;
            DealUpper(ld_mydt);
            return ld_mydt;
        }
        public string dbExport(string tablename, string ls_pathdb, string ls_pathtxt)
        {
            // The output goes to tablename.txt inside ls_pathtxt, and an existing file of that
            // name is replaced.
            string fileName = ls_pathtxt + "\\" + tablename + ".txt";
            string SqlText = "select * from " + QuoteIdentifier(tablename);
            string catcherror = SetDataTable(ls_pathdb, fileName, SqlText, tablename);
            if (catcherror != "导出成功")
            { 
                return catcherror;
            }
            return catcherror;
        }
        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside it, so a"b becomes "a""b";
        /// a null name gives an empty quoted name.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
        /// <summary>
        /// Query errors come back as the SQL text, a slash and the message, and file write errors
        /// come back with the failure prefix. When nothing fails, the initial status string is
        /// kept.
        /// </summary>
        private string SetDataTable(string pathdb, string pathtxt, string sqltext, string tablename)
        {
            string getstatus = "导出成功";
            try
            {
                SQLiteConnection sh = new SQLiteConnection("data source=" + pathdb);
                SQLiteCommand cm = new SQLiteCommand();
                cm.CommandText = sqltext;
                cm.Connection = sh;
                SQLiteDataAdapter myAdapter = new SQLiteDataAdapter(cm);
                DataTable ld_mydt = new DataTable();
                using (sh) using (cm) using (myAdapter)
                {
                    // Fill opens the closed connection itself and closes it again when done.
                    myAdapter.Fill(ld_mydt);
                }
                ld_mydt.TableName = tablename;
                DealUpper(ld_mydt);
                string er = DataTableToTxt(ld_mydt, pathtxt);
                if (er.Length > 0)
                {
                    getstatus = "导出失败：" + er;
                }
            }
            catch (Exception ex)
            { 
                getstatus = sqltext + "/" + ex.Message;
            }
            return getstatus;
        }
        /// <summary>
        /// Only for t_bd_item_info, matched case-insensitively, is item_no upper-cased in place,
        /// and a null item_no becomes an empty string. Empty or unnamed tables are left untouched.
        /// </summary>
        private void DealUpper(DataTable dt)
        {
            if (dt == null || dt.Rows.Count == 0 || string.IsNullOrEmpty(dt.TableName))
                return;
            if (string.Compare(dt.TableName, "t_bd_item_info", true) == 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if(dt.Columns.Contains("item_no"))
                        row["item_no"] = row["item_no"].ToString().ToUpper();
                }
            }
        }
        /// <summary>
        /// Writes a header line of column names, then one line per row with each value trimmed,
        /// separating fields with tabs and ending lines with CRLF. For example, columns a and b
        /// with the row (" x ", 1) give a\tb\r\nx\t1\r\n. Returns an empty string on success and
        /// the exception message on failure.
        /// </summary>
        private string DataTableToTxt(DataTable vContent, string vOutputFilePath)
        {
            try
            {
                //删除已存在文件
                if (File.Exists(vOutputFilePath))
                {
                    File.Delete(vOutputFilePath);
                }
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < vContent.Columns.Count; i++)
                {
                    sb.Append(vContent.Columns[i].ColumnName);
                    sb.Append(i == vContent.Columns.Count - 1 ? "\r\n" : "\t");
                }
                foreach (DataRow row in vContent.Rows)
                {
                    for (int i = 0; i < vContent.Columns.Count; i++)
                    {
                        sb.Append(row[i].ToString().Trim());
                        sb.Append(i == vContent.Columns.Count - 1 ? "\r\n" : "\t");
                    }
                }
                File.WriteAllText(vOutputFilePath, sb.ToString(), Encoding.Default);
                return "";
            }
            catch (Exception ex)
            { 
                return ex.Message;
            }
        }
    }
}
