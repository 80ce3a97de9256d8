/*
 * Copies selected tables out of a store item.db file, either as text files into a chosen folder
 * or, for the first product in the list only, by uploading them in batches to a back-end address.
 * Both modes share the tb_txt box: rb_to_temp_CheckedChanged swaps its content between two stash
 * fields, relabels the controls and rebuilds the table grid from GetExportTableDict. b_start_Click
 * checks the daily password and the inputs. It then either exports row by row on the UI thread or
 * runs the upload on a task. CheckApi must run before an upload because it builds the apiService
 * instance the task captures.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Xml;
using System.Data;
using Newtonsoft.Json;
namespace eShop.ItemDB.ExportTool
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Replaced on every CheckApi call by a client for the address then in tb_txt; the upload
        /// task keeps the instance current when it is started.
        /// </summary>
        ApiService apiService;
        /// <summary>
        /// Last tb_txt text seen in text-export mode, put back when upload mode is left.
        /// </summary>
        string tb_txt_content = string.Empty;
        /// <summary>
        /// Last tb_txt text seen in upload mode, put back when upload mode is chosen again.
        /// </summary>
        string tb_to_temp_content = string.Empty;
        /// <summary>
        /// Grey hint text shown in tb_txt in upload mode; every address check treats it the same as
        /// an empty box.
        /// </summary>
        string tb_to_temp_content_def = "如http://203.0.113.5:8088/EWE5/";
        public FrmMain()
        {
            InitializeComponent();

            // The version is read from a file of this exact name in the startup folder, so a
            // renamed executable leaves the title without a version.
            var sfile = Application.StartupPath + "\\eShop.ItemDB.ExportTool.exe";
            FileInfo fif = new FileInfo(sfile);
            if (fif.Exists)
            {
                FileVersionInfo myFileVersion = FileVersionInfo.GetVersionInfo(sfile);
                if (myFileVersion != null)
                {
                    this.Text = this.Text + string.Format(" [{0}]", myFileVersion.FileVersion);
                }
            }

            // Setting the index raises cbb_product_SelectedIndexChanged, which fills the grid and
            // picks up an item.db lying next to the program.
            cbb_product.SelectedIndex = 0;
        }
        private void choose_Click(object sender, EventArgs e)
        {
            string FileName = string.Empty;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Multiselect = false;
            fileDialog.Title = "请选择要导出数据的门店文件...";
            fileDialog.Filter = "所有文件(*.db)|*.db";
            // On cancel the box keeps its current text.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                FileName = fileDialog.FileName;
            }
            else
            {
                FileName = tb_db.Text;
            }
            tb_db.Text = FileName;
        }
        private void b_select_Click(object sender, EventArgs e)
        {
            // In text mode this picks the output folder; in upload mode it only tests the address
            // and reports the result, leaving apiService set to the new client either way.
            if (rb_txt.Checked)
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                dialog.Description = "请选择导出文本文件的存放路径...";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    tb_txt.Text = dialog.SelectedPath;
                }
            }
            else if (rb_to_temp.Checked)
            {
                if (tb_txt.Text == "" || tb_txt.Text == tb_to_temp_content_def)
                {
                    MessageBox.Show("请先录入系统后台连接地址!");
                    return;
                }
                string msg = string.Empty;
                if (!CheckApi(ref msg))
                {
                    MessageBox.Show(msg);
                    return;
                }
                MessageBox.Show("验证成功！");
            }
        }
        private void dgvtables_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // With columns generated from TableFile in the order Id, Name, Selected, NameE, column
            // 2 is the Selected tick box, the only cell left editable.
            if (this.dgvTables.CurrentCell.ColumnIndex == 2)
            {
                this.dgvTables.CurrentCell.ReadOnly = false;
            }
            else
            {
                this.dgvTables.CurrentCell.ReadOnly = true;
            }
        }
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            // Ticks or clears every row at once; single rows can still be changed afterwards.
            bool selectAll = this.chkAll.Checked;
            for (int i = 0; i < this.dgvTables.Rows.Count; i++)
            {
                // The bool is read back below through EditedFormattedValue as "True"/"False",
                // compared case-insensitively.
                dgvTables.Rows[i].Cells[2].Value = selectAll;
            }
        }
        /// <summary>
        /// The index argument is not read: the list depends only on which mode button is checked.
        /// Each call binds fresh rows, so earlier ticks are lost and chkAll's state is not
        /// reapplied.
        /// </summary>
        private void ShowDataSource(int index)
        {
            List<TableFile> tables = new List<TableFile>();
            var tableDict = GetExportTableDict();
            // Ids are numbered from 1 in the order the dictionary enumerates its entries.
            int i = 1;
            foreach (var item in tableDict)
            {
                tables.Add(new TableFile
                {
                    Id = i++,
                    Name = item.Value,
                    Selected = false,
                    NameE = item.Key
                });
            }
            // Binding the list generates the columns looked up by name below; NameE stays hidden
            // but is read back to name the table to export or upload.
            dgvTables.DataSource = tables;
            dgvTables.Columns["Id"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dgvTables.Columns["Name"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgvTables.Columns["Selected"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dgvTables.Columns["Id"].HeaderText = "编号";
            dgvTables.Columns["Name"].HeaderText = "名称";
            dgvTables.Columns["Selected"].HeaderText = "选择";
            dgvTables.Columns["NameE"].HeaderText = "英文名称";
            dgvTables.Columns["NameE"].Visible = false;
            dgvTables.Columns["Selected"].ReadOnly = false;
        }
        /// <summary>
        /// Keys are table names passed to the export and upload calls; values are the labels shown.
        /// Five tables are common to both modes, text mode adds nine more and upload mode adds one
        /// price table.
        /// </summary>
        Dictionary<string, string> GetExportTableDict()
        {
            Dictionary<string, string> tableDict = new Dictionary<string, string>();
            tableDict.Add("t_bd_item_cls", "商品类别");
            tableDict.Add("t_bd_item_brand", "商品品牌");
            tableDict.Add("t_bd_item_info", "商品档案");
            tableDict.Add("t_rm_vip_type", "会员等级");
            tableDict.Add("t_rm_vip_info", "会员档案");
            if (rb_txt.Checked)
            {
                tableDict.Add("t_bd_branch_info", "分店/仓库信息");
                tableDict.Add("t_bd_base_code", "基础代码");
                tableDict.Add("t_bd_item_element", "混售商品");
                tableDict.Add("t_rm_saleman", "营业员档案");
                tableDict.Add("t_bd_item_combsplit", "成分商品");
                tableDict.Add("t_bd_payment_info", "账务代码");
                tableDict.Add("t_sys_operator", "操作员档案");
                tableDict.Add("t_sys_oper_data_grant", "数据权限");
                tableDict.Add("t_bd_supcust_info", "供应商/客户信息");
            }
            else if (rb_to_temp.Checked)
            {
                tableDict.Add("t_pc_branch_price", "商品价格");
            }
            return tableDict;
        }
        private void b_start_Click(object sender, EventArgs e)
        {
            Action _up = null;
            // The password must equal the local date formatted yyyyMMdd, so the accepted value
            // changes at midnight.
            if (tb_pw.Text != DateTime.Now.ToString("yyyyMMdd"))
            {
                SetMessage("请输入正确的特殊密码!");
                return;
            }
            // The path must end in .db, compared case-insensitively; the initial hint text also
            // fails this test.
            if (tb_db.Text == "" || tb_db.Text == "请选择db文件" || !tb_db.Text.ToLower().EndsWith(".db"))
            {
                SetMessage("请先选择要导出数据的db文件!");
                return;
            }
            if (rb_txt.Checked)
            {
                if (tb_txt.Text == "")
                {
                    SetMessage("请先选择导出文本(txt)路径!");
                    return;
                }
                if (!CheckHasExportItem())
                {
                    SetMessage("请先勾选要导出的资料类型!");
                    return;
                }

                //开始导出（单线程）
                DBInfo db = new DBInfo();
                bool failed = false;
                // Tables are exported one after another on the UI thread, so the form does not
                // respond to input until the last selected table is done.
                for (int i = 0; i < this.dgvTables.Rows.Count; i++)
                {
                    if (dgvTables.Rows[i].Cells["Selected"].EditedFormattedValue.ToString().Trim().ToLower().Equals("true"))
                    {
                        var tableName = dgvTables.Rows[i].Cells["NameE"].EditedFormattedValue.ToString().Trim();
                        var msg = db.dbExport(tableName, tb_db.Text, tb_txt.Text);
                        // The first failure stays shown; a later table's success does not hide it.
                        if (!failed)
                        {
                            SetMessage(msg);
                        }
                        // Any reply other than exactly 导出成功 marks a failure.
                        failed = failed || msg != "导出成功";
                    }
                }

            }
            else if (rb_to_temp.Checked)
            {
                // The address check repeats here because the user may start without pressing 验证
                // first.
                if (tb_txt.Text == "" || tb_txt.Text == tb_to_temp_content_def)
                {
                    SetMessage("请先录入系统后台连接地址!");
                    return;
                }
                if (!CheckHasExportItem())
                {
                    SetMessage("请先勾选要上传的资料类型!");
                    return;
                }
                //直接写入云端临时表
                var msg = string.Empty;
                // CheckApi replaces apiService with a client for the current address, which the
                // task captures below.
                if (CheckApi(ref msg))
                {
                    if (_up == null)
                    {
                        // The upload runs on a thread-pool task. Progress text goes through
                        // SetMessage, which hands it back to the UI thread. The task reads no
                        // control: the store file, the grid's cells and the connection are taken
                        // here, so later edits, ticks or checks do not change this upload.
                        var dbFile = tb_db.Text;
                        var cells = new List<string[]>();
                        foreach (DataGridViewRow row in dgvTables.Rows)
                        {
                            cells.Add(new[] { row.Cells["Selected"].EditedFormattedValue.ToString(), row.Cells["Name"].EditedFormattedValue.ToString(), row.Cells["NameE"].EditedFormattedValue.ToString() });
                        }
                        var api = apiService;
                        _up = () =>
                        {
                            var err = new List<string>();
                            var success = new List<string>();
                            DBInfo db = new DBInfo();
                            try
                            {
                                // The branch number is read once from the store file and sent with
                                // every batch of every table.
                                var branchNo = db.dbBranchNo(dbFile);
                                for (int i = 0; i < cells.Count; i++)
                                {
                                    if (cells[i][0].Trim().ToLower().Equals("true"))
                                    {
                                        string tableName = cells[i][1].Trim();
                                        SetMessage(tableName + " 开始上传...");
                                        string NameE = cells[i][2].Trim();
                                        // The reply to this request is the DataTable that each
                                        // batch of local rows is copied into before it is sent.
                                        var post = new
                                        {
                                            Procedure = "get_table_scheme",
                                            ResponseType = ResponseType.dt,
                                            Table = NameE + "_temp1"
                                        };
                                        var dt0 = api.Result<DataTable>(post);
                                        // A selected table that is missing or has no rows is
                                        // skipped without entering either list.
                                        var dt = db.dbDataTable(NameE, dbFile);
                                        if (dt != null && dt.Rows.Count > 0)
                                        {
                                            int _cnt = 5000;//单次处理行数
                                            // Rows go in batches of 5000: 12,000 rows give
                                            // Math.Ceiling(2.4) = 3 batches, with ranges 0–4999,
                                            // 5000–9999 and 10000–14999, the last reaching past
                                            // the final row.
                                            int _icnt = (int)Math.Ceiling(dt.Rows.Count * 1.0 / _cnt);
                                            for (int r = 1; r <= _icnt; r++)
                                            {
                                                dt.CopyToDataTable(dt0, (r - 1) * _cnt, r * _cnt - 1);
                                                // Rows carries the 1-based batch number, not a row
                                                // count.
                                                var post2 = new
                                                {
                                                    Procedure = string.Format("import_{0}_temp1", NameE),
                                                    ResponseType = ResponseType.str,
                                                    BranchNo = branchNo,
                                                    Rows = r,
                                                    Data = dt0
                                                };
                                                var result = api.Result<string>(post2);
                                                // Only the reply "1" counts as accepted; any other
                                                // reply marks the table failed, but its later
                                                // batches are still sent.
                                                if (result == "1")
                                                {
                                                    // A table enters success when its last batch is
                                                    // accepted, so a table with an earlier refused batch
                                                    // can appear in both lists.
                                                    if (r == _icnt)
                                                    {
                                                        if (!success.Contains(tableName))
                                                        {
                                                            success.Add(tableName);
                                                        }
                                                    }
                                                    // Progress is the floor of 100 / batches × r, except
                                                    // that the last batch shows 100: with 3 batches the
                                                    // steps read 33, 66, 100.
                                                    SetMessage(string.Format("{0} 上传{1}%...", tableName, r == _icnt ? 100 : (int)Math.Floor(100 * 1.0 / _icnt * r)));
                                                }
                                                else
                                                {
                                                    if (!err.Contains(tableName))
                                                    {
                                                        err.Add(tableName);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // With both lists empty, e.g. when every selected table had no
                                // rows, the dialog branch runs and lists nothing.
                                if (success.Count > 0 && err.Count == 0)
                                {
                                    SetMessage("上传成功！");
                                }
                                else if (success.Count == 0 && err.Count > 0)
                                {
                                    SetMessage("上传失败！");
                                }
                                else
                                {
                                    MessageBox.Show(string.Format("【{0}】上传失败！！！\r\n【{1}】上传成功！", string.Join(",", err), string.Join(",", success)));
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception ends the whole upload at that point; tables already
                                // sent stay sent and no summary is shown.
                                SetMessage(ex.Message);
                                WriteLog(ex.StackTrace);
                            }
                        };
                    }
                    // One upload at a time: 开始上传 stays off until this one ends.
                    b_start.Enabled = false;
                    // The continuation runs whether the task succeeds or throws, and BeginInvoke
                    // moves the re-enable onto the UI thread.
                    Task.Run(_up).ContinueWith(t => BeginInvoke(new Action(() => b_start.Enabled = true)));
                }
                else
                {
                    SetMessage(msg);
                }
            }
        }
        /// <summary>
        /// Invoke blocks the calling upload task until the label is updated, so messages appear in
        /// the order they were sent.
        /// </summary>
        private void SetMessage(string msg)
        {
            Action action = () =>
            {
                lb_msg.Text = msg;
            };
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }
        /// <summary>
        /// 验证连接
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CheckApi(ref string msg)
        {
            try
            {
                // The field is replaced even when the test below fails or throws.
                apiService = new ApiService(tb_txt.Text, WriteLog);
                // The address passes only when TestConnection, sent with POS, returns true.
                bool result = apiService.Post<bool>("TestConnection", "POS");
                if (!result)
                {
                    msg = "验证失败！";
                }
                return result;
            }
            catch (Exception ex)
            { 
                // An exception's message is the failure detail; a server answering false gets
                // 验证失败！ above.
                msg = ex.Message;
                WriteLog(ex.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="message"></param>
        public void WriteLog(string message)
        {
            // Any failure, such as a missing transferLog folder, is swallowed, so logging does not
            // interrupt the caller.
            try
            {
                // Appends to one UTF-8 file per day under transferLog in the base directory; each
                // line is a timestamp, a tab and the message.
                using (StreamWriter writer = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "transferLog\\\\trans" + DateTime.Now.ToString("yyyyMMdd") + ".txt", true, System.Text.Encoding.UTF8))
                {
                    writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + message);
                    writer.Close();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 检测是否已勾正要导出项
        /// </summary>
        /// <returns></returns>
        private bool CheckHasExportItem()
        {
            // Reads EditedFormattedValue so a tick still being edited counts; stops at the first
            // ticked row.
            bool result = false;
            for (int i = 0; i < this.dgvTables.Rows.Count; i++)
            {
                if (dgvTables.Rows[i].Cells["Selected"].EditedFormattedValue.ToString().Trim().ToLower().Equals("true"))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        private void cbb_product_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = cbb_product.SelectedIndex;
            ShowDataSource(i);
            // Only the first product may use upload mode; for the others the upload button is
            // hidden and text mode is forced.
            if (i == 0)
            {
                rb_to_temp.Visible = true;
            }
            else
            {
                rb_to_temp.Visible = false;
                // Checking rb_txt unchecks rb_to_temp, whose CheckedChanged handler restores the
                // text-mode labels, the saved content and the grid.
                if (rb_to_temp.Checked)
                {
                    rb_txt.Checked = true;
                }
                else
                {
                    // Called directly when upload mode was not on; its else branch resets the
                    // labels, stores the current tb_txt text as the upload address and loads the
                    // text-mode stash into the box.
                    rb_to_temp_CheckedChanged(null, null);
                }
            }
            //提示目录下存在db门店文件
            if (File.Exists(Application.StartupPath + @"\item.db"))
            {
                // Replaces any file chosen earlier each time the product changes.
                tb_db.Text = Application.StartupPath + @"\item.db";
            }
        }
        /// <summary>
        /// 获取API接口连接
        /// </summary>
        private void AutoGetApiUrl()
        {
            //获取API接口连接
            if (rb_to_temp.Checked && string.IsNullOrEmpty(tb_txt.Text))
            {
                // Runs only in upload mode with an empty box; the address comes from the ServerUrl
                // element under applicationConfig, and a missing element leaves the box empty.
                if (File.Exists(Application.StartupPath + "\\Application.xml"))
                {
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external entities or DTDs named in
                    // the file.
                    xDoc.XmlResolver = null;
                    xDoc.Load(Application.StartupPath + "\\Application.xml");
                    XmlNamespaceManager xNameSpace = new XmlNamespaceManager(xDoc.NameTable);
                    XmlNode serverUrl = xDoc.SelectSingleNode("applicationConfig/ServerUrl", xNameSpace);
                    tb_txt.Text = serverUrl?.InnerText;
                }
            }
        }
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // The constructor has already filled the grid through the index change; this loads it
            // once more.
            this.ShowDataSource(0);
        }

        /// <summary>
        /// Fires on both checking and unchecking. Each branch saves the box's text for the mode
        /// being left and restores the text saved for the mode being entered, so a folder path and
        /// an address are kept apart.
        /// </summary>
        private void rb_to_temp_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_to_temp.Checked)
            {
                tb_txt_content = tb_txt.Text;
                tb_txt.Text = tb_to_temp_content;
                AutoGetApiUrl();
                // When neither the stash nor Application.xml gives an address, the grey hint is
                // shown instead.
                if (tb_txt.Text == "" || tb_txt.Text == tb_to_temp_content_def)
                {
                    tb_txt.Text = tb_to_temp_content_def;
                    tb_txt.ForeColor = Color.Gray;
                }
                label3.Text = "系统后台连接地址：";
                b_select.Text = "验证";
                b_start.Text = "开始上传";
            }
            else
            {
                tb_to_temp_content = tb_txt.Text;
                tb_txt.Text = tb_txt_content;
                tb_txt.ForeColor = Color.Black;
                label3.Text = "导出文本(txt)路径：";
                b_select.Text = "选择";
                b_start.Text = "开始导出";
            }
            // The grid is rebuilt because the table list differs between modes.
            this.ShowDataSource(0);
        }

        private void tb_txt_TextChanged(object sender, EventArgs e)
        {

        }
        private void tb_txt_Enter(object sender, EventArgs e)
        {
            if (!rb_to_temp.Checked)
            {
                return;
            }
            // Clears the grey hint when the user enters the box in upload mode.
            if (tb_txt.Text == tb_to_temp_content_def)
            {
                tb_txt.Text = string.Empty;
                tb_txt.ForeColor = Color.Black;
            }
        }
        /// <summary>
        /// Normalises the address in upload mode: a trailing /login.aspx or /login.html is cut back
        /// to its folder (abc/login.html becomes abc/), one extra trailing slash is dropped (abc//
        /// becomes abc/), and a missing final slash is added.
        /// </summary>
        private void tb_txt_Leave(object sender, EventArgs e)
        {
            if (!rb_to_temp.Checked)
            {
                return;
            }
            if (tb_txt.Text.Trim() != string.Empty)
            {
                if (tb_txt.Text.Trim().EndsWith("/login.aspx", StringComparison.CurrentCultureIgnoreCase)
                    || tb_txt.Text.Trim().EndsWith("/login.html", StringComparison.CurrentCultureIgnoreCase))
                {
                    int ind = tb_txt.Text.Trim().LastIndexOf('/');
                    tb_txt.Text = tb_txt.Text.Trim().Substring(0, ind + 1);
                }
                else if (tb_txt.Text.Trim().EndsWith("//") && !tb_txt.Text.Trim().EndsWith("://"))
                {
                    int ind = tb_txt.Text.Trim().LastIndexOf('/');
                    tb_txt.Text = tb_txt.Text.Trim().Substring(0, ind);
                }
                else if (!tb_txt.Text.Trim().EndsWith("/"))
                {
                    tb_txt.Text = tb_txt.Text.Trim() + "/";
                }
            }
            if (!tb_txt.Text.Trim().StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
            {
                tb_txt.Text = "http://" + tb_txt.Text.Trim();
            }
        }
    }
}
