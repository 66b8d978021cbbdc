/*
 * Checks how TWebDownloadAppInfo loads AutoDownload.xml from a folder or a TTestServer, compares
 * the catalog version and manages its temp folder. Catalogs come from TTestHelper.WriteCatalog, so
 * every program shares the same fields, and only IDs and nested elements vary.
 */
using System.IO;
using Xunit;

using LanraRio.Source.Library;

namespace LanraRio.Tests
{
    public class TWebDownloadAppInfoTests
    {
        [Fact]
        public void GetAutoDownloadFile_ReadsTheCatalogOfAFolder()
        {
            string Folder = TTestHelper.NewFolder();
            TTestHelper.WriteCatalog(Folder, "1.0.0.0",
                "編輯", TTestHelper.Program("A", "http://127.0.0.1/A.exe", "<RequiredProgram>" + TTestHelper.Program("R", "") + "</RequiredProgram>") + TTestHelper.Program("B", "", "<RequiredID><ID>A</ID><ID>C</ID></RequiredID>"),
                "送件", TTestHelper.Program("C", ""));
            // A folder path makes the info read the local catalog, and CheckInternet is expected
            // to succeed for it.
            TWebDownloadAppInfo Info = new TWebDownloadAppInfo(Folder);

            Assert.True(Info.CheckInternet());
            Assert.True(Info.GetAutoDownloadFile());

            Assert.Equal("1.0.0.0", Info.InternetVersion);
            Assert.Equal("http://127.0.0.1/new/", Info.InternetUrl);
            Assert.Equal(2, Info.ModuleList.Count);
            TModuleItem Module = Info.ModuleList[0];
            Assert.Equal("編輯 說明", Module.Description);
            // Lookups are per module: C belongs to the second module, so the first gives -1 and
            // null.
            Assert.Equal(1, Module.ProgramList.GetIndexOf("B"));
            Assert.Equal(-1, Module.ProgramList.GetIndexOf("C"));
            Assert.Null(Module.ProgramList.GetProgramOf("C"));
            TDownloadSetupItem A = Module.ProgramList.GetProgramOf("A").MainDownloadSetupItem;
            // Size is read as a long, and the RegKeyType text becomes the enum value.
            Assert.Equal(new object[] { "A", "http://127.0.0.1/A.exe", "A.exe", 4608L, eRegKeyType.HKEY_CURRENT_USER }, new object[] { A.Name, A.Url, A.FileName, A.Size, A.RegKeyType });
            // A nested RequiredProgram becomes a full item, while RequiredID keeps plain IDs,
            // including C from another module.
            Assert.Equal("R", Module.ProgramList[0].RequiredDownloadSetupList[0].ID);
            Assert.Equal(new[] { "A", "C" }, Module.ProgramList[1].RequiredIDList.ToArray());
            Assert.Equal("C", Info.ModuleList[1].ProgramList[0].ID);
        }

        [Fact]
        public void CheckInternet_AndGetAutoDownloadFile_TakeTheCatalogOfAServer()
        {
            string Folder = TTestHelper.NewFolder();
            TTestHelper.WriteCatalog(Folder, "1.0.0.0", "編輯", TTestHelper.Program("A", ""));
            using (TTestServer Server = new TTestServer())
            {
                Server.Add("AutoDownload.xml", "text/xml; charset=utf-8", File.ReadAllBytes(Path.Combine(Folder, "AutoDownload.xml")));
                // This copy is served with no content type and must still be accepted.
                Server.Add("Plain/AutoDownload.xml", null, File.ReadAllBytes(Path.Combine(Folder, "AutoDownload.xml")));
                TWebDownloadAppInfo Info = new TWebDownloadAppInfo(Server.Url);

                Assert.True(Info.CheckInternet());
                Assert.True(new TWebDownloadAppInfo(Server.Url + "Plain/").CheckInternet());
                // Repeated loads on one instance must each succeed.
                for (int i = 0; i < 3; i++)
                {
                    Assert.True(Info.GetAutoDownloadFile());
                }
            }
        }

        /// <summary>
        /// The cases pin the result for short, over-long and non-numeric versions: 2 and 1.x.1.0
        /// count as newer, while 1 and 1.0.0.0.1 do not.
        /// </summary>
        [Theory]
        [InlineData("9.0.0.0", true)]
        [InlineData("1.0.0.0", false)]
        [InlineData("0.9.9.9", false)]
        [InlineData("2", true)]
        [InlineData("1", false)]
        [InlineData("1.0.0.0.1", false)]
        [InlineData("1.x.1.0", true)]
        public void CheckNewVersion_IsTrueOnlyForANewerCatalog(string In_Version, bool In_Expected)
        {
            string Folder = TTestHelper.NewFolder();
            // Only the version is written; the catalog has no modules.
            TTestHelper.WriteCatalog(Folder, In_Version);
            TWebDownloadAppInfo Info = new TWebDownloadAppInfo(Folder);
            Info.GetAutoDownloadFile();

            Assert.Equal(In_Expected, Info.CheckNewVersion());
        }

        [Fact]
        public void CreateTempFolder_EmptiesTheFolderOnlyWhenReCreated()
        {
            TWebDownloadAppInfo Info = new TWebDownloadAppInfo();
            Info.TempPath = TTestHelper.NewFolder();
            // The first call creates the folder under TempPath; false keeps existing files, while
            // true empties the folder.
            Assert.True(Info.CreateTempFolder());
            File.WriteAllText(Path.Combine(Info.TempFolderPath, "A.exe"), "A");

            Assert.True(Info.CreateTempFolder(false));
            Assert.True(File.Exists(Path.Combine(Info.TempFolderPath, "A.exe")));
            Assert.True(Info.CreateTempFolder(true));
            Assert.Empty(Directory.GetFiles(Info.TempFolderPath));
        }
    }
}
