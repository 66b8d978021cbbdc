/*
 * Tells the user that a newer installer exists, showing the current version, the newest version
 * and a clickable download address. The caller constructs the form with an icon resource name,
 * then sets NowVersion, NewVersion and Url. These write-only properties write straight into labels
 * that the constructor creates through InitializeComponent, so they must be set after
 * construction. Clicking the link launches the link label's own text.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using LanraRio.Source.Library;

namespace LanraRio.Source.Forms
{
    /// <summary>
    /// Form_NewVersion 新版本通知
    /// </summary>
    public class Form_NewVersion : System.Windows.Forms.Form
    {
        #region #.匯入
        private System.Windows.Forms.Label label_Message;
        private System.Windows.Forms.Label label_NowVersion;
        private System.Windows.Forms.Label label_NewVersion;
        private System.Windows.Forms.LinkLabel linkLabel_Url;
        private System.Windows.Forms.Button button_Close;
        #endregion

        #region #.屬性
        /// <summary>
        /// 目前版本
        /// </summary>
        public string NowVersion
        {
            // Prefixes the value with a caption and stores nothing else, so the value can't be
            // read back.
            set { label_NowVersion.Text = "目前版本：" + value; }
        }
        /// <summary>
        /// 新版本
        /// </summary>
        public string NewVersion
        {
            set { label_NewVersion.Text = "最新版本：" + value; }
        }
        /// <summary>
        /// 新版安裝程式網址
        /// </summary>
        public string Url
        {
            // The link text is also the target launched on click, so it must be something the
            // shell can open, such as a full address.
            set { linkLabel_Url.Text = value; }
        }
        #endregion

        #region #.建構函式
        /// <summary>
        /// 新版本通知
        /// </summary>
        /// <param name="In_ResourceIconName">resource的程式圖檔</param>
        public Form_NewVersion(string In_ResourceIconName)
        {
            InitializeComponent();
            this.Icon = TGeneralAPI.GetSystemIcon(In_ResourceIconName);
        }
        #endregion

        #region # Windows Form 設計工具產生的程式碼
        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Message = new System.Windows.Forms.Label();
            this.label_NowVersion = new System.Windows.Forms.Label();
            this.label_NewVersion = new System.Windows.Forms.Label();
            this.linkLabel_Url = new System.Windows.Forms.LinkLabel();
            this.button_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Message
            // 
            this.label_Message.Location = new System.Drawing.Point(16, 16);
            this.label_Message.Name = "label_Message";
            this.label_Message.Size = new System.Drawing.Size(360, 23);
            this.label_Message.TabIndex = 0;
            this.label_Message.Text = "安裝程式已有新版本，請由下列網址下載新版安裝程式：";
            // 
            // label_NowVersion
            // 
            this.label_NowVersion.Location = new System.Drawing.Point(16, 44);
            this.label_NowVersion.Name = "label_NowVersion";
            this.label_NowVersion.Size = new System.Drawing.Size(360, 23);
            this.label_NowVersion.TabIndex = 1;
            // 
            // label_NewVersion
            // 
            this.label_NewVersion.Location = new System.Drawing.Point(16, 68);
            this.label_NewVersion.Name = "label_NewVersion";
            this.label_NewVersion.Size = new System.Drawing.Size(360, 23);
            this.label_NewVersion.TabIndex = 2;
            // 
            // linkLabel_Url
            // 
            this.linkLabel_Url.Location = new System.Drawing.Point(16, 92);
            this.linkLabel_Url.Name = "linkLabel_Url";
            this.linkLabel_Url.Size = new System.Drawing.Size(360, 23);
            this.linkLabel_Url.TabIndex = 3;
            this.linkLabel_Url.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_Url_LinkClicked);
            // 
            // button_Close
            // 
            this.button_Close.Location = new System.Drawing.Point(296, 124);
            this.button_Close.Name = "button_Close";
            this.button_Close.TabIndex = 4;
            this.button_Close.Text = "關閉";
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // Form_NewVersion
            // 
            this.AcceptButton = this.button_Close;
            this.ClientSize = new System.Drawing.Size(392, 160);
            this.Controls.Add(this.label_Message);
            this.Controls.Add(this.label_NowVersion);
            this.Controls.Add(this.label_NewVersion);
            this.Controls.Add(this.linkLabel_Url);
            this.Controls.Add(this.button_Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_NewVersion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "新版本通知";
            this.ResumeLayout(false);
        }
        #endregion

        #region # 各按下按鈕觸發事件
        /// <summary>
        /// 網址連結
        /// </summary>
        private void linkLabel_Url_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Any failure to launch is swallowed, leaving the dialog open with no error shown.
            try
            {
                Process.Start(linkLabel_Url.Text);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// "關閉"按鈕
        /// </summary>
        private void button_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
