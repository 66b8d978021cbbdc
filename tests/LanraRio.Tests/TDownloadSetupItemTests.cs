/*
 * Tests TDownloadSetupItem against the registry and a local TTestServer. IsSetup is checked for
 * each mix of key and value. A catalog program is downloaded and run end to end. AutoDownload is
 * driven through failing, complete, resumable and refused downloads. Each test starts with
 * TTestHelper.NewFolder, which also clears the test registry tree, so no test sees keys written by
 * another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Xunit;

using LanraRio.Source.Library;

namespace LanraRio.Tests
{
    public class TDownloadSetupItemTests
    {
        /// <summary>
        /// Cases: a key holding the named value counts as installed; a key without that value does
        /// not; an empty RegKeyValue needs only the key; a missing key is never installed.
        /// </summary>
        [Theory]
        [InlineData(true, "Installed", "Installed", true)]
        [InlineData(true, "", "Installed", false)]
        [InlineData(true, "", "", true)]
        [InlineData(false, "", "", false)]
        public void IsSetup_FollowsTheRegistryKeyAndValue(bool In_CreateKey, string In_Value, string In_RegKeyValue, bool In_Expected)
        {
            // Called here only to clear the registry tree; the folder it returns is not used.
            TTestHelper.NewFolder();
            if (In_CreateKey)
            {
                using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(TTestHelper.RegKey + "\\A"))
                {
                    // An empty In_Value leaves the key with no values at all.
                    if (In_Value != "") Key.SetValue(In_Value, "1");
                }
            }
            TDownloadSetupItem Item = new TDownloadSetupItem();
            // The lowercase name relies on the type name being matched regardless of case.
            Item.SetRegKeyType("hkey_current_user");
            Item.RegKeyValue = In_RegKeyValue;
            Item.RegKey = TTestHelper.RegKey + "\\A";

            Assert.Equal(In_Expected, Item.IsSetup);
        }

        [Fact]
        public void AutoDownloadAndAutoSetup_InstallTheListedPrograms()
        {
            string Folder = TTestHelper.NewFolder();
            using (TTestServer Server = new TTestServer())
            {
                Server.Add("Setup.exe", "application/octet-stream", File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup.exe")));
                TTestHelper.WriteCatalog(Folder, "1.0.0.0", "編輯", TTestHelper.Program("A", Server.Url + "Setup.exe"));
                TWebDownloadAppInfo Info = new TWebDownloadAppInfo(Folder);
                Info.GetAutoDownloadFile();
                List<long> Process = new List<long>();
                // Records the bytes still remaining at each report, so the last entry shows
                // whether the download reached its total.
                Info.AutoDownloadProcess = delegate (long In_CurrentByte, long In_TotalByte) { Process.Add(In_TotalByte - In_CurrentByte); };
                Info.TempPath = Folder;
                // The list is filled directly rather than through the form's selection, so only
                // program A is downloaded and run.
                Info.DownloadSetupList.Add(Info.ModuleList[0].ProgramList[0].MainDownloadSetupItem);
                Assert.False(Info.DownloadSetupList[0].IsSetup);

                Info.AutoDownload();
                Info.AutoSetup();

                // The saved file takes the catalog's FileName, A.exe, not the Setup.exe named in
                // the URL.
                Assert.True(File.Exists(Path.Combine(Info.TempFolderPath, "A.exe")));
                Assert.Equal(0, Process[Process.Count - 1]);
                // A fresh instance rereads the catalog, so IsSetup here comes from the key the
                // setup program wrote from its Parameter, not from state held in memory.
                Info = new TWebDownloadAppInfo(Folder);
                Info.GetAutoDownloadFile();
                Assert.True(Info.ModuleList[0].ProgramList[0].MainDownloadSetupItem.IsSetup);
            }
        }

        /// <summary>
        /// Cases: a path the server answers with 404, an HTML page in place of a program, and a
        /// file whose MD5 differs from the 32-digit value given.
        /// </summary>
        [Theory]
        [InlineData("Missing.exe", "", "取得下載檔案時發生不可預期的錯誤！\r\n錯誤訊息：")]
        [InlineData("Page.exe", "", "取得下載檔案時發生不可預期的錯誤！")]
        [InlineData("A.exe", "0123456789ABCDEF0123456789ABCDEF", "下載的檔案(A.exe)與伺服器的MD5驗證不相符！")]
        public void AutoDownload_FailsWithItsMessage(string In_File, string In_MD5, string In_Message)
        {
            string Folder = TTestHelper.NewFolder();
            using (TTestServer Server = new TTestServer())
            {
                Server.Add("Page.exe", "text/html", Encoding.ASCII.GetBytes("<html></html>"));
                Server.Add("A.exe", "application/octet-stream", Encoding.ASCII.GetBytes("ABCDEF"));
                TDownloadSetupItem Item = new TDownloadSetupItem();
                Item.Url = Server.Url + In_File;
                Item.FileName = "A.exe";
                Item.MD5 = In_MD5;
                string Message;

                Assert.False(Item.AutoDownload(Folder, out Message));
                Assert.StartsWith(In_Message, Message);
                // A failed download must leave neither the part file nor the final file behind.
                Assert.Empty(Directory.GetFiles(Folder));
            }
        }

        /// <summary>
        /// Cases: an existing A.exe is kept untouched. A part file A.tmp holding ABC resumes from
        /// byte 3 and gains DEF, also when the reply has no content type. When the server ignores
        /// Range and resends all six bytes, the result must still be ABCDEF, not ABCABCDEF.
        /// </summary>
        [Theory]
        [InlineData("A.exe", "XYZXYZ", "application/octet-stream", false, "XYZXYZ")]
        [InlineData("A.tmp", "ABC", "application/octet-stream", false, "ABCDEF")]
        [InlineData("A.tmp", "ABC", null, false, "ABCDEF")]
        [InlineData("A.tmp", "ABC", "application/octet-stream", true, "ABCDEF")]
        public void AutoDownload_KeepsACompleteFile_AndResumesAPartOne(string In_File, string In_Content, string In_ContentType, bool In_IsRangeIgnored, string In_Expected)
        {
            string Folder = TTestHelper.NewFolder();
            File.WriteAllText(Path.Combine(Folder, In_File), In_Content);
            using (TTestServer Server = new TTestServer())
            {
                Server.IsRangeIgnored = In_IsRangeIgnored;
                Server.Add("A.exe", In_ContentType, Encoding.ASCII.GetBytes("ABCDEF"));
                TDownloadSetupItem Item = new TDownloadSetupItem();
                Item.Url = Server.Url + "A.exe";
                Item.FileName = "A.exe";
                string Message;

                Assert.True(Item.AutoDownload(Folder, out Message));
                Assert.Equal(In_Expected, File.ReadAllText(Path.Combine(Folder, "A.exe")));
                // On success the part file is renamed away, never left beside the final file.
                Assert.False(File.Exists(Path.Combine(Folder, "A.tmp")));
            }
        }

        [Fact]
        public void AutoDownload_ClosesThePartFile_WhenTheResumeIsRefused()
        {
            string Folder = TTestHelper.NewFolder();
            // 已下載完整但尚未改名的暫存檔，伺服器以 416 拒絕續傳
            File.WriteAllText(Path.Combine(Folder, "A.tmp"), "ABCDEF");
            using (TTestServer Server = new TTestServer())
            {
                Server.Add("A.exe", "application/octet-stream", Encoding.ASCII.GetBytes("ABCDEF"));
                TDownloadSetupItem Item = new TDownloadSetupItem();
                Item.Url = Server.Url + "A.exe";
                Item.FileName = "A.exe";
                string Message;

                // The Range request starts at byte 6 of a 6-byte file, so TTestServer answers 416
                // and the download fails.
                Assert.False(Item.AutoDownload(Folder, out Message));
                Assert.Contains("416", Message);
                // File.OpenWrite asks for exclusive access, so this throws if AutoDownload still
                // holds the part file open.
                File.OpenWrite(Path.Combine(Folder, "A.tmp")).Close();
            }
        }
    }
}
