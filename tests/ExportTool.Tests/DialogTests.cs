/*
 * Opens the main window's file and folder dialogs through its choose and b_select buttons, and
 * answers each modal dialog from a WinForms timer, because PerformClick does not return until the
 * dialog closes. Each step sets answer, clicks, then asserts on what the dialog showed (kept in
 * seen) and on the text box the choice fills.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ExportTool.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ChooseButtonsOpenTheFileAndFolderDialogs()
        {
            var db = ItemDb.Make(Path.Combine(ItemDb.TempFolder(), "item.db"), "t_bd_item_cls");
            using (var w = new Window())
            using (var timer = new Timer { Interval = 200 })
            {
                // The dialogs are modal: the timer answers each one as a user would.
                Action<Form> answer = null;
                // Holds what an answer read from the dialog, or the exception message if the
                // answer failed, so the assertions below show that message instead of passing.
                var seen = "";
                Func<Form, string, Control> find = (dialog, text) => dialog.Controls.Cast<Control>().First(c => c.Text == text);
                timer.Tick += (s, e) =>
                {
                    // The dialog is taken to be any open form other than the main window, so only
                    // one dialog may be open at a time.
                    var open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != w.Form);
                    var act = answer;
                    if (open != null && act != null)
                    {
                        // Cleared before acting, so the same answer cannot run again on a later
                        // tick while its dialog is still closing.
                        answer = null;
                        try
                        {
                            act(open);
                        }
                        catch (Exception ex)
                        {
                            // A failed answer closes the dialog, so the test fails instead of hanging.
                            seen = ex.Message;
                            open.Close();
                        }
                    }
                };
                timer.Start();
                var tb_db = w.Get<TextBox>("tb_db");

                answer = d => ((Button)find(d, "Cancel")).PerformClick();
                w.Get<Button>("choose").PerformClick();
                Assert.Equal("请选择db文件", tb_db.Text);

                answer = d =>
                {
                    seen = d.Text + find(d, "所有文件(*.db)").Text;
                    // The exact-type match skips ComboBox subclasses and the empty-text match
                    // skips filled boxes; Single throws unless exactly one is left, and the tick
                    // handler turns that into a failure.
                    d.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = db;
                    ((Button)find(d, "Open")).PerformClick();
                };
                w.Get<Button>("choose").PerformClick();
                Assert.Equal("请选择要导出数据的门店文件...所有文件(*.db)", seen);
                Assert.Equal(db, tb_db.Text);

                answer = d =>
                {
                    seen = find(d, "请选择导出文本文件的存放路径...").Text;
                    var tree = d.Controls.OfType<TreeView>().Single();
                    tree.SelectedNode = tree.Nodes[0];
                    ((Button)find(d, "OK")).PerformClick();
                };
                w.Get<Button>("b_select").PerformClick();
                Assert.Equal("请选择导出文本文件的存放路径...", seen);
                // The folder chosen is the tree's first node, whose path differs from machine to
                // machine, so only a non-empty result is checked.
                Assert.NotEqual("", w.Get<TextBox>("tb_txt").Text);
            }
        }
    }
}
