/*
 * Checks the main window's start state, and how its product combo and its two mode buttons
 * (rb_txt, rb_to_temp) change the labels, the table grid and the shared tb_txt box. Tests that put
 * item.db or Application.xml beside the exe delete it in finally, because the window picks these
 * files up and the other tests expect them to be absent.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ExportTool.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsVersionProductTablesAndTheItemDbBesideTheExe()
        {
            var itemDb = Path.Combine(Application.StartupPath, "item.db");
            // An empty file is enough: this test checks only that its path fills tb_db.
            File.WriteAllText(itemDb, "");
            try
            {
                using (var w = new Window())
                {
                    // The title is expected to end with the exe's file version in brackets, built
                    // as " [" + version + "]".
                    var version = FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "eShop.ItemDB.ExportTool.exe")).FileVersion;
                    Assert.EndsWith(" [" + version + "]", w.Form.Text);
                    Assert.Equal(0, w.Get<ComboBox>("cbb_product").SelectedIndex);
                    Assert.True(w.Get<RadioButton>("rb_txt").Checked);
                    Assert.True(w.Get<RadioButton>("rb_to_temp").Visible);
                    // Text mode lists 14 tables with either product, and upload mode lists 6.
                    Assert.Equal(14, w.Grid.Rows.Count);
                    Assert.Equal(Application.StartupPath + @"\item.db", w.Get<TextBox>("tb_db").Text);
                }
            }
            finally
            {
                File.Delete(itemDb);
            }
        }

        [Fact]
        public void AnotherProductHidesUploadModeAndForcesTxtMode()
        {
            using (var w = new Window())
            {
                w.Get<RadioButton>("rb_to_temp").Checked = true;
                // Upload mode is chosen first, so the product switch has to both hide that mode
                // and move the choice back to rb_txt.
                w.Get<ComboBox>("cbb_product").SelectedIndex = 1;
                Assert.False(w.Get<RadioButton>("rb_to_temp").Visible);
                Assert.True(w.Get<RadioButton>("rb_txt").Checked);
                Assert.Equal("开始导出", w.Get<Button>("b_start").Text);
                Assert.Equal(14, w.Grid.Rows.Count);
            }
        }

        [Fact]
        public void EachModeHasItsTextsTablesAndOwnTextInTheSharedBox()
        {
            using (var w = new Window())
            {
                var box = w.Get<TextBox>("tb_txt");
                box.Text = "/tmp/out";
                // tb_txt serves both modes: text mode keeps a folder there and upload mode an
                // address, and each mode gets its own text back when it is selected again.
                w.Get<RadioButton>("rb_to_temp").Checked = true;
                Assert.Equal("系统后台连接地址：", w.Get<Label>("label3").Text);
                Assert.Equal("验证", w.Get<Button>("b_select").Text);
                Assert.Equal("开始上传", w.Get<Button>("b_start").Text);
                Assert.Equal(6, w.Grid.Rows.Count);
                // No Application.xml: the grey example address.
                Assert.StartsWith("如http://", box.Text);
                Assert.Equal(Color.Gray, box.ForeColor);
                box.Text = "http://127.0.0.1:8088/";
                w.Get<RadioButton>("rb_txt").Checked = true;
                Assert.Equal("/tmp/out", box.Text);
                Assert.Equal(Color.Black, box.ForeColor);
                Assert.Equal("选择", w.Get<Button>("b_select").Text);
                w.Get<RadioButton>("rb_to_temp").Checked = true;
                Assert.Equal("http://127.0.0.1:8088/", box.Text);
            }
        }

        [Fact]
        public void UploadModeFillsTheAddressFromApplicationXml()
        {
            var xml = Path.Combine(Application.StartupPath, "Application.xml");
            File.WriteAllText(xml, "<applicationConfig><ServerUrl>http://127.0.0.1:9/EWE5/</ServerUrl></applicationConfig>");
            try
            {
                using (var w = new Window())
                {
                    w.Get<RadioButton>("rb_to_temp").Checked = true;
                    // The ServerUrl element of Application.xml replaces the grey example once
                    // upload mode is chosen.
                    Assert.Equal("http://127.0.0.1:9/EWE5/", w.Get<TextBox>("tb_txt").Text);
                }
            }
            finally
            {
                File.Delete(xml);
            }
        }

        [Fact]
        public void LeavingTheAddressBoxMendsTheAddress()
        {
            using (var w = new Window())
            {
                w.Get<RadioButton>("rb_to_temp").Checked = true;
                var box = w.Get<TextBox>("tb_txt");
                // Focuses the box, types, then moves focus to tb_pw; each DoEvents lets the Enter
                // and Leave handlers run before the text is read back.
                Func<string, string> leave = typed =>
                {
                    box.Focus();
                    Application.DoEvents();
                    box.Text = typed;
                    w.Get<TextBox>("tb_pw").Focus();
                    Application.DoEvents();
                    return box.Text;
                };
                // Entering clears the grey example.
                box.Focus();
                Application.DoEvents();
                Assert.Equal("", box.Text);
                Assert.Equal("http://h:1/EWE5/", leave("http://h:1/EWE5/Login.aspx"));
                Assert.Equal("http://h:1/EWE5/", leave("http://h:1/EWE5/login.html"));
                Assert.Equal("http://h:1/EWE5/", leave("http://h:1/EWE5//"));
                Assert.Equal("http://h:1/EWE5/", leave("h:1/EWE5"));
            }
        }
    }
}
