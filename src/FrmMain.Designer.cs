namespace eShop.ItemDB.ExportTool
{
    partial class FrmMain
    {
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox tb_db;
        private System.Windows.Forms.Button choose;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox cbb_product;
        private System.Windows.Forms.RadioButton rb_txt;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tb_txt;
        private System.Windows.Forms.Button b_select;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DataGridView dgvTables;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lb_msg;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tb_pw;
        private System.Windows.Forms.Button b_start;
        private System.Windows.Forms.RadioButton rb_to_temp;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tb_db = new System.Windows.Forms.TextBox();
            this.choose = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cbb_product = new System.Windows.Forms.ComboBox();
            this.rb_txt = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_txt = new System.Windows.Forms.TextBox();
            this.b_select = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.dgvTables = new System.Windows.Forms.DataGridView();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lb_msg = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tb_pw = new System.Windows.Forms.TextBox();
            this.b_start = new System.Windows.Forms.Button();
            this.rb_to_temp = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTables)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 23);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "门店文件(item.db)：";
            // 
            // tb_db
            // 
            this.tb_db.BackColor = System.Drawing.SystemColors.MenuBar;
            this.tb_db.Enabled = false;
            this.tb_db.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.tb_db.Location = new System.Drawing.Point(150, 20);
            this.tb_db.Margin = new System.Windows.Forms.Padding(2);
            this.tb_db.Name = "tb_db";
            this.tb_db.Size = new System.Drawing.Size(360, 21);
            this.tb_db.TabIndex = 3;
            this.tb_db.Text = "请选择db文件";
            // 
            // choose
            // 
            this.choose.Location = new System.Drawing.Point(514, 21);
            this.choose.Margin = new System.Windows.Forms.Padding(2);
            this.choose.Name = "choose";
            this.choose.Size = new System.Drawing.Size(56, 20);
            this.choose.TabIndex = 6;
            this.choose.Text = "选择";
            this.choose.UseVisualStyleBackColor = true;
            this.choose.Click += new System.EventHandler(this.choose_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(81, 55);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "软件类型：";
            // 
            // cbb_product
            // 
            this.cbb_product.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.cbb_product.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbb_product.FormattingEnabled = true;
            this.cbb_product.Items.AddRange(new object[] {
            "思迅eShop管理系统5",
            "思迅eShop小牛云商6",
            "思迅eShop小象称重管理系统5",
            "思迅eShop服装管理系统5",
            "思迅eShop考拉母婴管理系统6",
            "思迅eShop美丽管家管理系统5.5"});
            this.cbb_product.Location = new System.Drawing.Point(150, 52);
            this.cbb_product.Margin = new System.Windows.Forms.Padding(2);
            this.cbb_product.Name = "cbb_product";
            this.cbb_product.Size = new System.Drawing.Size(208, 20);
            this.cbb_product.TabIndex = 8;
            this.cbb_product.SelectedIndexChanged += new System.EventHandler(this.cbb_product_SelectedIndexChanged);
            // 
            // rb_txt
            // 
            this.rb_txt.AutoSize = true;
            this.rb_txt.Checked = true;
            this.rb_txt.Location = new System.Drawing.Point(150, 83);
            this.rb_txt.Margin = new System.Windows.Forms.Padding(2);
            this.rb_txt.Name = "rb_txt";
            this.rb_txt.Size = new System.Drawing.Size(65, 16);
            this.rb_txt.TabIndex = 9;
            this.rb_txt.TabStop = true;
            this.rb_txt.Text = "txt导出";
            this.rb_txt.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 113);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(119, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "导出文本(txt)路径：";
            // 
            // tb_txt
            // 
            this.tb_txt.Location = new System.Drawing.Point(150, 110);
            this.tb_txt.Margin = new System.Windows.Forms.Padding(2);
            this.tb_txt.Name = "tb_txt";
            this.tb_txt.Size = new System.Drawing.Size(360, 21);
            this.tb_txt.TabIndex = 11;
            this.tb_txt.TextChanged += new System.EventHandler(this.tb_txt_TextChanged);
            this.tb_txt.Enter += new System.EventHandler(this.tb_txt_Enter);
            this.tb_txt.Leave += new System.EventHandler(this.tb_txt_Leave);
            // 
            // b_select
            // 
            this.b_select.Location = new System.Drawing.Point(514, 109);
            this.b_select.Margin = new System.Windows.Forms.Padding(2);
            this.b_select.Name = "b_select";
            this.b_select.Size = new System.Drawing.Size(56, 20);
            this.b_select.TabIndex = 12;
            this.b_select.Text = "选择";
            this.b_select.UseVisualStyleBackColor = true;
            this.b_select.Click += new System.EventHandler(this.b_select_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 142);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(125, 12);
            this.label4.TabIndex = 13;
            this.label4.Text = "选择需要导出的信息：";
            // 
            // dgvTables
            // 
            this.dgvTables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTables.Location = new System.Drawing.Point(150, 142);
            this.dgvTables.Name = "dgvTables";
            this.dgvTables.RowTemplate.Height = 23;
            this.dgvTables.Size = new System.Drawing.Size(420, 162);
            this.dgvTables.TabIndex = 14;
            this.dgvTables.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvtables_CellEnter);
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new System.Drawing.Point(150, 315);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(48, 16);
            this.chkAll.TabIndex = 15;
            this.chkAll.Text = "全选";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(81, 342);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 16;
            this.label5.Text = "进度显示：";
            // 
            // lb_msg
            // 
            this.lb_msg.AutoSize = true;
            this.lb_msg.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lb_msg.Location = new System.Drawing.Point(148, 342);
            this.lb_msg.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lb_msg.Name = "lb_msg";
            this.lb_msg.Size = new System.Drawing.Size(473, 12);
            this.lb_msg.TabIndex = 17;
            this.lb_msg.Text = "提醒：操作前请备份好数据库及item.db文件，数据操作后以免发生不可恢复的可能性...";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(410, 390);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 18;
            this.label6.Text = "特殊密码：";
            // 
            // tb_pw
            // 
            this.tb_pw.Location = new System.Drawing.Point(467, 387);
            this.tb_pw.Margin = new System.Windows.Forms.Padding(2);
            this.tb_pw.Name = "tb_pw";
            this.tb_pw.Size = new System.Drawing.Size(76, 21);
            this.tb_pw.TabIndex = 19;
            // 
            // b_start
            // 
            this.b_start.Location = new System.Drawing.Point(550, 387);
            this.b_start.Margin = new System.Windows.Forms.Padding(2);
            this.b_start.Name = "b_start";
            this.b_start.Size = new System.Drawing.Size(82, 23);
            this.b_start.TabIndex = 20;
            this.b_start.Text = "开始导出";
            this.b_start.UseVisualStyleBackColor = true;
            this.b_start.Click += new System.EventHandler(this.b_start_Click);
            // 
            // rb_to_temp
            // 
            this.rb_to_temp.AutoSize = true;
            this.rb_to_temp.Location = new System.Drawing.Point(240, 83);
            this.rb_to_temp.Margin = new System.Windows.Forms.Padding(2);
            this.rb_to_temp.Name = "rb_to_temp";
            this.rb_to_temp.Size = new System.Drawing.Size(143, 16);
            this.rb_to_temp.TabIndex = 21;
            this.rb_to_temp.Text = "直接提取至系统临时表";
            this.rb_to_temp.UseVisualStyleBackColor = true;
            this.rb_to_temp.Visible = false;
            this.rb_to_temp.CheckedChanged += new System.EventHandler(this.rb_to_temp_CheckedChanged);
            // 
            // FrmMain
            // 
            this.ClientSize = new System.Drawing.Size(643, 418);
            this.Controls.Add(this.rb_to_temp);
            this.Controls.Add(this.b_start);
            this.Controls.Add(this.tb_pw);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lb_msg);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.chkAll);
            this.Controls.Add(this.dgvTables);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.b_select);
            this.Controls.Add(this.tb_txt);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.rb_txt);
            this.Controls.Add(this.cbb_product);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.choose);
            this.Controls.Add(this.tb_db);
            this.Controls.Add(this.label1);
            this.Name = "FrmMain";
            this.Text = "提取门店Item工具";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTables)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
