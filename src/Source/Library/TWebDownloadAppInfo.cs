/*
 * Reads an XML manifest named DownloadInfoFileName from ServerUrl, which may be a web address or a
 * local folder. It records the manifest's Version and Url attributes and loads its Module elements
 * into ModuleList. CheckNewVersion compares that Version with the running assembly, so
 * GetAutoDownloadFile must succeed first or the comparison uses an empty string. AutoDownload and
 * then AutoSetup process every entry of DownloadSetupList against TempFolderPath. The progress
 * callback is copied onto each program's main and required setup items in ModuleList, both when it
 * is set and after every manifest load.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;

namespace LanraRio.Source.Library
{
    /// <summary>
    /// 網站自動安裝程式
    /// </summary>
    public class TWebDownloadAppInfo
    {
        // 伺服器來源網址
        private string _ServerUrl = "https://downloads.example/downloads/module040/";

        // 檢查檔案名稱
        private string _DownloadInfoFileName = "AutoDownload.xml";

        // 檔案暫存路徑
        private string _TempPath = Path.GetTempPath();

        // 檔案暫存資料夾名稱
        private string _FolderName = "TempSYVEBEXSetup";

        // 網站模組版本
        private string _InternetVersion = string.Empty;

        // 應用程式網址
        private string _InternetUrl = string.Empty;

        // 模組清單
        private TModuleList _ModuleList = new TModuleList();

        // 獨立下載安裝檔清單
        private TDownloadSetupList _DownloadSetupList = new TDownloadSetupList();

        private dAutoDownloadProcess _AutoDownloadProcess = null;


        #region 屬性

        /// <summary>
        /// Empty until GetAutoDownloadFile succeeds.
        /// </summary>
        public string InternetVersion
        {
            get { return _InternetVersion; }
        }

        public string InternetUrl
        {
            get { return _InternetUrl; }
        }

        public string ServerUrl
        {
            get { return _ServerUrl; }
            set 
            {
                if (_ServerUrl != value)
                {
                    _ServerUrl = string.Empty;
                    if (value.ToLower().IndexOf(":\\") >= 0 || (Path.DirectorySeparatorChar == '/' && Path.IsPathRooted(value)))
                    {
                        // 為本機網址
                        _ServerUrl = value;
                        if (_ServerUrl.LastIndexOf(Path.DirectorySeparatorChar) != (_ServerUrl.Length - 1))
                        {
                            _ServerUrl += Path.DirectorySeparatorChar;
                        }
                    }
                    else
                    {
                        if (value.ToLower().IndexOf("http://") != 0 && value.ToLower().IndexOf("https://") != 0)
                        {
                            _ServerUrl = "http://";
                        }
                        _ServerUrl += value;
                        if (_ServerUrl.Length > 0 && _ServerUrl[_ServerUrl.Length - 1] != '/')
                        {
                            _ServerUrl += "/";
                        }
                    }
                }
            }
        }

        public string DownloadInfoFileName
        {
            get { return _DownloadInfoFileName; }
            set { _DownloadInfoFileName = value; }
        }

        public string TempPath
        {
            get { return _TempPath; }
            set { _TempPath = value; }
        }

        public string FolderName
        {
            get { return _FolderName; }
            set { _FolderName = value; }
        }

        /// <summary>
        /// The folder the setup items download into and install from. CreateTempFolder makes it,
        /// and TDownloadSetupItem.AutoDownload also creates it when missing.
        /// </summary>
        public string TempFolderPath
        {
            get 
            { 
                return Path.Combine(_TempPath, _FolderName);
            }
        }


        public TDownloadSetupList DownloadSetupList
        {
            get { return _DownloadSetupList; }
        }

        public TModuleList ModuleList
        {
            get { return _ModuleList; }
        }

        public dAutoDownloadProcess AutoDownloadProcess
        {
            set 
            {
                // Propagates at once, so items already loaded pick up the new callback; a null
                // value clears it from them as well.
                if (_AutoDownloadProcess != value)
                {
                    _AutoDownloadProcess = value;
                    SetAutoDownloadProcess();
                }
            }
        }

        #endregion

        #region 函數

        public TWebDownloadAppInfo()
        {
        }

        public TWebDownloadAppInfo(string In_ServerUrl)
        {
            // Goes through the ServerUrl setter so the address is normalised.
            ServerUrl = In_ServerUrl;
        }

        public TWebDownloadAppInfo(string In_ServerUrl, string In_DownloadInfoFileName)
        {
            ServerUrl = In_ServerUrl;
            DownloadInfoFileName = In_DownloadInfoFileName;
        }

        /// <summary>
        /// Walks ModuleList only; entries in DownloadSetupList keep whatever callback they were
        /// given.
        /// </summary>
        private void SetAutoDownloadProcess()
        {
            foreach (TModuleItem MItem in _ModuleList)
            {
                foreach (TProgramItem PItem in MItem.ProgramList)
                {
                    // Items loaded after this runs do not get the callback, which is why
                    // GetAutoDownloadFile calls this again after loading.
                    PItem.MainDownloadSetupItem.AutoDownloadProcess = _AutoDownloadProcess;
                    foreach (TDownloadSetupItem DSetupItem in PItem.RequiredDownloadSetupList)
                    {
                        DSetupItem.AutoDownloadProcess = _AutoDownloadProcess;
                    }
                }
            }
        }

        public bool CreateTempFolder()
        {
            return CreateTempFolder(false);
        }

        public bool CreateTempFolder(bool In_ReCreate)
        {
            // A blank TempPath or FolderName returns false without touching the disk. With
            // In_ReCreate, an existing folder is deleted recursively first, and any I/O exception
            // gives false.
            if (_TempPath.Trim() != String.Empty && _FolderName.Trim() != String.Empty)
            {
                try
                {
                    if (Directory.Exists(TempFolderPath))
                    {
                        if (In_ReCreate)
                        {
                            Directory.Delete(TempFolderPath, true);
                        }
                    }

                    if (!Directory.Exists(TempFolderPath))
                    {
                        Directory.CreateDirectory(TempFolderPath);
                    }
                    return true;
                }
                catch (Exception)
                { }
            }
            return false;
        }

        public bool CheckInternet()
        {
            WebRequest HWebReq = null;
            WebResponse HWebResp = null;
            try
            {
                // Strings containing a backslash are treated as local paths and passed straight to
                // WebRequest.Create; all others are parsed as a Uri first.
                if (_ServerUrl.IndexOf("\\") >= 0)
                {
                     HWebReq = WebRequest.Create(_ServerUrl + _DownloadInfoFileName);
                }
                else
                {
                    HWebReq = WebRequest.Create(new Uri(_ServerUrl + _DownloadInfoFileName));
                }                
                // A fixed 5-second timeout, independent of the setup items' TimeOut.
                HWebReq.Timeout = 5000;
                HWebResp = HWebReq.GetResponse();
                
                // 未提供 Content-Type 時視為 application/octet-stream，並略去 charset 等參數
                string ContentType = (HWebResp.Headers["Content-Type"] ?? "application/octet-stream").Split(';')[0].Trim();

                // The source counts as reachable only when the manifest answers with an XML or
                // octet-stream type. An HTML reply, any other type or any exception gives false.
                if (ContentType.ToLower() == "text/xml" || ContentType.ToLower() == "application/xml" || ContentType.ToLower() == "application/octet-stream")
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (HWebResp != null)
                {
                    try
                    {
                        HWebResp.Close();
                    }
                    catch (Exception)
                    {
                    }
                    HWebResp = null;
                }
                if (HWebReq != null)
                {
                    HWebReq = null;
                }
            }
            return false;
        }

        public bool GetAutoDownloadFile()
        {
            XmlDocument XMLDOC = new XmlDocument();
            // With no resolver, DTDs and external entities in the downloaded manifest are not
            // fetched.
            XMLDOC.XmlResolver = null;
            WebRequest HWebReq = null;
            WebResponse HWebResp = null;
            try
            {
                if (_ServerUrl.IndexOf("\\") >= 0)
                {
                    HWebReq = WebRequest.Create(_ServerUrl + _DownloadInfoFileName);
                }
                else
                {
                    HWebReq = WebRequest.Create(new Uri(_ServerUrl + _DownloadInfoFileName));
                }
                HWebReq.Timeout = 5000;
                using (HWebResp = HWebReq.GetResponse())
                {
                    XMLDOC.Load(HWebResp.GetResponseStream());
                }
                HWebReq = null;
                HWebResp = null;
            }
            catch (Exception)
            {
                // A request or parse failure returns false and leaves the previous version, URL
                // and modules untouched.
                return false;
            }


            XmlElement RootElement = XMLDOC.DocumentElement;
            // Missing attributes give empty strings.
            _InternetVersion = RootElement.GetAttribute("Version");
            _InternetUrl = RootElement.GetAttribute("Url");

            _ModuleList.LoadXmlNodeList(RootElement.SelectNodes("Module"));

            SetAutoDownloadProcess();
            
            return true;
        }

        public bool CheckNewVersion()
        {
            // Uses the Version from the last manifest that loaded.
            return CheckNewVersion(_InternetVersion);
        }

        private bool CheckNewVersion(string In_Version)
        {
            string CurrentVersion = TGeneralAPI.GetVersion;
            if (CurrentVersion == In_Version)
            {
                return false;
            }

            string[] CurrentVersionStrArray = CurrentVersion.Split('.');
            int[] CurrentVersionIntArray = new int[CurrentVersionStrArray.Length];
            for (int i = 0; i < CurrentVersionIntArray.Length; i++)
            {
                CurrentVersionIntArray[i] = 0;
                try
                {
                    CurrentVersionIntArray[i] = int.Parse(CurrentVersionStrArray[i]);
                }
                catch (Exception)
                { }
            }

            string[] InternetVersionStrArray = In_Version.Split('.');
            int[] InternetVersionIntArray = new int[InternetVersionStrArray.Length];
            for (int i = 0; i < InternetVersionIntArray.Length; i++)
            {
                InternetVersionIntArray[i] = 0;
                try
                {
                    InternetVersionIntArray[i] = int.Parse(InternetVersionStrArray[i]);
                }
                catch (Exception)
                { }
            }

            for (int i = 0; i < CurrentVersionIntArray.Length; i++)
            {
                if ((InternetVersionIntArray.Length - 1) >= i)
                {
                    if (InternetVersionIntArray[i] > CurrentVersionIntArray[i])
                    {
                        return true;
                    }
                    if (InternetVersionIntArray[i] < CurrentVersionIntArray[i])
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public void AutoDownload()
        {
            string filepath = this.TempFolderPath;
            string ErrMessage = string.Empty;
            // Each item's result and error message are discarded, so one failure does not stop the
            // rest.
            foreach (TDownloadSetupItem DSetupItem in _DownloadSetupList)
            {
                DSetupItem.AutoDownload(filepath, out ErrMessage);
            }
        }

        public void AutoSetup()
        {
            string filepath = this.TempFolderPath;
            // Each installer is waited for before the next one starts, and launch failures are
            // ignored.
            foreach (TDownloadSetupItem DSetupItem in _DownloadSetupList)
            {
                DSetupItem.AutoSetup(filepath, true);
            }
        }

        #endregion
    }
}
