/*
 * Checks the text export: ticking tables in the grid, the order in which b_start refuses to run,
 * and the tab-separated file written for each ticked table. Every export types today's date as the
 * special password, as Today gives it, since another date is refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ExportTool.Tests
{
    public class TxtExportTests
    {
        static string Today { get { return DateTime.Now.ToString("yyyyMMdd"); } }

        [Fact]
        public void TickingABoxAndAllTicksRows()
        {
            using (var w = new Window())
            {
                w.Tick("t_bd_item_cls");
                // Tick commits its edit, so the cell's Value is already the bool true here.
                var ticked = w.Grid.Rows.Cast<DataGridViewRow>().Where(r => (bool)r.Cells["Selected"].Value).ToList();
                Assert.Equal("t_bd_item_cls", ticked.Single().Cells["NameE"].Value);
                w.Get<CheckBox>("chkAll").Checked = true;
                // EditedFormattedValue is read because it gives the box as shown, whether or not
                // an edit is still pending.
                Assert.All(w.Grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("True", r.Cells["Selected"].EditedFormattedValue.ToString()));
                w.Get<CheckBox>("chkAll").Checked = false;
                Assert.All(w.Grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("False", r.Cells["Selected"].EditedFormattedValue.ToString()));
            }
        }

        [Fact]
        public void ExportIsRefusedUntilPasswordFileFolderAndTablesAreGiven()
        {
            var folder = ItemDb.TempFolder();
            var db = ItemDb.Make(Path.Combine(folder, "item.db"), "t_bd_item_cls");
            using (var w = new Window())
            {
                Func<string> start = () =>
                {
                    w.Get<Button>("b_start").PerformClick();
                    return w.Message;
                };
                // The refusals come in a fixed order: wrong password, then no db file, then no
                // folder, then no ticked table; each step supplies one more field to reach the
                // next message.
                w.Get<TextBox>("tb_pw").Text = "20000101";
                Assert.Equal("请输入正确的特殊密码!", start());
                w.Get<TextBox>("tb_pw").Text = Today;
                Assert.Equal("请先选择要导出数据的db文件!", start());
                w.Get<TextBox>("tb_db").Text = db;
                Assert.Equal("请先选择导出文本(txt)路径!", start());
                w.Get<TextBox>("tb_txt").Text = folder;
                Assert.Equal("请先勾选要导出的资料类型!", start());
                // No refusal writes a file.
                Assert.False(File.Exists(Path.Combine(folder, "t_bd_item_cls.txt")));
            }
        }

        [Fact]
        public void ExportWritesOneTabSeparatedFileATable()
        {
            var folder = ItemDb.TempFolder();
            using (var w = new Window())
            {
                w.Get<TextBox>("tb_db").Text = ItemDb.Make(Path.Combine(folder, "item.db"), "t_bd_item_info", "t_bd_item_cls");
                w.Get<TextBox>("tb_txt").Text = folder;
                w.Get<TextBox>("tb_pw").Text = Today;
                w.Tick("t_bd_item_info", "t_bd_item_cls");
                w.Get<Button>("b_start").PerformClick();
                Assert.Equal("导出成功", w.Message);
                // Worked example: 'ab01' and 'cd02' come out as AB01 and CD02, price 2 as 2 and
                // the null time_stamp as an empty field; a header line of column names comes
                // first, each line ends in CRLF, and the file is read back in Encoding.Default.
                Assert.Equal("item_no\titem_name\tprice\ttime_stamp\r\nAB01\t苹果\t3.5\t1\r\nCD02\t梨\t2\t\r\n",
                    File.ReadAllText(Path.Combine(folder, "t_bd_item_info.txt"), Encoding.Default));
                Assert.Equal("item_clsno\titem_clsname\r\n01\t水果\r\n", File.ReadAllText(Path.Combine(folder, "t_bd_item_cls.txt"), Encoding.Default));

                // A ticked table that the file lacks: DBInfo's error message, though the tables after it succeed.
                w.Tick("t_bd_item_brand");
                w.Get<Button>("b_start").PerformClick();
                // Only the SQLite error text is matched, not the whole message.
                Assert.Contains("no such table: t_bd_item_brand", w.Message);
            }
        }
    }
}
