using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using eShop.ItemDB.ExportTool;
using Xunit;

// One window at a time: the forms share Mono's X11 driver and the files beside the exe.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExportTool.Tests
{
    /// <summary>
    /// Drives a shown FrmMain the way a user does: controls found by name, set, clicked.
    /// </summary>
    public sealed class Window : IDisposable
    {
        public readonly FrmMain Form = new FrmMain();

        public Window()
        {
            Form.Show();
            Application.DoEvents();
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true).Single();
        }

        public DataGridView Grid { get { return Get<DataGridView>("dgvTables"); } }

        public string Message { get { return Get<Label>("lb_msg").Text; } }

        /// <summary>Ticks these tables through the grid's own editing of their 选择 boxes, as a click does.</summary>
        public void Tick(params string[] tables)
        {
            foreach (DataGridViewRow row in Grid.Rows)
            {
                if (tables.Contains(row.Cells["NameE"].Value))
                {
                    Grid.CurrentCell = row.Cells["Selected"];
                    Assert.True(Grid.BeginEdit(false));
                    ((IDataGridViewEditingCell)Grid.CurrentCell).EditingCellFormattedValue = true;
                    Grid.EndEdit();
                }
            }
        }

        /// <summary>Calls one of FrmMain's private methods, for the actions that end in a MessageBox.</summary>
        public object Call(string method, params object[] args)
        {
            var result = typeof(FrmMain).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, args);
            Application.DoEvents();
            return result;
        }

        public void Until(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
            }
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }

    public static class ItemDb
    {
        /// <summary>An item.db with a few rows in each of these tables.</summary>
        public static string Make(string path, params string[] tables)
        {
            using (var cn = new SQLiteConnection("data source=" + path))
            {
                cn.Open();
                var sql = new[]
                {
                    "create table t_bd_item_info (item_no text, item_name text, price numeric, time_stamp text);" +
                    "insert into t_bd_item_info values ('ab01', '苹果', 3.5, '1'), ('cd02', '梨', 2, null);",
                    "create table t_bd_item_cls (item_clsno text, item_clsname text);" +
                    "insert into t_bd_item_cls values ('01', '水果');",
                    "create table t_pc_branch_price (branch_no text, item_no text, sale_price numeric);" +
                    "insert into t_pc_branch_price values ('0007', 'AB01', 4);",
                };
                foreach (var table in tables)
                {
                    using (var cm = new SQLiteCommand(sql.Single(s => s.StartsWith("create table " + table + " ")), cn))
                    {
                        cm.ExecuteNonQuery();
                    }
                }
            }
            return path;
        }

        public static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
