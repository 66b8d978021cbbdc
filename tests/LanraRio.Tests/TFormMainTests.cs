/*
 * Drives Form_Main through its command line and its private members. TTestHelper.RunMain runs Main
 * with /? or /D, clicks a button by name and reports whether the window closed on its own.
 * Reflection reads the tree, labels and image list. The /D tests write a catalog into a new folder
 * and make it the current directory for the run, restoring the old one in finally. Registry keys
 * under TTestHelper.RegKey mark programs as installed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

using LanraRio.Source.Forms;
using LanraRio.Source.Library;

namespace LanraRio.Tests
{
    public class TFormMainTests
    {
        [Fact]
        public void Start_LoadsTheResources_AndFindsNoServer()
        {
            using (Form_Main Form = new Form_Main())
            {
                Assert.NotNull(Form.Icon);
                // The constructed form's image list is expected to hold exactly two images.
                Assert.Equal(2, ((ImageList)TTestHelper.Field(Form, "imageList1")).Images.Count);
            }
            Assert.NotNull(TGeneralAPI.GetSystemIcon("Source.Image.Logo.ico"));
            // Nothing is expected to listen on port 1 of the loopback address, so the check must
            // fail.
            Assert.False(new TWebDownloadAppInfo("http://127.0.0.1:1/").CheckInternet());
        }

        [Fact]
        public void Help_RunsTheHelpWindow_ThatItsButtonCloses()
        {
            bool IsClosedByButton;
            // /? opens the help window, and clicking its OK button must end the message loop
            // before the timer has to.
            Form Shown = TTestHelper.RunMain("/?", "button_OK", out IsClosedByButton);

            Assert.IsType<Form_Message>(Shown);
            Assert.Contains("/D", ((Label)TTestHelper.Field(Shown, "label_Message")).Text);
            Assert.True(IsClosedByButton);
        }

        [Fact]
        public void DebugMode_ShowsTheCatalogOfTheCurrentFolder_AndCancelCloses()
        {
            string Folder = TTestHelper.NewFolder();
            TTestHelper.WriteCatalog(Folder, "1.0.0.0", "編輯", TTestHelper.Program("A", "") + TTestHelper.Program("B", ""), "送件", TTestHelper.Program("C", ""));
            // Creating B's key makes B count as installed, so its node gets the installed mark and
            // gray text.
            Registry.CurrentUser.CreateSubKey(TTestHelper.RegKey + "\\B").Close();
            string CurrentDirectory = Directory.GetCurrentDirectory();
            // /D reads the catalog from the current directory.
            Directory.SetCurrentDirectory(Folder);
            bool IsClosedByButton;
            Form Shown;
            try
            {
                Shown = TTestHelper.RunMain("/D", "button_Cancel", out IsClosedByButton);
            }
            finally
            {
                Directory.SetCurrentDirectory(CurrentDirectory);
            }

            TreeNodeCollection Nodes = ((TreeView)TTestHelper.Field(Shown, "treeView_Step01_Options")).Nodes;
            // Modules become top-level nodes and their programs child nodes, in catalog order.
            Assert.Equal(new[] { "編輯", "送件" }, new[] { Nodes[0].Text, Nodes[1].Text });
            Assert.Equal(new[] { "A", "B(已安裝)" }, new[] { Nodes[0].Nodes[0].Text, Nodes[0].Nodes[1].Text });
            Assert.Equal(Color.Gray, Nodes[0].Nodes[1].ForeColor);
            Assert.True(IsClosedByButton);
        }

        /// <summary>
        /// Without a lock, the setup runs and no message appears. The window stays open until the
        /// timer ends the loop, and A's key is written. With the lock, an error box titled 錯誤 is
        /// shown and the window closes by itself.
        /// </summary>
        [Theory]
        [InlineData(false, "")]
        [InlineData(true, "錯誤")]
        public void Install_RunsTheDownloadedSetup_OrShowsTheErrorAndCloses(bool In_IsSetupRunning, string In_Message)
        {
            string Folder = TTestHelper.NewFolder();
            // Pre-creating the download folder lets the locked file sit where the download under
            // TempPath is expected to land.
            Directory.CreateDirectory(Path.Combine(Folder, "TempSYVEBEXSetup"));
            string CurrentDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Folder);
            bool IsClosedByButton;
            List<string> Messages = new List<string>();
            using (TTestServer Server = new TTestServer())
            // 上次下載的安裝檔仍在執行中時，無法開啟檢查
            using (In_IsSetupRunning ? new FileStream(Path.Combine(Folder, "TempSYVEBEXSetup", "A.exe"), FileMode.Create, FileAccess.ReadWrite, FileShare.Read) : null)
            {
                Server.Add("A.exe", "application/octet-stream", File.ReadAllBytes(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Setup.exe")));
                // 目錄未提供檔案大小
                TTestHelper.WriteCatalog(Folder, "1.0.0.0", "編輯", TTestHelper.Program("A", Server.Url + "A.exe").Replace("<Size>4608</Size>", ""));
                try
                {
                    // TempPath is set on the form's private instance before Setup is clicked, so
                    // the download goes to the test folder.
                    TTestHelper.RunMain("/D", "button_Setup", out IsClosedByButton,
                        delegate (Form In_Form) { ((TWebDownloadAppInfo)TTestHelper.Field(In_Form, "_WebDownloadAppInfo")).TempPath = Folder; }, Messages);
                }
                finally
                {
                    Directory.SetCurrentDirectory(CurrentDirectory);
                }
            }

            Assert.Equal(In_Message, string.Join(",", Messages));
            Assert.Equal(In_IsSetupRunning, IsClosedByButton);
            // A's key exists only if the downloaded setup actually ran with its Parameter.
            Assert.Equal(!In_IsSetupRunning, Registry.CurrentUser.OpenSubKey(TTestHelper.RegKey + "\\A") != null);
        }

        [Fact]
        public void CheckedDownloadSetup_PutsRequiredProgramsFirst_WithoutRepeatsOrInstalledOnes()
        {
            string Folder = TTestHelper.NewFolder();
            // Both A and B require R, and B also requires A by ID; C is marked installed by its
            // key.
            string Required = "<RequiredProgram>" + TTestHelper.Program("R", "") + "</RequiredProgram>";
            TTestHelper.WriteCatalog(Folder, "1.0.0.0",
                "編輯", TTestHelper.Program("A", "", Required) + TTestHelper.Program("B", "", "<RequiredID><ID>A</ID></RequiredID>" + Required) + TTestHelper.Program("C", ""),
                "送件", TTestHelper.Program("D", ""));
            Registry.CurrentUser.CreateSubKey(TTestHelper.RegKey + "\\C").Close();
            TWebDownloadAppInfo Info = new TWebDownloadAppInfo(Folder);
            Info.GetAutoDownloadFile();

            using (Form_Main Form = new Form_Main())
            {
                // Swaps in the already loaded catalog so the tree is built from it.
                typeof(Form_Main).GetField("_WebDownloadAppInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Form, Info);
                TTestHelper.Call(Form, "treeView_Step01_Options_Refresh");
                TreeNodeCollection Nodes = ((TreeView)TTestHelper.Field(Form, "treeView_Step01_Options")).Nodes;
                // Clears both module nodes; A follows its module, while the installed C is
                // expected to stay checked.
                Nodes[0].Checked = Nodes[1].Checked = false;
                Assert.False(Nodes[0].Nodes[0].Checked);
                Assert.True(Nodes[0].Nodes[2].Checked);

                Nodes[0].Nodes[1].Checked = true;
                // Checking only B must also check A, which B requires. R must be listed once,
                // ahead of A and B, leaving out the installed C and the unchecked D.
                TTestHelper.Call(Form, "CheckedDownloadSetup", Nodes);

                Assert.True(Nodes[0].Nodes[0].Checked);
                List<string> IDs = new List<string>();
                foreach (TDownloadSetupItem Item in Info.DownloadSetupList)
                {
                    IDs.Add(Item.ID);
                }
                Assert.Equal(new[] { "R", "A", "B" }, IDs);
            }
        }
    }
}
