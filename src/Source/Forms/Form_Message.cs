/*
 * Shows a fixed-size, screen-centered dialog with the program's command-line usage text and an OK
 * button that closes it. The constructor builds the controls first, then applies the icon named by
 * the caller and the caller's title.
 */
using System;
using System.Windows.Forms;

using LanraRio.Source.Library;

namespace LanraRio.Source.Forms
{
    /// <summary>
    /// Form_Message 說明視窗
    /// </summary>
    public class Form_Message : System.Windows.Forms.Form
    {
        #region #.匯入
        private System.Windows.Forms.Label label_Message;
        private System.Windows.Forms.Button button_OK;
        #endregion

        #region #.建構函式
        /// <summary>
        /// 說明視窗
        /// </summary>
        /// <param name="In_ResourceIconName">resource的程式圖檔</param>
        /// <param name="In_Title">視窗標題</param>
        public Form_Message(string In_ResourceIconName, string In_Title)
        {
            // Creates the label and button, and fixes the usage text here, so only the icon and
            // title vary between callers.
            InitializeComponent();
            this.Icon = TGeneralAPI.GetSystemIcon(In_ResourceIconName);
            this.Text = In_Title;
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
            this.button_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Message
            // 
            this.label_Message.Location = new System.Drawing.Point(16, 16);
            this.label_Message.Name = "label_Message";
            this.label_Message.Size = new System.Drawing.Size(360, 96);
            this.label_Message.TabIndex = 0;
            this.label_Message.Text = "使用方式：LanraRio.exe [/HELP] [/?] [/D] [/R]\r\n\r\n" +
                "/HELP 或 /?\t顯示此說明\r\n" +
                "/D\t\t除錯模式：由目前資料夾讀取 AutoDownload.xml\r\n" +
                "/R\t\t重新建立下載暫存資料夾";
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(296, 120);
            this.button_OK.Name = "button_OK";
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "確定";
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // Form_Message
            // 
            this.AcceptButton = this.button_OK;
            this.ClientSize = new System.Drawing.Size(392, 156);
            this.Controls.Add(this.label_Message);
            this.Controls.Add(this.button_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Message";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
        #endregion

        #region # 各按下按鈕觸發事件
        /// <summary>
        /// "確定"按鈕
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            // Because this button is the form's AcceptButton, pressing Enter also reaches this
            // handler and closes the dialog.
            this.Close();
        }
        #endregion
    }
}
