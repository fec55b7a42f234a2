namespace CREFL2
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnRun = new System.Windows.Forms.Button();
            this.contextSummary = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sendToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oAEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.repeatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuQuit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.signalOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.soundCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSettingsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.creditsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnHZoomTL = new System.Windows.Forms.CheckBox();
            this.zedTopLeft = new ZedGraph.ZedGraphControl();
            this.btnHZoomTR = new System.Windows.Forms.CheckBox();
            this.zedTopRight = new ZedGraph.ZedGraphControl();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabSubjectData = new System.Windows.Forms.TabPage();
            this.lblInfo = new System.Windows.Forms.Label();
            this.cmbEar = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSubjectID = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tpInstant = new System.Windows.Forms.TabPage();
            this.dgSweepSummary = new System.Windows.Forms.DataGridView();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.lblTestVar = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.txtHPF = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.lblVerDate = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtTest = new System.Windows.Forms.TextBox();
            this.btnTestApply = new System.Windows.Forms.Button();
            this.tabThevenins = new System.Windows.Forms.TabPage();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.zedTHz = new ZedGraph.ZedGraphControl();
            this.zedTHp = new ZedGraph.ZedGraphControl();
            this.btnEEGPlay = new System.Windows.Forms.Button();
            this.tabPageStim = new System.Windows.Forms.TabPage();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.zedStim = new ZedGraph.ZedGraphControl();
            this.label6 = new System.Windows.Forms.Label();
            this.lblStim = new System.Windows.Forms.Label();
            this.tabPagePhase = new System.Windows.Forms.TabPage();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.zedPhase = new ZedGraph.ZedGraphControl();
            this.label7 = new System.Windows.Forms.Label();
            this.lblLFPhase = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.progressSweeps = new System.Windows.Forms.ProgressBar();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnCheckFit = new System.Windows.Forms.Button();
            this.btnCalibrate = new System.Windows.Forms.Button();
            this.openFD = new System.Windows.Forms.OpenFileDialog();
            this.lblDir = new System.Windows.Forms.Label();
            this.lblSoundCard = new System.Windows.Forms.Label();
            this.chckBxPlotData = new System.Windows.Forms.CheckBox();
            this.colRunNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSweepRange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStimulus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAttenuation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cSNRoae = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextSummary.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabSubjectData.SuspendLayout();
            this.tpInstant.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgSweepSummary)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.tabThevenins.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.tabPageStim.SuspendLayout();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            this.tabPagePhase.SuspendLayout();
            this.splitContainer5.Panel1.SuspendLayout();
            this.splitContainer5.Panel2.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRun
            // 
            this.btnRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRun.Location = new System.Drawing.Point(224, 9);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(80, 24);
            this.btnRun.TabIndex = 1;
            this.btnRun.Text = "Run";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // contextSummary
            // 
            this.contextSummary.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendToToolStripMenuItem,
            this.repeatToolStripMenuItem});
            this.contextSummary.Name = "contextMenuStrip1";
            this.contextSummary.Size = new System.Drawing.Size(118, 48);
            // 
            // sendToToolStripMenuItem
            // 
            this.sendToToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cToolStripMenuItem,
            this.oAEToolStripMenuItem});
            this.sendToToolStripMenuItem.Name = "sendToToolStripMenuItem";
            this.sendToToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.sendToToolStripMenuItem.Text = "Send to ";
            // 
            // cToolStripMenuItem
            // 
            this.cToolStripMenuItem.Name = "cToolStripMenuItem";
            this.cToolStripMenuItem.Size = new System.Drawing.Size(97, 22);
            // 
            // oAEToolStripMenuItem
            // 
            this.oAEToolStripMenuItem.Name = "oAEToolStripMenuItem";
            this.oAEToolStripMenuItem.Size = new System.Drawing.Size(97, 22);
            this.oAEToolStripMenuItem.Text = "OAE";
            // 
            // repeatToolStripMenuItem
            // 
            this.repeatToolStripMenuItem.Name = "repeatToolStripMenuItem";
            this.repeatToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.repeatToolStripMenuItem.Text = "Repeat";
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.LemonChiffon;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.mnuSettings,
            this.loadSettingsFileToolStripMenuItem,
            this.creditsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1028, 24);
            this.menuStrip1.TabIndex = 6;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuOpen,
            this.mnuClear,
            this.toolStripMenuItem1,
            this.mnuQuit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // mnuOpen
            // 
            this.mnuOpen.Name = "mnuOpen";
            this.mnuOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.mnuOpen.Size = new System.Drawing.Size(172, 22);
            this.mnuOpen.Text = "Open";
            this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
            // 
            // mnuClear
            // 
            this.mnuClear.Name = "mnuClear";
            this.mnuClear.Size = new System.Drawing.Size(172, 22);
            this.mnuClear.Text = "Clear all";
            this.mnuClear.Click += new System.EventHandler(this.mnuClear_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(169, 6);
            // 
            // mnuQuit
            // 
            this.mnuQuit.Name = "mnuQuit";
            this.mnuQuit.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
                        | System.Windows.Forms.Keys.Q)));
            this.mnuQuit.Size = new System.Drawing.Size(172, 22);
            this.mnuQuit.Text = "Quit";
            this.mnuQuit.Click += new System.EventHandler(this.mnuQuit_Click);
            // 
            // mnuSettings
            // 
            this.mnuSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.signalOptionsToolStripMenuItem,
            this.soundCardToolStripMenuItem,
            this.calibrationToolStripMenuItem});
            this.mnuSettings.Name = "mnuSettings";
            this.mnuSettings.Size = new System.Drawing.Size(61, 20);
            this.mnuSettings.Text = "Options";
            // 
            // signalOptionsToolStripMenuItem
            // 
            this.signalOptionsToolStripMenuItem.Name = "signalOptionsToolStripMenuItem";
            this.signalOptionsToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.signalOptionsToolStripMenuItem.Text = "Stimulus";
            this.signalOptionsToolStripMenuItem.Click += new System.EventHandler(this.signalOptionsToolStripMenuItem_Click);
            // 
            // soundCardToolStripMenuItem
            // 
            this.soundCardToolStripMenuItem.Name = "soundCardToolStripMenuItem";
            this.soundCardToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.soundCardToolStripMenuItem.Text = "Sound Card";
            this.soundCardToolStripMenuItem.Click += new System.EventHandler(this.soundCardToolStripMenuItem_Click);
            // 
            // calibrationToolStripMenuItem
            // 
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.calibrationToolStripMenuItem.Text = "Thevenin Calibration";
            this.calibrationToolStripMenuItem.Click += new System.EventHandler(this.calibrationToolStripMenuItem_Click);
            // 
            // loadSettingsFileToolStripMenuItem
            // 
            this.loadSettingsFileToolStripMenuItem.Name = "loadSettingsFileToolStripMenuItem";
            this.loadSettingsFileToolStripMenuItem.Size = new System.Drawing.Size(111, 20);
            this.loadSettingsFileToolStripMenuItem.Text = "Load Settings File";
            this.loadSettingsFileToolStripMenuItem.Click += new System.EventHandler(this.loadSettingsFileToolStripMenuItem_Click);
            // 
            // creditsToolStripMenuItem
            // 
            this.creditsToolStripMenuItem.Name = "creditsToolStripMenuItem";
            this.creditsToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.creditsToolStripMenuItem.Text = "About";
            this.creditsToolStripMenuItem.Click += new System.EventHandler(this.creditsToolStripMenuItem_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer2.BackColor = System.Drawing.Color.Red;
            this.splitContainer2.Location = new System.Drawing.Point(1, 27);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.Red;
            this.splitContainer2.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer2.Size = new System.Drawing.Size(1027, 538);
            this.splitContainer2.SplitterDistance = 242;
            this.splitContainer2.SplitterWidth = 8;
            this.splitContainer2.TabIndex = 10;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.Red;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.ContextMenuStrip = this.contextSummary;
            this.splitContainer1.Panel1.Controls.Add(this.btnHZoomTL);
            this.splitContainer1.Panel1.Controls.Add(this.zedTopLeft);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnHZoomTR);
            this.splitContainer1.Panel2.Controls.Add(this.zedTopRight);
            this.splitContainer1.Size = new System.Drawing.Size(1027, 242);
            this.splitContainer1.SplitterDistance = 527;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 5;
            // 
            // btnHZoomTL
            // 
            this.btnHZoomTL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHZoomTL.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnHZoomTL.AutoSize = true;
            this.btnHZoomTL.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHZoomTL.Location = new System.Drawing.Point(4, 293);
            this.btnHZoomTL.Name = "btnHZoomTL";
            this.btnHZoomTL.Size = new System.Drawing.Size(21, 19);
            this.btnHZoomTL.TabIndex = 2;
            this.btnHZoomTL.Text = "H";
            this.btnHZoomTL.UseVisualStyleBackColor = true;
            // 
            // zedTopLeft
            // 
            this.zedTopLeft.Cursor = System.Windows.Forms.Cursors.Default;
            this.zedTopLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedTopLeft.IsEnableVEdit = true;
            this.zedTopLeft.IsSynchronizeXAxes = true;
            this.zedTopLeft.IsSynchronizeYAxes = true;
            this.zedTopLeft.LinkModifierKeys = System.Windows.Forms.Keys.None;
            this.zedTopLeft.Location = new System.Drawing.Point(0, 0);
            this.zedTopLeft.Name = "zedTopLeft";
            this.zedTopLeft.ScrollGrace = 0;
            this.zedTopLeft.ScrollMaxX = 0;
            this.zedTopLeft.ScrollMaxY = 0;
            this.zedTopLeft.ScrollMaxY2 = 0;
            this.zedTopLeft.ScrollMinX = 0.0031999999999999999;
            this.zedTopLeft.ScrollMinY = 0;
            this.zedTopLeft.ScrollMinY2 = 0;
            this.zedTopLeft.Size = new System.Drawing.Size(527, 242);
            this.zedTopLeft.TabIndex = 0;
            this.zedTopLeft.MouseClick += new System.Windows.Forms.MouseEventHandler(this.zedTopRight_MouseClick);
            // 
            // btnHZoomTR
            // 
            this.btnHZoomTR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHZoomTR.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnHZoomTR.AutoSize = true;
            this.btnHZoomTR.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHZoomTR.Location = new System.Drawing.Point(3, 293);
            this.btnHZoomTR.Name = "btnHZoomTR";
            this.btnHZoomTR.Size = new System.Drawing.Size(21, 19);
            this.btnHZoomTR.TabIndex = 3;
            this.btnHZoomTR.Text = "H";
            this.btnHZoomTR.UseVisualStyleBackColor = true;
            // 
            // zedTopRight
            // 
            this.zedTopRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedTopRight.Location = new System.Drawing.Point(0, 0);
            this.zedTopRight.Name = "zedTopRight";
            this.zedTopRight.ScrollGrace = 0;
            this.zedTopRight.ScrollMaxX = 0;
            this.zedTopRight.ScrollMaxY = 0;
            this.zedTopRight.ScrollMaxY2 = 0;
            this.zedTopRight.ScrollMinX = 0;
            this.zedTopRight.ScrollMinY = 0;
            this.zedTopRight.ScrollMinY2 = 0;
            this.zedTopRight.Size = new System.Drawing.Size(490, 242);
            this.zedTopRight.TabIndex = 0;
            this.zedTopRight.MouseClick += new System.Windows.Forms.MouseEventHandler(this.zedTopRight_MouseClick);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabSubjectData);
            this.tabControl1.Controls.Add(this.tpInstant);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabThevenins);
            this.tabControl1.Controls.Add(this.tabPageStim);
            this.tabControl1.Controls.Add(this.tabPagePhase);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1027, 288);
            this.tabControl1.TabIndex = 1;
            // 
            // tabSubjectData
            // 
            this.tabSubjectData.Controls.Add(this.lblInfo);
            this.tabSubjectData.Controls.Add(this.cmbEar);
            this.tabSubjectData.Controls.Add(this.label3);
            this.tabSubjectData.Controls.Add(this.txtSubjectID);
            this.tabSubjectData.Controls.Add(this.label1);
            this.tabSubjectData.Location = new System.Drawing.Point(4, 22);
            this.tabSubjectData.Name = "tabSubjectData";
            this.tabSubjectData.Padding = new System.Windows.Forms.Padding(3);
            this.tabSubjectData.Size = new System.Drawing.Size(1019, 262);
            this.tabSubjectData.TabIndex = 1;
            this.tabSubjectData.Text = "Subject Data";
            this.tabSubjectData.UseVisualStyleBackColor = true;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.BackColor = System.Drawing.Color.White;
            this.lblInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInfo.Location = new System.Drawing.Point(335, 45);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(12, 15);
            this.lblInfo.TabIndex = 7;
            this.lblInfo.Text = " ";
            // 
            // cmbEar
            // 
            this.cmbEar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEar.FormattingEnabled = true;
            this.cmbEar.Items.AddRange(new object[] {
            "LEFT",
            "RIGHT"});
            this.cmbEar.Location = new System.Drawing.Point(102, 61);
            this.cmbEar.Name = "cmbEar";
            this.cmbEar.Size = new System.Drawing.Size(68, 21);
            this.cmbEar.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(70, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Ear:";
            // 
            // txtSubjectID
            // 
            this.txtSubjectID.Location = new System.Drawing.Point(102, 29);
            this.txtSubjectID.Name = "txtSubjectID";
            this.txtSubjectID.Size = new System.Drawing.Size(120, 20);
            this.txtSubjectID.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Subject ID:";
            // 
            // tpInstant
            // 
            this.tpInstant.Controls.Add(this.dgSweepSummary);
            this.tpInstant.Location = new System.Drawing.Point(4, 22);
            this.tpInstant.Name = "tpInstant";
            this.tpInstant.Size = new System.Drawing.Size(1019, 262);
            this.tpInstant.TabIndex = 2;
            this.tpInstant.Text = "Accept/Reject";
            this.tpInstant.UseVisualStyleBackColor = true;
            // 
            // dgSweepSummary
            // 
            this.dgSweepSummary.AllowUserToAddRows = false;
            this.dgSweepSummary.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgSweepSummary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgSweepSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgSweepSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colRunNum,
            this.colSweepRange,
            this.colStimulus,
            this.colAttenuation,
            this.colStatus,
            this.cSNRoae,
            this.cDiff});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgSweepSummary.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgSweepSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgSweepSummary.Location = new System.Drawing.Point(0, 0);
            this.dgSweepSummary.MultiSelect = false;
            this.dgSweepSummary.Name = "dgSweepSummary";
            this.dgSweepSummary.RowHeadersVisible = false;
            this.dgSweepSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgSweepSummary.Size = new System.Drawing.Size(1019, 262);
            this.dgSweepSummary.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lblTestVar);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.txtHPF);
            this.tabPage3.Controls.Add(this.label8);
            this.tabPage3.Controls.Add(this.lblVerDate);
            this.tabPage3.Controls.Add(this.label5);
            this.tabPage3.Controls.Add(this.label4);
            this.tabPage3.Controls.Add(this.txtTest);
            this.tabPage3.Controls.Add(this.btnTestApply);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(1019, 262);
            this.tabPage3.TabIndex = 3;
            this.tabPage3.Text = "Artifact Rejection";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // lblTestVar
            // 
            this.lblTestVar.AutoSize = true;
            this.lblTestVar.Location = new System.Drawing.Point(96, 188);
            this.lblTestVar.Name = "lblTestVar";
            this.lblTestVar.Size = new System.Drawing.Size(166, 13);
            this.lblTestVar.TabIndex = 10;
            this.lblTestVar.Text = "Current Artifact Rejection Settings";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(309, 50);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(20, 13);
            this.label9.TabIndex = 9;
            this.label9.Text = "Hz";
            // 
            // txtHPF
            // 
            this.txtHPF.Location = new System.Drawing.Point(202, 47);
            this.txtHPF.Name = "txtHPF";
            this.txtHPF.Size = new System.Drawing.Size(97, 20);
            this.txtHPF.TabIndex = 8;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(135, 50);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(61, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "HPF cutoff:";
            // 
            // lblVerDate
            // 
            this.lblVerDate.AutoSize = true;
            this.lblVerDate.Location = new System.Drawing.Point(753, 237);
            this.lblVerDate.Name = "lblVerDate";
            this.lblVerDate.Size = new System.Drawing.Size(72, 13);
            this.lblVerDate.TabIndex = 6;
            this.lblVerDate.Text = "Version date: ";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(306, 13);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(28, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "mPa";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(55, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(141, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Artifact Rejection Threshold:";
            // 
            // txtTest
            // 
            this.txtTest.Location = new System.Drawing.Point(202, 10);
            this.txtTest.Multiline = true;
            this.txtTest.Name = "txtTest";
            this.txtTest.Size = new System.Drawing.Size(97, 18);
            this.txtTest.TabIndex = 3;
            // 
            // btnTestApply
            // 
            this.btnTestApply.Location = new System.Drawing.Point(379, 36);
            this.btnTestApply.Name = "btnTestApply";
            this.btnTestApply.Size = new System.Drawing.Size(62, 31);
            this.btnTestApply.TabIndex = 2;
            this.btnTestApply.Text = "Apply";
            this.btnTestApply.UseVisualStyleBackColor = true;
            this.btnTestApply.Click += new System.EventHandler(this.btnTestApply_Click);
            // 
            // tabThevenins
            // 
            this.tabThevenins.Controls.Add(this.splitContainer3);
            this.tabThevenins.Controls.Add(this.btnEEGPlay);
            this.tabThevenins.Location = new System.Drawing.Point(4, 22);
            this.tabThevenins.Name = "tabThevenins";
            this.tabThevenins.Size = new System.Drawing.Size(1019, 262);
            this.tabThevenins.TabIndex = 5;
            this.tabThevenins.Text = "Thevenins";
            this.tabThevenins.UseVisualStyleBackColor = true;
            // 
            // splitContainer3
            // 
            this.splitContainer3.BackColor = System.Drawing.Color.Red;
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.zedTHz);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.zedTHp);
            this.splitContainer3.Size = new System.Drawing.Size(1019, 262);
            this.splitContainer3.SplitterDistance = 497;
            this.splitContainer3.TabIndex = 3;
            // 
            // zedTHz
            // 
            this.zedTHz.BackColor = System.Drawing.SystemColors.Desktop;
            this.zedTHz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedTHz.Location = new System.Drawing.Point(0, 0);
            this.zedTHz.Name = "zedTHz";
            this.zedTHz.ScrollGrace = 0;
            this.zedTHz.ScrollMaxX = 0;
            this.zedTHz.ScrollMaxY = 0;
            this.zedTHz.ScrollMaxY2 = 0;
            this.zedTHz.ScrollMinX = 0;
            this.zedTHz.ScrollMinY = 0;
            this.zedTHz.ScrollMinY2 = 0;
            this.zedTHz.Size = new System.Drawing.Size(497, 262);
            this.zedTHz.TabIndex = 2;
            // 
            // zedTHp
            // 
            this.zedTHp.BackColor = System.Drawing.SystemColors.Desktop;
            this.zedTHp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedTHp.Location = new System.Drawing.Point(0, 0);
            this.zedTHp.Name = "zedTHp";
            this.zedTHp.ScrollGrace = 0;
            this.zedTHp.ScrollMaxX = 0;
            this.zedTHp.ScrollMaxY = 0;
            this.zedTHp.ScrollMaxY2 = 0;
            this.zedTHp.ScrollMinX = 0;
            this.zedTHp.ScrollMinY = 0;
            this.zedTHp.ScrollMinY2 = 0;
            this.zedTHp.Size = new System.Drawing.Size(518, 262);
            this.zedTHp.TabIndex = 3;
            // 
            // btnEEGPlay
            // 
            this.btnEEGPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEEGPlay.Location = new System.Drawing.Point(1333, 266);
            this.btnEEGPlay.Name = "btnEEGPlay";
            this.btnEEGPlay.Size = new System.Drawing.Size(45, 27);
            this.btnEEGPlay.TabIndex = 2;
            this.btnEEGPlay.Text = "Test";
            this.btnEEGPlay.UseVisualStyleBackColor = true;
            // 
            // tabPageStim
            // 
            this.tabPageStim.Controls.Add(this.splitContainer4);
            this.tabPageStim.Location = new System.Drawing.Point(4, 22);
            this.tabPageStim.Name = "tabPageStim";
            this.tabPageStim.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageStim.Size = new System.Drawing.Size(1019, 262);
            this.tabPageStim.TabIndex = 6;
            this.tabPageStim.Text = "Stimulus";
            this.tabPageStim.UseVisualStyleBackColor = true;
            // 
            // splitContainer4
            // 
            this.splitContainer4.BackColor = System.Drawing.Color.Red;
            this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer4.Location = new System.Drawing.Point(3, 3);
            this.splitContainer4.Name = "splitContainer4";
            // 
            // splitContainer4.Panel1
            // 
            this.splitContainer4.Panel1.Controls.Add(this.zedStim);
            // 
            // splitContainer4.Panel2
            // 
            this.splitContainer4.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer4.Panel2.Controls.Add(this.label6);
            this.splitContainer4.Panel2.Controls.Add(this.lblStim);
            this.splitContainer4.Size = new System.Drawing.Size(1013, 256);
            this.splitContainer4.SplitterDistance = 495;
            this.splitContainer4.TabIndex = 4;
            // 
            // zedStim
            // 
            this.zedStim.BackColor = System.Drawing.SystemColors.Desktop;
            this.zedStim.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedStim.Location = new System.Drawing.Point(0, 0);
            this.zedStim.Name = "zedStim";
            this.zedStim.ScrollGrace = 0;
            this.zedStim.ScrollMaxX = 0;
            this.zedStim.ScrollMaxY = 0;
            this.zedStim.ScrollMaxY2 = 0;
            this.zedStim.ScrollMinX = 0;
            this.zedStim.ScrollMinY = 0;
            this.zedStim.ScrollMinY2 = 0;
            this.zedStim.Size = new System.Drawing.Size(495, 256);
            this.zedStim.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(28, 19);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(93, 13);
            this.label6.TabIndex = 7;
            this.label6.Text = "STIMULUS INFO:";
            // 
            // lblStim
            // 
            this.lblStim.AutoSize = true;
            this.lblStim.BackColor = System.Drawing.Color.White;
            this.lblStim.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStim.Location = new System.Drawing.Point(31, 45);
            this.lblStim.Name = "lblStim";
            this.lblStim.Size = new System.Drawing.Size(71, 15);
            this.lblStim.TabIndex = 6;
            this.lblStim.Text = "stimulus label";
            // 
            // tabPagePhase
            // 
            this.tabPagePhase.Controls.Add(this.splitContainer5);
            this.tabPagePhase.Location = new System.Drawing.Point(4, 22);
            this.tabPagePhase.Name = "tabPagePhase";
            this.tabPagePhase.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePhase.Size = new System.Drawing.Size(1019, 262);
            this.tabPagePhase.TabIndex = 7;
            this.tabPagePhase.Text = "Phase";
            this.tabPagePhase.UseVisualStyleBackColor = true;
            // 
            // splitContainer5
            // 
            this.splitContainer5.BackColor = System.Drawing.Color.Red;
            this.splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.splitContainer5.Location = new System.Drawing.Point(3, 3);
            this.splitContainer5.Name = "splitContainer5";
            // 
            // splitContainer5.Panel1
            // 
            this.splitContainer5.Panel1.Controls.Add(this.zedPhase);
            // 
            // splitContainer5.Panel2
            // 
            this.splitContainer5.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer5.Panel2.Controls.Add(this.label7);
            this.splitContainer5.Panel2.Controls.Add(this.lblLFPhase);
            this.splitContainer5.Size = new System.Drawing.Size(1013, 256);
            this.splitContainer5.SplitterDistance = 522;
            this.splitContainer5.TabIndex = 0;
            // 
            // zedPhase
            // 
            this.zedPhase.BackColor = System.Drawing.SystemColors.Desktop;
            this.zedPhase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedPhase.Location = new System.Drawing.Point(0, 0);
            this.zedPhase.Name = "zedPhase";
            this.zedPhase.ScrollGrace = 0;
            this.zedPhase.ScrollMaxX = 0;
            this.zedPhase.ScrollMaxY = 0;
            this.zedPhase.ScrollMaxY2 = 0;
            this.zedPhase.ScrollMinX = 0;
            this.zedPhase.ScrollMinY = 0;
            this.zedPhase.ScrollMinY2 = 0;
            this.zedPhase.Size = new System.Drawing.Size(522, 256);
            this.zedPhase.TabIndex = 3;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(34, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(72, 13);
            this.label7.TabIndex = 9;
            this.label7.Text = "COMMENTS:";
            // 
            // lblLFPhase
            // 
            this.lblLFPhase.AutoSize = true;
            this.lblLFPhase.BackColor = System.Drawing.Color.White;
            this.lblLFPhase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLFPhase.Location = new System.Drawing.Point(37, 50);
            this.lblLFPhase.Name = "lblLFPhase";
            this.lblLFPhase.Size = new System.Drawing.Size(107, 15);
            this.lblLFPhase.TabIndex = 8;
            this.lblLFPhase.Text = "low frequency phase";
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStop.Location = new System.Drawing.Point(311, 9);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(80, 24);
            this.btnStop.TabIndex = 11;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // progressSweeps
            // 
            this.progressSweeps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.progressSweeps.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.progressSweeps.Location = new System.Drawing.Point(6, 609);
            this.progressSweeps.Name = "progressSweeps";
            this.progressSweeps.Size = new System.Drawing.Size(397, 10);
            this.progressSweeps.TabIndex = 13;
            this.progressSweeps.Visible = false;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(77, 29);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(145, 20);
            this.textBox2.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(36, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox2.Controls.Add(this.btnCheckFit);
            this.groupBox2.Controls.Add(this.btnCalibrate);
            this.groupBox2.Controls.Add(this.btnRun);
            this.groupBox2.Controls.Add(this.btnStop);
            this.groupBox2.Location = new System.Drawing.Point(6, 571);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(397, 35);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            // 
            // btnCheckFit
            // 
            this.btnCheckFit.Location = new System.Drawing.Point(138, 9);
            this.btnCheckFit.Name = "btnCheckFit";
            this.btnCheckFit.Size = new System.Drawing.Size(80, 24);
            this.btnCheckFit.TabIndex = 16;
            this.btnCheckFit.Text = "Check Fit";
            this.btnCheckFit.UseVisualStyleBackColor = true;
            this.btnCheckFit.Click += new System.EventHandler(this.btnCheckFit_Click);
            // 
            // btnCalibrate
            // 
            this.btnCalibrate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCalibrate.Location = new System.Drawing.Point(6, 9);
            this.btnCalibrate.Name = "btnCalibrate";
            this.btnCalibrate.Size = new System.Drawing.Size(126, 24);
            this.btnCalibrate.TabIndex = 15;
            this.btnCalibrate.Text = "Thevenin Calibration";
            this.btnCalibrate.UseVisualStyleBackColor = true;
            this.btnCalibrate.Click += new System.EventHandler(this.btnCalibrate_Click);
            // 
            // openFD
            // 
            this.openFD.FileName = "openFileDialog1";
            // 
            // lblDir
            // 
            this.lblDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDir.AutoSize = true;
            this.lblDir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDir.Location = new System.Drawing.Point(409, 576);
            this.lblDir.Name = "lblDir";
            this.lblDir.Size = new System.Drawing.Size(93, 13);
            this.lblDir.TabIndex = 15;
            this.lblDir.Text = "Working directory:";
            // 
            // lblSoundCard
            // 
            this.lblSoundCard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSoundCard.AutoSize = true;
            this.lblSoundCard.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSoundCard.Location = new System.Drawing.Point(409, 605);
            this.lblSoundCard.Name = "lblSoundCard";
            this.lblSoundCard.Size = new System.Drawing.Size(65, 13);
            this.lblSoundCard.TabIndex = 16;
            this.lblSoundCard.Text = "Sound card:";
            // 
            // chckBxPlotData
            // 
            this.chckBxPlotData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chckBxPlotData.AutoSize = true;
            this.chckBxPlotData.BackColor = System.Drawing.Color.LemonChiffon;
            this.chckBxPlotData.Location = new System.Drawing.Point(946, 4);
            this.chckBxPlotData.Name = "chckBxPlotData";
            this.chckBxPlotData.Size = new System.Drawing.Size(70, 17);
            this.chckBxPlotData.TabIndex = 17;
            this.chckBxPlotData.Text = "Plot Data";
            this.chckBxPlotData.UseVisualStyleBackColor = false;
            // 
            // colRunNum
            // 
            this.colRunNum.HeaderText = "Run #";
            this.colRunNum.Name = "colRunNum";
            // 
            // colSweepRange
            // 
            this.colSweepRange.HeaderText = "Sweep Range";
            this.colSweepRange.Name = "colSweepRange";
            this.colSweepRange.ReadOnly = true;
            // 
            // colStimulus
            // 
            this.colStimulus.HeaderText = "Stimulus";
            this.colStimulus.Name = "colStimulus";
            // 
            // colAttenuation
            // 
            this.colAttenuation.HeaderText = "Attenuation";
            this.colAttenuation.Name = "colAttenuation";
            // 
            // colStatus
            // 
            this.colStatus.HeaderText = "Status";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            // 
            // cSNRoae
            // 
            this.cSNRoae.HeaderText = "SNR";
            this.cSNRoae.Name = "cSNRoae";
            this.cSNRoae.ReadOnly = true;
            // 
            // cDiff
            // 
            this.cDiff.HeaderText = "Sweep Difference (mPa)";
            this.cDiff.Name = "cDiff";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1028, 627);
            this.Controls.Add(this.chckBxPlotData);
            this.Controls.Add(this.lblDir);
            this.Controls.Add(this.lblSoundCard);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.progressSweeps);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.splitContainer2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "CREFL Version 2: Cochlear Reflectance";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.contextSummary.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabSubjectData.ResumeLayout(false);
            this.tabSubjectData.PerformLayout();
            this.tpInstant.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgSweepSummary)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabThevenins.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.tabPageStim.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            this.splitContainer4.Panel2.PerformLayout();
            this.splitContainer4.ResumeLayout(false);
            this.tabPagePhase.ResumeLayout(false);
            this.splitContainer5.Panel1.ResumeLayout(false);
            this.splitContainer5.Panel2.ResumeLayout(false);
            this.splitContainer5.Panel2.PerformLayout();
            this.splitContainer5.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.ContextMenuStrip contextSummary;
        private System.Windows.Forms.ToolStripMenuItem sendToToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuSettings;
        private System.Windows.Forms.ToolStripMenuItem signalOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ZedGraph.ZedGraphControl zedTopLeft;
        private ZedGraph.ZedGraphControl zedTopRight;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ProgressBar progressSweeps;
        private System.Windows.Forms.ToolStripMenuItem soundCardToolStripMenuItem;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox btnHZoomTL;
        private System.Windows.Forms.CheckBox btnHZoomTR;
        private System.Windows.Forms.ToolStripMenuItem loadSettingsFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem creditsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oAEToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem repeatToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabSubjectData;
        private System.Windows.Forms.ComboBox cmbEar;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtSubjectID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tpInstant;
        private System.Windows.Forms.DataGridView dgSweepSummary;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TextBox txtTest;
        private System.Windows.Forms.Button btnTestApply;
        private System.Windows.Forms.TabPage tabThevenins;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private ZedGraph.ZedGraphControl zedTHz;
        private System.Windows.Forms.Button btnEEGPlay;
        private ZedGraph.ZedGraphControl zedTHp;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnCalibrate;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuQuit;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.OpenFileDialog openFD;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabPage tabPageStim;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private ZedGraph.ZedGraphControl zedStim;
        private System.Windows.Forms.ToolStripMenuItem mnuClear;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblStim;
        private System.Windows.Forms.Label lblDir;
        private System.Windows.Forms.Label lblSoundCard;
        private System.Windows.Forms.Label lblVerDate;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblTestVar;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtHPF;
        private System.Windows.Forms.Button btnCheckFit;
        private System.Windows.Forms.CheckBox chckBxPlotData;
        private System.Windows.Forms.TabPage tabPagePhase;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private ZedGraph.ZedGraphControl zedPhase;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblLFPhase;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRunNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSweepRange;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStimulus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAttenuation;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn cSNRoae;
        private System.Windows.Forms.DataGridViewTextBoxColumn cDiff;
    }
}
