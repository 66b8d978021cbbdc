/*
 * A three-step Windows Forms installer wizard: pick components in a checkbox tree, download and
 * run their setups on a worker thread, then show a finish page. Main allows only one running
 * process of this name, turns slash-separated switches into static flags and starts either the
 * help form or the wizard. On load the form creates a TWebDownloadAppInfo, checks the network and
 * the remote version, and builds the tree from its ModuleList. The install button flattens the
 * checked programs and their required items into DownloadSetupList, and StepRefresh starts
 * AutoDownloadSetup. The worker reports progress through Invoke and the AutoDownloadProcess
 * callback, sharing _ProcessListViewItem, _DownloadSize and _TotalSize with the UI thread.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using LanraRio.Source.Library;

namespace LanraRio.Source.Forms
{
	/// <summary>
	/// Form_Main 主程式
	/// </summary>
	public class Form_Main : System.Windows.Forms.Form
	{
		#region #.匯入
		private System.Windows.Forms.Panel panel_Top;
		private System.Windows.Forms.Panel panel_Bottom;
		private System.Windows.Forms.GroupBox groupBox_Line;
		private System.Windows.Forms.Panel panel_Content;
		private System.Windows.Forms.TabControl tabControl_Step;
		private System.Windows.Forms.TabPage tabPage_Step01;
		private System.Windows.Forms.TabPage tabPage_Step02;
		private System.Windows.Forms.TabPage tabPage_Step03;
		private System.Windows.Forms.Button button_Close;
		private System.Windows.Forms.Button button_Setup;
		private System.Windows.Forms.Button button_Cancel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panel_Step01_Bottom;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ListView listView_Step02_Detail;
		private System.Windows.Forms.TreeView treeView_Step01_Options;
		private System.Windows.Forms.Label label_Step01_Description;
		private System.Windows.Forms.Label label_Step02_Title;
		private System.Windows.Forms.ProgressBar progressBar_Step02;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel_Step02_Bottom;
		private System.Windows.Forms.Panel panel_Step03_Fill;
		private System.Windows.Forms.Label label_Step03_Detail;
		private System.Windows.Forms.Label label_Step03_Title;
		private System.Windows.Forms.Panel panel_Step02_Bottom2;
		private System.Windows.Forms.Label label_Step02_Description;
		private System.ComponentModel.IContainer components;
		#endregion
		#region #.宣告變數
		/// <summary>
		/// 遠端資訊模組
		/// </summary>
		private TWebDownloadAppInfo _WebDownloadAppInfo;
        /// <summary>
        /// Guard for AfterCheck: setting Checked from code raises AfterCheck again, and this flag
        /// makes those nested calls return at once instead of cascading a second time.
        /// </summary>
        private bool _IsOptionsUpdating = false;	//選項更新中
        /// <summary>
        /// The worker that downloads and installs; it is aborted in Dispose and before StepRefresh
        /// starts a new one, so only one runs at a time.
        /// </summary>
        private Thread _AutoDownloadSetupThread = null;	//自動安裝程式執行緒
        /// <summary>
        /// The list row of the item currently being downloaded or installed; the worker sets it
        /// before each item so the progress callbacks update that row.
        /// </summary>
        private ListViewItem _ProcessListViewItem;	//自動安裝網頁上的listViewItem物件
        /// <summary>
        /// Sum of the Size of every queued item, computed when the install button is pressed; zero
        /// means the progress bar is not moved during download.
        /// </summary>
        private long _TotalSize;	//安裝檔案的總檔案大小
        /// <summary>
        /// Bytes of fully downloaded items; the worker adds each item's Size after it finishes, and
        /// AutoDownloadProcess adds the current item's partial count on top.
        /// </summary>
        private long _DownloadSize;	//正在安裝的檔案大小
        /// <summary>
        /// Share of the progress bar given to downloading; installing fills the rest up to the
        /// bar's Maximum, so with the default maximum of 100 each phase gets 50.
        /// </summary>
        private int _DownloadProcessValue = 50;  //下載軟體所佔安裝軟體時的進度比率
        /// <summary>
        /// Check state forced onto nodes whose main item is already installed; while true, such
        /// nodes cannot be unchecked by the user.
        /// </summary>
        private bool _CheckedForSetuped = true; //已經安裝的選項是否勾選		
        /// <summary>
        /// IDs already queued in DownloadSetupList, kept in step with it so an item required by
        /// several programs is queued once.
        /// </summary>
        private ArrayList _DownloadSetupIDList = new ArrayList();	//安裝的列表ID
		#endregion
        #region #.宣告常數
        /// <summary>
        /// Set by the /D switch; makes the Load handler build TWebDownloadAppInfo with the current
        /// working directory.
        /// </summary>
        private static bool _DebugMode = false;
        private static bool _HelpMode = false;
        /// <summary>
        /// Set by the /R switch and passed to CreateTempFolder when the download page opens.
        /// </summary>
        private static bool _ReCreate = false;
        /// <summary>
        /// Used as the wizard's window title and passed to the help form.
        /// </summary>
        private static string _Title = "申請案件編輯器及送件系統安裝";
        /// <summary>
        /// Resource name of the icon used by this form and the dialogs it opens.
        /// </summary>
        private static string _ResourceIconName = "Source.Image.Logo.ico"; //resource的程式圖檔
        #endregion

		#region #.建構函式
		public Form_Main()
		{
			// The designer adds placeholder tree nodes here; the Load handler replaces them with
			// the remote module list.
			InitializeComponent();
        }
        #endregion

        #region #.Dispose
		/// <summary>
		/// 清理所有使用中的資源
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Closing the form while the worker runs aborts it; any exception from Abort itself is
            // ignored so disposal continues.
            if (_AutoDownloadSetupThread != null)
            {
                try
                {
                    _AutoDownloadSetupThread.Abort();
                }
                catch (Exception)
                {
                }
                _AutoDownloadSetupThread = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region # Windows Form 設計工具產生的程式碼
        /// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form_Main));
            this.panel_Top = new System.Windows.Forms.Panel();
            this.panel_Bottom = new System.Windows.Forms.Panel();
            this.button_Setup = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.groupBox_Line = new System.Windows.Forms.GroupBox();
            this.panel_Content = new System.Windows.Forms.Panel();
            this.tabControl_Step = new System.Windows.Forms.TabControl();
            this.tabPage_Step01 = new System.Windows.Forms.TabPage();
            this.treeView_Step01_Options = new System.Windows.Forms.TreeView();
            this.panel_Step01_Bottom = new System.Windows.Forms.Panel();
            this.label_Step01_Description = new System.Windows.Forms.Label();
            this.tabPage_Step02 = new System.Windows.Forms.TabPage();
            this.listView_Step02_Detail = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel_Step02_Bottom2 = new System.Windows.Forms.Panel();
            this.label_Step02_Description = new System.Windows.Forms.Label();
            this.panel_Step02_Bottom = new System.Windows.Forms.Panel();
            this.progressBar_Step02 = new System.Windows.Forms.ProgressBar();
            this.label_Step02_Title = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPage_Step03 = new System.Windows.Forms.TabPage();
            this.panel_Step03_Fill = new System.Windows.Forms.Panel();
            this.label_Step03_Title = new System.Windows.Forms.Label();
            this.label_Step03_Detail = new System.Windows.Forms.Label();
            this.panel_Bottom.SuspendLayout();
            this.panel_Content.SuspendLayout();
            this.tabControl_Step.SuspendLayout();
            this.tabPage_Step01.SuspendLayout();
            this.panel_Step01_Bottom.SuspendLayout();
            this.tabPage_Step02.SuspendLayout();
            this.panel_Step02_Bottom2.SuspendLayout();
            this.panel_Step02_Bottom.SuspendLayout();
            this.tabPage_Step03.SuspendLayout();
            this.panel_Step03_Fill.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Top
            // 
            this.panel_Top.BackgroundImage = (System.Drawing.Image)(resources.GetObject("panel_Top.BackgroundImage"));
            this.panel_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Top.Location = new System.Drawing.Point(0, 0);
            this.panel_Top.Name = "panel_Top";
            this.panel_Top.Size = new System.Drawing.Size(494, 88);
            this.panel_Top.TabIndex = 3;
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.Controls.Add(this.button_Setup);
            this.panel_Bottom.Controls.Add(this.button_Cancel);
            this.panel_Bottom.Controls.Add(this.button_Close);
            this.panel_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Bottom.Location = new System.Drawing.Point(0, 328);
            this.panel_Bottom.Name = "panel_Bottom";
            this.panel_Bottom.Size = new System.Drawing.Size(494, 40);
            this.panel_Bottom.TabIndex = 4;
            // 
            // button_Setup
            // 
            this.button_Setup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Setup.Location = new System.Drawing.Point(408, 8);
            this.button_Setup.Name = "button_Setup";
            this.button_Setup.TabIndex = 0;
            this.button_Setup.Text = "安裝 >";
            this.button_Setup.Click += new System.EventHandler(this.button_Setup_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.Location = new System.Drawing.Point(320, 8);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.TabIndex = 4;
            this.button_Cancel.Text = "取消";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_Close
            // 
            this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Close.Location = new System.Drawing.Point(408, 8);
            this.button_Close.Name = "button_Close";
            this.button_Close.TabIndex = 1;
            this.button_Close.Text = "關閉";
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // groupBox_Line
            // 
            this.groupBox_Line.BackColor = System.Drawing.Color.Transparent;
            this.groupBox_Line.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox_Line.Location = new System.Drawing.Point(0, 326);
            this.groupBox_Line.Name = "groupBox_Line";
            this.groupBox_Line.Size = new System.Drawing.Size(494, 2);
            this.groupBox_Line.TabIndex = 5;
            this.groupBox_Line.TabStop = false;
            // 
            // panel_Content
            // 
            this.panel_Content.Controls.Add(this.tabControl_Step);
            this.panel_Content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Content.Location = new System.Drawing.Point(0, 88);
            this.panel_Content.Name = "panel_Content";
            this.panel_Content.Size = new System.Drawing.Size(494, 238);
            this.panel_Content.TabIndex = 6;
            // 
            // tabControl_Step
            // 
            this.tabControl_Step.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl_Step.Controls.Add(this.tabPage_Step01);
            this.tabControl_Step.Controls.Add(this.tabPage_Step02);
            this.tabControl_Step.Controls.Add(this.tabPage_Step03);
            this.tabControl_Step.Location = new System.Drawing.Point(0, 0);
            this.tabControl_Step.Name = "tabControl_Step";
            this.tabControl_Step.Padding = new System.Drawing.Point(0, 0);
            this.tabControl_Step.SelectedIndex = 0;
            this.tabControl_Step.Size = new System.Drawing.Size(496, 224);
            this.tabControl_Step.TabIndex = 2;
            // 
            // tabPage_Step01
            // 
            this.tabPage_Step01.Controls.Add(this.treeView_Step01_Options);
            this.tabPage_Step01.Controls.Add(this.panel_Step01_Bottom);
            this.tabPage_Step01.Location = new System.Drawing.Point(4, 24);
            this.tabPage_Step01.Name = "tabPage_Step01";
            this.tabPage_Step01.Size = new System.Drawing.Size(488, 196);
            this.tabPage_Step01.TabIndex = 0;
            this.tabPage_Step01.Text = "Step01";
            // 
            // treeView_Step01_Options
            // 
            this.treeView_Step01_Options.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView_Step01_Options.CheckBoxes = true;
            this.treeView_Step01_Options.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_Step01_Options.ImageIndex = -1;
            this.treeView_Step01_Options.Location = new System.Drawing.Point(0, 0);
            this.treeView_Step01_Options.Name = "treeView_Step01_Options";
            this.treeView_Step01_Options.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            new System.Windows.Forms.TreeNode("申請案件編輯系統", new System.Windows.Forms.TreeNode[] {
                        new System.Windows.Forms.TreeNode("申請案件編輯器 1.0.3"),
                        new System.Windows.Forms.TreeNode("Word匯入 1.0.0"),
                        new System.Windows.Forms.TreeNode("化學式元件 9.0")}),
            new System.Windows.Forms.TreeNode("送件系統", new System.Windows.Forms.TreeNode[] {
                        new System.Windows.Forms.TreeNode("申請案件送件系統 1.0.3")})});
            this.treeView_Step01_Options.Scrollable = false;
            this.treeView_Step01_Options.SelectedImageIndex = -1;
            this.treeView_Step01_Options.Size = new System.Drawing.Size(488, 121);
            this.treeView_Step01_Options.TabIndex = 0;
            this.treeView_Step01_Options.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Step01_Options_AfterCheck);
            this.treeView_Step01_Options.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Step01_Options_AfterSelect);
            // 
            // panel_Step01_Bottom
            // 
            this.panel_Step01_Bottom.Controls.Add(this.label_Step01_Description);
            this.panel_Step01_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Step01_Bottom.Location = new System.Drawing.Point(0, 121);
            this.panel_Step01_Bottom.Name = "panel_Step01_Bottom";
            this.panel_Step01_Bottom.Size = new System.Drawing.Size(488, 75);
            this.panel_Step01_Bottom.TabIndex = 1;
            // 
            // label_Step01_Description
            // 
            this.label_Step01_Description.Location = new System.Drawing.Point(24, 16);
            this.label_Step01_Description.Name = "label_Step01_Description";
            this.label_Step01_Description.Size = new System.Drawing.Size(448, 50);
            this.label_Step01_Description.TabIndex = 0;
            // 
            // tabPage_Step02
            // 
            this.tabPage_Step02.Controls.Add(this.listView_Step02_Detail);
            this.tabPage_Step02.Controls.Add(this.panel_Step02_Bottom2);
            this.tabPage_Step02.Controls.Add(this.panel_Step02_Bottom);
            this.tabPage_Step02.Location = new System.Drawing.Point(4, 24);
            this.tabPage_Step02.Name = "tabPage_Step02";
            this.tabPage_Step02.Size = new System.Drawing.Size(488, 196);
            this.tabPage_Step02.TabIndex = 1;
            this.tabPage_Step02.Text = "Step02";
            // 
            // listView_Step02_Detail
            // 
            this.listView_Step02_Detail.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView_Step02_Detail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_Step02_Detail.GridLines = true;
            this.listView_Step02_Detail.Location = new System.Drawing.Point(0, 0);
            this.listView_Step02_Detail.Name = "listView_Step02_Detail";
            this.listView_Step02_Detail.Size = new System.Drawing.Size(488, 66);
            this.listView_Step02_Detail.SmallImageList = this.imageList1;
            this.listView_Step02_Detail.TabIndex = 0;
            this.listView_Step02_Detail.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 24;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "檔案名稱";
            this.columnHeader2.Width = 364;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "進度";
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader3.Width = 96;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(20, 20);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panel_Step02_Bottom2
            // 
            this.panel_Step02_Bottom2.Controls.Add(this.label_Step02_Description);
            this.panel_Step02_Bottom2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Step02_Bottom2.Location = new System.Drawing.Point(0, 66);
            this.panel_Step02_Bottom2.Name = "panel_Step02_Bottom2";
            this.panel_Step02_Bottom2.Size = new System.Drawing.Size(488, 70);
            this.panel_Step02_Bottom2.TabIndex = 5;
            // 
            // label_Step02_Description
            // 
            this.label_Step02_Description.Location = new System.Drawing.Point(20, 8);
            this.label_Step02_Description.Name = "label_Step02_Description";
            this.label_Step02_Description.Size = new System.Drawing.Size(448, 50);
            this.label_Step02_Description.TabIndex = 1;
            // 
            // panel_Step02_Bottom
            // 
            this.panel_Step02_Bottom.Controls.Add(this.progressBar_Step02);
            this.panel_Step02_Bottom.Controls.Add(this.label_Step02_Title);
            this.panel_Step02_Bottom.Controls.Add(this.label2);
            this.panel_Step02_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Step02_Bottom.Location = new System.Drawing.Point(0, 136);
            this.panel_Step02_Bottom.Name = "panel_Step02_Bottom";
            this.panel_Step02_Bottom.Size = new System.Drawing.Size(488, 60);
            this.panel_Step02_Bottom.TabIndex = 4;
            // 
            // progressBar_Step02
            // 
            this.progressBar_Step02.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.progressBar_Step02.Location = new System.Drawing.Point(8, 20);
            this.progressBar_Step02.Name = "progressBar_Step02";
            this.progressBar_Step02.Size = new System.Drawing.Size(472, 23);
            this.progressBar_Step02.TabIndex = 1;
            // 
            // label_Step02_Title
            // 
            this.label_Step02_Title.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label_Step02_Title.Location = new System.Drawing.Point(80, 4);
            this.label_Step02_Title.Name = "label_Step02_Title";
            this.label_Step02_Title.Size = new System.Drawing.Size(392, 23);
            this.label_Step02_Title.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.Location = new System.Drawing.Point(8, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "安裝進度：";
            // 
            // tabPage_Step03
            // 
            this.tabPage_Step03.Controls.Add(this.panel_Step03_Fill);
            this.tabPage_Step03.Location = new System.Drawing.Point(4, 24);
            this.tabPage_Step03.Name = "tabPage_Step03";
            this.tabPage_Step03.Size = new System.Drawing.Size(488, 196);
            this.tabPage_Step03.TabIndex = 2;
            this.tabPage_Step03.Text = "Step03";
            // 
            // panel_Step03_Fill
            // 
            this.panel_Step03_Fill.Controls.Add(this.label_Step03_Title);
            this.panel_Step03_Fill.Controls.Add(this.label_Step03_Detail);
            this.panel_Step03_Fill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Step03_Fill.Location = new System.Drawing.Point(0, 0);
            this.panel_Step03_Fill.Name = "panel_Step03_Fill";
            this.panel_Step03_Fill.Size = new System.Drawing.Size(488, 196);
            this.panel_Step03_Fill.TabIndex = 2;
            // 
            // label_Step03_Title
            // 
            this.label_Step03_Title.Font = new System.Drawing.Font("新細明體", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
            this.label_Step03_Title.Location = new System.Drawing.Point(16, 16);
            this.label_Step03_Title.Name = "label_Step03_Title";
            this.label_Step03_Title.Size = new System.Drawing.Size(128, 23);
            this.label_Step03_Title.TabIndex = 0;
            this.label_Step03_Title.Text = "你已經安裝成功";
            // 
            // label_Step03_Detail
            // 
            this.label_Step03_Detail.Location = new System.Drawing.Point(24, 56);
            this.label_Step03_Detail.Name = "label_Step03_Detail";
            this.label_Step03_Detail.Size = new System.Drawing.Size(432, 120);
            this.label_Step03_Detail.TabIndex = 1;
            this.label_Step03_Detail.Text = "請按 \"關閉\" 結束程式";
            // 
            // Form_Main
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(494, 368);
            this.Controls.Add(this.panel_Content);
            this.Controls.Add(this.groupBox_Line);
            this.Controls.Add(this.panel_Bottom);
            this.Controls.Add(this.panel_Top);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form_Main";
            this.Load += new System.EventHandler(this.Form_Main_Load);
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Content.ResumeLayout(false);
            this.tabControl_Step.ResumeLayout(false);
            this.tabPage_Step01.ResumeLayout(false);
            this.panel_Step01_Bottom.ResumeLayout(false);
            this.tabPage_Step02.ResumeLayout(false);
            this.panel_Step02_Bottom2.ResumeLayout(false);
            this.panel_Step02_Bottom.ResumeLayout(false);
            this.tabPage_Step03.ResumeLayout(false);
            this.panel_Step03_Fill.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region #.Main
        /// <summary>
        /// 主程式
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // The count includes this process, so a result above one means another copy with the
            // same process name is already running and this one exits silently.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                return;
            }
            if (args != null)
            {
                foreach (string arg in args)
                {
                    string[] commands;
                    // One argument may carry several switches: "/D/R" splits into "", "D" and "R",
                    // and SetCommand skips the empty piece.
                    commands = arg.Split('/');
                    foreach (string command in commands)
                    {
                        SetCommand(command);
                    }
                }
            }
            // Help mode shows only the message form; the wizard is never created.
            if (_HelpMode == true)
            {
                Application.Run(new Form_Message(_ResourceIconName, _Title));
            }
            else
            {
                Application.Run(new Form_Main());
            }
        }
        /// <summary>
        /// 設定指令
        /// </summary>
        private static void SetCommand(string In_Command)
        {
            if (In_Command == "") return;
            // Matching is case-insensitive through ToUpper; unknown switches are ignored.
            switch (In_Command.ToUpper())
            {
                case "HELP":
                case "?":
                    _HelpMode = true;
                    break;
                case "D":
                    _DebugMode = true;
                    break;
                case "R":
                    _ReCreate = true;
                    break;
            }
        }
        #endregion

        #region # Form_Main
        private void Form_Main_Load(object sender, EventArgs e)
        {
            // Turns off the framework's cross-thread check, which lets the worker thread read the
            // progress bar and set the step title directly.
            Control.CheckForIllegalCrossThreadCalls = false;

            //設定系統圖示
            this.Icon = TGeneralAPI.GetSystemIcon(_ResourceIconName);
            if (_DebugMode == true)
            {
                _WebDownloadAppInfo = new TWebDownloadAppInfo(System.Environment.CurrentDirectory);
            }
            else
            {
                _WebDownloadAppInfo = new TWebDownloadAppInfo();
            }
            // The callback is registered before any download; it may be called from the worker
            // thread and marshals itself to the UI thread.
            _WebDownloadAppInfo.AutoDownloadProcess = new dAutoDownloadProcess(AutoDownloadProcess);
            // Sets the title and hides the tab headers before any check, so the layout is right
            // even when the form closes straight away.
            SetDefault();  //設定預設
            //是否有網路
            if (!_WebDownloadAppInfo.CheckInternet())
            {
                // Without a connection the wizard stops: the message is shown and the form closes
                // from inside Load.
                MessageBox.Show("無法連線遠端伺服器，請確認網路是否正常！", "訊息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
                return;
            }

            // Runs before the version check and before the tree is built from ModuleList.
            _WebDownloadAppInfo.GetAutoDownloadFile();
            //是否有新版本
            if (_WebDownloadAppInfo.CheckNewVersion())
            {
                // When a newer installer exists, the user sees the current and remote versions and
                // the URL, and the wizard closes instead of installing.
                using (Form_NewVersion frm = new Form_NewVersion(_ResourceIconName))
                {
                    frm.NowVersion = TGeneralAPI.GetVersion;
                    frm.NewVersion = _WebDownloadAppInfo.InternetVersion;
                    frm.Url = _WebDownloadAppInfo.InternetUrl;
                    frm.ShowDialog();
                }                
                this.Close();
                return;
            }
            treeView_Step01_Options_Refresh(); //自動安裝程式清單
        }
        #endregion

        #region # 各按下按鈕觸發事件
        /// <summary>
        /// "關閉"按鈕
        /// </summary>
        private void button_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// "取消"按鈕
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// "安裝"按鈕
        /// </summary>
        private void button_Setup_Click(object sender, EventArgs e)
        {
            // At least one node at any depth must be checked, otherwise the user stays on the
            // selection page.
            if (CheckChecked(treeView_Step01_Options.Nodes) == false)
            {
                MessageBox.Show("請選擇欲安裝項目", "訊息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Both lists are rebuilt from scratch on every press, so a second press does not queue
            // items twice.
            _WebDownloadAppInfo.DownloadSetupList.Clear();
            _DownloadSetupIDList.Clear();
            CheckedDownloadSetup(treeView_Step01_Options.Nodes);

            // Counters restart for the new run; items sized 10, 20 and 30 MB give a _TotalSize of
            // 60 MB.
            _DownloadSize = 0;
            _TotalSize = 0;
            //設定總大小
            foreach (TDownloadSetupItem item in _WebDownloadAppInfo.DownloadSetupList)
            {
                _TotalSize += item.Size;
            }
            // Moves to the download page; StepRefresh then starts the worker.
            tabControl_Step.SelectedIndex++; //子頁面換頁
            StepRefresh(); //頁籤重新整理
        }
        #endregion

        #region # "treeView"的所有觸發事件
        /// <summary>
        /// TreeNode "勾選狀態改變後"的觸發事件
        /// </summary>
        private void treeView_Step01_Options_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Nested AfterCheck events raised by the Checked assignments below end here, so each
            // user click is processed once.
            if (_IsOptionsUpdating != false) return;
            _IsOptionsUpdating = true;
            treeView_Step01_Options.BeginUpdate();
            if (e.Node.Tag is TProgramItem)
            {
                TProgramItem item = (TProgramItem)e.Node.Tag;
                // An installed program's check is forced back to _CheckedForSetuped, undoing the
                // user's click.
                if (item.MainDownloadSetupItem.IsSetup)
                {
                    if (e.Node.Checked != _CheckedForSetuped) e.Node.Checked = _CheckedForSetuped;
                }
                else //必須安裝的程式
                {
                    // Checking an uninstalled program also checks the siblings whose ID is in its
                    // RequiredIDList, searching only under the same parent and leaving installed
                    // ones alone; unchecking does not clear them.
                    if (e.Node.Checked && item.RequiredIDList.Count > 0)
                    {
                        foreach (string id in item.RequiredIDList)
                        {
                            for (int index = 0; index < e.Node.Parent.Nodes.Count; index++)
                            {
                                TreeNode node = e.Node.Parent.Nodes[index];
                                if (node.Tag is TProgramItem && ((TProgramItem)node.Tag).ID == id)
                                {
                                    if (((TProgramItem)node.Tag).MainDownloadSetupItem.IsSetup) break;
                                    if (node.Checked != e.Node.Checked) node.Checked = e.Node.Checked;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // After the program's own rules, the new state is pushed down to children and then up
            // to ancestors.
            ChildChecked(e.Node);
            ParentChecked(e.Node);
            // An unchecked node whose children all stayed checked is checked again; for example, a
            // module whose programs are all installed cannot be unchecked while _CheckedForSetuped
            // is true.
            if ((e.Node.Checked == false) && (e.Node.Nodes.Count > 0))
            {
                bool allDone = true; //皆安裝完成
                for (int index = 0; index < e.Node.Nodes.Count; index++)
                {
                    if (e.Node.Nodes[index].Checked == false)
                    {
                        allDone = false;
                        break;
                    }
                }
                if (allDone) e.Node.Checked = true;
            }
            treeView_Step01_Options.EndUpdate();
            // The guard is cleared only after every cascaded change, so the next user click is
            // handled normally.
            _IsOptionsUpdating = false;
        }
        /// <summary>
        /// TreeNode "所選擇的節點改變"的觸發事件
        /// </summary>
        private void treeView_Step01_Options_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Module nodes show the module description and program nodes their main item's
            // description; nodes without a Tag leave the text unchanged.
            if (treeView_Step01_Options.SelectedNode.Tag != null)
            {
                if (treeView_Step01_Options.SelectedNode.Tag is TModuleItem)
                {
                    label_Step01_Description.Text = ((TModuleItem)treeView_Step01_Options.SelectedNode.Tag).Description;
                }
                else if (treeView_Step01_Options.SelectedNode.Tag is TProgramItem)
                {
                    label_Step01_Description.Text = ((TProgramItem)treeView_Step01_Options.SelectedNode.Tag).MainDownloadSetupItem.Description;
                }
            }
        }
        #endregion

        /// <summary>
        /// 頁籤設定重新整理
        /// </summary>
        private void StepRefresh()
        {
            // Each page index sets which buttons are visible; the download page also prepares the
            // temp folder and starts the worker.
            int index = tabControl_Step.SelectedIndex;
            switch (index)
            {
                case 0: //step01
                    button_Cancel.Visible = button_Setup.Visible = true;
                    button_Close.Visible = false;
                    break;
                case 1: //step02
                    button_Cancel.Visible = button_Setup.Visible = button_Close.Visible = false;
                    // If the temp folder cannot be created, a warning is shown and no download
                    // starts.
                    if (_WebDownloadAppInfo.CreateTempFolder(_ReCreate) == false)
                    {
                        MessageBox.Show("無法建立暫存資料夾!請確定是否有寫入的權限!", "訊息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }
                    // Rows are created before the worker starts because it looks up Items[index]
                    // for the item at the same index in DownloadSetupList.
                    listView_Step02_Detail_Refresh();  //重設listView內容
                    //終止執行緒
                    if (_AutoDownloadSetupThread != null)
                    {
                        // A previous worker is aborted before the new one starts, so two workers
                        // never share the counters and current row.
                        try
                        {
                            _AutoDownloadSetupThread.Abort();
                        }
                        catch (Exception)
                        {
                        }
                        _AutoDownloadSetupThread = null;
                    }
                    _AutoDownloadSetupThread = new Thread(AutoDownloadSetup);
                    _AutoDownloadSetupThread.Start();
                    break;
                case 2: //step03
                    button_Cancel.Visible = button_Setup.Visible = false;
                    button_Close.Visible = true;
                    break;
            }
        }
        /// <summary>
        /// 設定總進度
        /// </summary>
        /// <param name="In_Value"></param>
        private void SetProgressBar(int In_Value)
        {
            // The value must lie between the bar's Minimum and Maximum or the ProgressBar throws.
            progressBar_Step02.Value = In_Value;
        }
        /// <summary>
        /// 設定step02的title
        /// </summary>
        /// <param name="In_Title"></param>
        private void SetStep02Title(string In_Title)
        {
            label_Step02_Title.Text = In_Title;
        }
        /// <summary>
        /// 自動安裝程式執行緒
        /// </summary>
        public void AutoDownloadSetup()
        {
            //設定進度Title文字
            this.Invoke(new dSetProcessTitle(SetStep02Title), "下載軟體中...");
            //設定進度條
            this.Invoke(new dSetProgressBar(SetProgressBar), 0);
            // The temp folder path is read once and used for every download and install.
            string path = _WebDownloadAppInfo.TempFolderPath;
            string message = string.Empty;
            try
            {
                // Download phase: items are fetched one after another in queue order; byte-level
                // progress arrives through the AutoDownloadProcess callback.
                for (int index = 0; index < _WebDownloadAppInfo.DownloadSetupList.Count; index++)
                {
                    TDownloadSetupItem item = _WebDownloadAppInfo.DownloadSetupList[index]; //取得目標物件
                    // Set before AutoDownload so the callbacks during this download update this
                    // row.
                    _ProcessListViewItem = listView_Step02_Detail.Items[index];    //取得此檔案的listViewItem物件
                    //設定進度Title文字
                    this.Invoke(new dSetProcessTitle(SetStep02Title), "下載軟體中(" + item.FileName + ")...");
                    //設定Description
                    this.Invoke(new dSetStep02Description(SetStep02Description), item.Description);
                    // On a failed download the message from AutoDownload is shown, the form is
                    // closed on the UI thread and the worker ends, so nothing is installed.
                    if (item.AutoDownload(path, out message) == false)
                    {
                        MessageBox.Show(message, "錯誤", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Invoke(new dCloseForm(CloseForm));
                        return;
                    }
                    // The finished item's full Size is added only after it completes, so the next
                    // item's progress starts from this total.
                    _DownloadSize += item.Size;
                }
            }
            catch (ThreadAbortException)
            {
                //關閉視窗時終止執行緒，不顯示錯誤
            }
            catch (Exception Err)
            {
                // Any other error during downloading shows the message, closes the form on the UI
                // thread and skips the install phase.
                MessageBox.Show("下載過程中發生不可預期的錯誤，請重新再試一次！\r\n錯誤訊息：" + Err.Message, "錯誤", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Invoke(new dCloseForm(CloseForm));
                return;
            }
            //設定進度條
            this.Invoke(new dSetProgressBar(SetProgressBar), _DownloadProcessValue);
            //設定Description
            this.Invoke(new dSetStep02Description(SetStep02Description), "");

            // Remaining bar range for installing: with Maximum 100 and a download share of 50 this
            // is 50.
            int setupProcessValue = progressBar_Step02.Maximum - _DownloadProcessValue; //自動安裝所佔進度位置
            // Set directly from the worker thread, which the disabled cross-thread check permits.
            label_Step02_Title.Text = "安裝軟體中...";
            //開始自動安裝
            for (int index = 0; index < _WebDownloadAppInfo.DownloadSetupList.Count; index++)
            {
                TDownloadSetupItem item = _WebDownloadAppInfo.DownloadSetupList[index];  //取得目標物件
                _ProcessListViewItem = listView_Step02_Detail.Items[index];  //取得此檔案的listViewItem物件
                // Switches the row's icon to the install image before its setup runs.
                AutoSetupProcess();
                this.Invoke(new dSetProcessTitle(SetStep02Title), "安裝軟體中(" + item.FileName + ")...");
                // Runs the downloaded setup from the temp folder before the bar advances for this
                // item.
                item.AutoSetup(path, true);
                //設定進度條
                this.Invoke(new dSetProgressBar(SetProgressBar), _DownloadProcessValue + (setupProcessValue * (index + 1) / _WebDownloadAppInfo.DownloadSetupList.Count));
            }
            //設定進度條
            this.Invoke(new dSetProgressBar(SetProgressBar), progressBar_Step02.Maximum);

            // The last page is shown on the UI thread once all installs have run.
            this.Invoke(new dAutoDownloadSetupFinish(AutoDownloadSetupFinish));
        }
        #region # wrap method
        /// <summary>
        /// 關閉form
        /// </summary>
        private void CloseForm()
        {
            this.Close();
        }
        /// <summary>
        /// 設定目前的Description
        /// </summary>
        /// <param name="In_Message"></param>
        private void SetStep02Description(string In_Message)
        {
            label_Step02_Description.Text = In_Message;
        }
        /// <summary>
        /// 自動下載的進度條
        /// </summary>
        /// <param name="In_DownloadSize"></param>
        /// <param name="In_TotalSize"></param>
        private void AutoDownloadProcess(long In_DownloadSize, long In_TotalSize)
        {
            //由下載執行緒呼叫時，交給form的執行緒更新畫面
            if (this.InvokeRequired)
            {
                // Calls from the download thread are re-sent to the UI thread and this call ends
                // there.
                this.Invoke(new dAutoDownloadProcess(AutoDownloadProcess), In_DownloadSize, In_TotalSize);
                return;
            }
            // The first image marks a row that is downloading; AutoSetupProcess later switches it
            // to the second.
            if (_ProcessListViewItem.ImageIndex != 0)
                _ProcessListViewItem.ImageIndex = 0;
            // The third column shows the current item's downloaded and total bytes as formatted by
            // TGeneralAPI.
            _ProcessListViewItem.SubItems[2].Text = TGeneralAPI.FormatBytes(In_DownloadSize) + " / " + TGeneralAPI.FormatBytes(In_TotalSize);
            //更新進度條
            long complete = _DownloadSize + In_DownloadSize;
            // complete / (_TotalSize / share) equals complete * share / _TotalSize: with 200 MB
            // total, 60 MB done and 20 MB of the current item, 80 / (200 / 50) = 20; a zero total
            // gives 0 and avoids dividing by zero.
            int value = _TotalSize == 0 ? 0 : Convert.ToInt32(decimal.Divide(complete, decimal.Divide(_TotalSize, _DownloadProcessValue))); //目錄未提供大小時不更新進度條
            // Values beyond the download share are not applied, so this callback never pushes the
            // bar into the install range.
            if (value <= _DownloadProcessValue)
                progressBar_Step02.Value = value;
        }
        /// <summary>
        /// 自動安裝的進度條
        /// </summary>
        private void AutoSetupProcess()
        {
            if (_ProcessListViewItem.ImageIndex != 1)
                _ProcessListViewItem.ImageIndex = 1;
        }
        /// <summary>
        /// 自動安裝結束事件
        /// </summary>
        private void AutoDownloadSetupFinish()
        {
            tabControl_Step.SelectedIndex++;
            StepRefresh();
        }
        /// <summary>
        /// 重新整理listView step02的內容
        /// </summary>
        private void listView_Step02_Detail_Refresh()
        {
            // Columns are rebuilt and one row is added per queued item: an empty first cell for
            // the icon, the file name, and a blank progress cell.
            listView_Step02_Detail.BeginUpdate();
            listView_Step02_Detail.Columns.Clear();
            listView_Step02_Detail.Columns.Add("", 24, HorizontalAlignment.Center);
            listView_Step02_Detail.Columns.Add("檔案名稱", 316, HorizontalAlignment.Left);
            listView_Step02_Detail.Columns.Add("進度", 150, HorizontalAlignment.Center);
            listView_Step02_Detail.Items.Clear();
            ListViewItem lvi;
            foreach (TDownloadSetupItem item in _WebDownloadAppInfo.DownloadSetupList)
            {
                lvi = new ListViewItem();
                lvi.SubItems.Add(item.FileName);
                lvi.SubItems.Add("");
                listView_Step02_Detail.Items.Add(lvi);
            }
            listView_Step02_Detail.EndUpdate();
            // After the rows are in, the name column takes the remaining client width so the three
            // columns fill the list.
            listView_Step02_Detail.Columns[1].Width = listView_Step02_Detail.ClientSize.Width - listView_Step02_Detail.Columns[0].Width - listView_Step02_Detail.Columns[2].Width;
        }
        /// <summary>
        /// 重新整理treeView step01的內容
        /// </summary>
        private void treeView_Step01_Options_Refresh()
        {
            // Builds a two-level tree: module nodes tagged with TModuleItem and program nodes
            // tagged with TProgramItem; installed programs are greyed and get a suffix.
            treeView_Step01_Options.BeginUpdate();
            treeView_Step01_Options.Nodes.Clear();
            TreeNode module;
            TreeNode node;
            string text;
            foreach (TModuleItem moduleItem in _WebDownloadAppInfo.ModuleList)
            {
                module = new TreeNode();
                module.Text = moduleItem.Name;
                module.Tag = moduleItem;
                foreach (TProgramItem item in moduleItem.ProgramList) 
                {
                    node = new TreeNode();
                    text = item.MainDownloadSetupItem.Name;
                    if (item.MainDownloadSetupItem.IsSetup)
                    {
                        node.ForeColor = Color.Gray;
                        text += "(已安裝)";
                    }
                    node.Text = text;
                    node.Tag = item;
                    module.Nodes.Add(node);
                }
                treeView_Step01_Options.Nodes.Add(module);
            }
            treeView_Step01_Options.ExpandAll();
            // Checking each module raises AfterCheck, whose ChildChecked call passes the check
            // down to its programs.
            foreach (TreeNode tn in treeView_Step01_Options.Nodes)
                tn.Checked = true;
            treeView_Step01_Options.EndUpdate();
        }
        #endregion
        #region # wrap function
        /// <summary>
        /// 檢查是否有選擇節點
        /// </summary>
        /// <param name="In_NodeList"></param>
        private bool CheckChecked(TreeNodeCollection In_NodeList)
        {
            // Depth-first search that returns true on the first checked node at any level.
            if (In_NodeList == null) return false;
            foreach (TreeNode tn in In_NodeList)
            {
                if (tn.Checked) return true;
                if (CheckChecked(tn.Nodes)) return true;
            }
            return false;
        }
        /// <summary>
        /// 開始封裝安裝資訊
        /// </summary>
        /// <param name="In_NodeList"></param>
        private void CheckedDownloadSetup(TreeNodeCollection In_NodeList)
        {
            // Depth-first walk: for each checked, uninstalled program, its uninstalled required
            // items are queued before the main item and already queued IDs are skipped; if A and B
            // both require R, the order is R, A, B.
            if (In_NodeList == null) return;
            foreach (TreeNode node in In_NodeList)
            {
                if (node.Checked && node.Tag != null && node.Tag is TProgramItem)
                {
                    TProgramItem item = (TProgramItem)node.Tag;
                    if (item.MainDownloadSetupItem.IsSetup == false)
                    {
                        foreach (TDownloadSetupItem ditem in item.RequiredDownloadSetupList)
                        {
                            if (ditem.IsSetup == false)
                            {
                                if (_DownloadSetupIDList.IndexOf(ditem.ID) < 0)
                                {
                                    _WebDownloadAppInfo.DownloadSetupList.Add(ditem);
                                    _DownloadSetupIDList.Add(ditem.ID);
                                }
                            }
                        }
                        if (_DownloadSetupIDList.IndexOf(item.MainDownloadSetupItem.ID) < 0)
                        {
                            _WebDownloadAppInfo.DownloadSetupList.Add(item.MainDownloadSetupItem);
                            _DownloadSetupIDList.Add(item.MainDownloadSetupItem.ID);
                        }
                    }
                }
                // Children are visited whether or not this node is checked, so programs under an
                // unchecked module are still found.
                CheckedDownloadSetup(node.Nodes);
            }
        }

        /// <summary>
        /// 設定子節點選項
        /// </summary>
        /// <param name="In_Parent">父節點</param>
        private void ChildChecked(TreeNode In_Parent)
        {
            // Installed children get _CheckedForSetuped and all others copy the parent's state,
            // down to every level; the assignments raise AfterCheck, which the guard makes return
            // at once.
            if (In_Parent == null || In_Parent.Nodes.Count == 0) return;
            foreach (TreeNode child in In_Parent.Nodes)
            {
                if (child.Tag != null && child.Tag is TProgramItem && ((TProgramItem)child.Tag).MainDownloadSetupItem.IsSetup)
                {
                    if (child.Checked != _CheckedForSetuped) child.Checked = _CheckedForSetuped;
                }
                else
                {
                    if (child.Checked != In_Parent.Checked) child.Checked = In_Parent.Checked;
                }
                ChildChecked(child);
            }
        }
        /// <summary>
        /// 設定父節點選項
        /// </summary>
        /// <param name="In_Child">子節點</param>
        private void ParentChecked(TreeNode In_Child)
        {
            // Checking a child checks the parent only once every sibling is checked or installed;
            // unchecking a child unchecks the parent; the rule then repeats for each ancestor.
            if (In_Child == null || In_Child.Parent == null) return;
            if (In_Child.Checked)
            {
                if (In_Child.Parent.Checked == false)
                {
                    bool IsSelectedAll = true;
                    foreach (TreeNode child in In_Child.Parent.Nodes)
                    {
                        if (child.Checked == false)
                        {
                            // An unchecked but installed sibling does not keep the parent
                            // unchecked, which matters when _CheckedForSetuped is false.
                            if (child.Tag is TProgramItem && ((TProgramItem)child.Tag).MainDownloadSetupItem.IsSetup)
                                continue;
                            IsSelectedAll = false;
                            break;
                        }
                    }
                    if (IsSelectedAll) In_Child.Parent.Checked = In_Child.Checked;
                }
            }
            else
            {
                if (In_Child.Parent.Checked) In_Child.Parent.Checked = In_Child.Checked;
            }
            ParentChecked(In_Child.Parent);
        }
        #endregion
        #region # 設定預設資訊 - SetDefault
        /// <summary>
        /// 設定預設資訊
        /// </summary>
        private void SetDefault()
        {
            this.Text = _Title;

            //設定項目
            tabControl_Step.Height = panel_Content.Height + tabControl_Step.ItemSize.Height + 8;
            tabControl_Step.Width = panel_Content.Width + 8;
            tabControl_Step.Top = -(tabControl_Step.ItemSize.Height) - 4;
            tabControl_Step.Left = -4;
            // This acts on the designer's placeholder nodes; the Load handler later replaces them.
            treeView_Step01_Options.ExpandAll();
            if (treeView_Step01_Options.Nodes != null)
            {
                foreach (TreeNode tn in treeView_Step01_Options.Nodes)
                {
                    tn.Checked = true;
                }
            }
        }
        #endregion

        #region #.Delegate

        /// <summary>
        /// step02全部安裝結束
        /// </summary>

        public delegate void dAutoDownloadSetupFinish();
        /// <summary>
        /// 關閉視窗
        /// </summary>
        public delegate void dCloseForm();
        /// <summary>
        /// 設定進度title
        /// </summary>
        /// <param name="In_Title">標題</param>
        public delegate void dSetProcessTitle(string In_Title);
        /// <summary>
        /// 設定進度條
        /// </summary>
        /// <param name="In_Value">數值</param>
        public delegate void dSetProgressBar(int In_Value);
        /// <summary> 
        /// 設定step02所顯示的訊息
        /// </summary>
        /// <param name="In_Message">訊息</param>
        public delegate void dSetStep02Description(string In_Message);
        #endregion
    }
}
