/*
 * Runs upload mode against BackOffice.exe: the BackOffice fixture starts it once for the test
 * class, on a free loopback port with a fresh SQLite file, and Query reads that file to see what
 * an upload stored. UploadWindow prepares a window in upload mode with an address, an item.db
 * holding the given tables and today's password. The tests cover the connection check and its log,
 * the refusals, a full upload that runs while the form stays usable, and the row slicing of
 * CopyToDataTable.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using eShop.ItemDB.ExportTool;
using Xunit;

namespace ExportTool.Tests
{
    /// <summary>
    /// The back office stand-in (stubs/BackOffice), started with mono on a free loopback port.
    /// </summary>
    public sealed class BackOffice : IDisposable
    {
        public readonly string Url;
        /// <summary>
        /// A new temp folder each time, so the server starts from an empty database and makes its
        /// tables itself.
        /// </summary>
        readonly string database = Path.Combine(ItemDb.TempFolder(), "backoffice.db");
        readonly Process process;

        public BackOffice()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped again so the server can
            // bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackOffice.exe");
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", exe, port, database))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its first line, which it does after its listener
            // starts, so no request arrives before it listens.
            process.StandardOutput.ReadLine();
            // The EWE5 segment is arbitrary, because the server accepts any path before api/.
            Url = string.Format("http://127.0.0.1:{0}/EWE5/", port);
        }

        public DataTable Query(string sql)
        {
            var result = new DataTable();
            using (var adapter = new SQLiteDataAdapter(sql, "data source=" + database))
            {
                adapter.Fill(result);
            }
            return result;
        }

        public void Dispose()
        {
            // Kill ends the server; its database file stays in the temp folder.
            process.Kill();
        }
    }

    public class UploadTests : IClassFixture<BackOffice>
    {
        readonly BackOffice backOffice;

        public UploadTests(BackOffice backOffice)
        {
            this.backOffice = backOffice;
        }

        Window UploadWindow(string address, params string[] tables)
        {
            var w = new Window();
            // Upload mode is set before the address is typed, because tb_txt keeps separate text
            // for each mode.
            w.Get<RadioButton>("rb_to_temp").Checked = true;
            w.Get<TextBox>("tb_txt").Text = address;
            w.Get<TextBox>("tb_db").Text = ItemDb.Make(Path.Combine(ItemDb.TempFolder(), "item.db"), tables);
            w.Get<TextBox>("tb_pw").Text = DateTime.Now.ToString("yyyyMMdd");
            return w;
        }

        [Fact]
        public void VerifyChecksTheConnectionAndLogsTheRequest()
        {
            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "transferLog", "trans" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            using (var w = UploadWindow(backOffice.Url))
            {
                // Reflection writes a ref or out argument back into this array, so after a failed
                // check args[0] carries the error text.
                var args = new object[] { "" };
                Assert.True((bool)w.Call("CheckApi", args));
                Assert.Contains("请求 url =" + backOffice.Url + "api/POS/TestConnection", File.ReadAllText(log));

                // An address where nothing is expected to listen, so the check fails and the log
                // records an exception.
                w.Get<TextBox>("tb_txt").Text = "http://127.0.0.1:9/";
                Assert.False((bool)w.Call("CheckApi", args));
                Assert.NotEqual("", args[0]);
                Assert.Contains("发生异常", File.ReadAllText(log));
            }
        }

        [Fact]
        public void UploadIsRefusedWithoutAddressOrTables()
        {
            // Text that begins with the grey example's 如 prefix counts as no address.
            using (var w = UploadWindow("如http://203.0.113.5:8088/EWE5/", "t_bd_item_cls"))
            {
                w.Get<Button>("b_start").PerformClick();
                Assert.Equal("请先录入系统后台连接地址!", w.Message);
                w.Get<TextBox>("tb_txt").Text = backOffice.Url;
                w.Get<Button>("b_start").PerformClick();
                Assert.Equal("请先勾选要上传的资料类型!", w.Message);
            }
        }

        [Fact]
        public void UploadFillsTheTempTablesWithTheBranchNo()
        {
            using (var w = UploadWindow(backOffice.Url, "t_bd_item_info", "t_pc_branch_price"))
            {
                w.Tick("t_bd_item_info", "t_pc_branch_price");
                w.Get<Button>("b_start").PerformClick();
                // While it runs: the last table (商品价格) unticked, and another address verified.
                // The upload keeps what it started with, and 开始上传 stays off until it ends.
                w.Grid.Rows.Cast<DataGridViewRow>().Last().Cells["Selected"].Value = false;
                w.Get<TextBox>("tb_txt").Text = "http://127.0.0.1:9/";
                w.Call("CheckApi", new object[] { "" });
                Assert.False(w.Get<Button>("b_start").Enabled);
                // Pumps messages until the upload enables the button again, or until 30 seconds
                // pass.
                w.Until(() => w.Get<Button>("b_start").Enabled);
                Assert.Equal("上传成功！", w.Message);
                var items = backOffice.Query("select item_no, item_name, price, source_branchno from t_bd_item_info_temp1 order by item_no");
                // 0007 is the branch_no of the item.db's t_pc_branch_price row. Item numbers come
                // out upper-cased as in the text export, and each table lands in its _temp1 table
                // on the server.
                Assert.Equal(new[] { "AB01|苹果|3.5|0007", "CD02|梨|2|0007" },
                    items.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
                // The branch price table was unticked during the run, yet it still arrives.
                Assert.Equal("AB01", backOffice.Query("select item_no from t_pc_branch_price_temp1").Rows[0][0]);

                // A ticked table that the item.db lacks ends in its error message.
                w.Get<TextBox>("tb_txt").Text = backOffice.Url;
                // t_rm_vip_info is not among the tables this item.db was made with.
                w.Tick("t_rm_vip_info");
                w.Get<Button>("b_start").PerformClick();
                w.Until(() => w.Message.Contains("no such table"));
                Assert.Contains("no such table: t_rm_vip_info", w.Message);
            }
        }

        [Fact]
        public void CopyToDataTableSlicesRowsAndDropsTheServerColumns()
        {
            var source = new DataTable();
            source.Columns.Add("item_no");
            source.Columns.Add("time_stamp");
            for (int i = 0; i < 5; i++)
            {
                source.Rows.Add("i" + i, "t");
            }
            var target = new DataTable();
            foreach (var name in new[] { "item_no", "time_stamp", "source_branchno", "upload_date", "price" })
            {
                target.Columns.Add(name);
            }
            Func<string> rows = () => string.Join(",", target.Rows.Cast<DataRow>().Select(r => r["item_no"]));
            // Worked example: (target, 1, 2) leaves rows i1 and i2 in target.
            source.CopyToDataTable(target, 1, 2);
            Assert.Equal("i1,i2", rows());
            // time_stamp, source_branchno and upload_date are removed from the target; price stays
            // even though the source lacks it.
            Assert.Equal(new[] { "item_no", "price" }, target.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // A second number past the last row is cut to the five rows, giving i3,i4; each call
            // replaces the rows an earlier call left in target.
            source.CopyToDataTable(target, 3, 4999);
            Assert.Equal("i3,i4", rows());
            // Without a range, every row is copied.
            source.CopyToDataTable(target);
            Assert.Equal("i0,i1,i2,i3,i4", rows());
        }
    }
}
