/*
 * Describes one downloadable installer and does three jobs with it: it checks the registry to see
 * whether it is already installed, downloads it into a folder and launches it. Setting RegKeyType,
 * RegKey, RegKeyValue or IsCheck through their properties re-runs the registry lookup, so IsSetup
 * reflects the last such change. LoadXmlNode fills the item through those same setters.
 * AutoDownload reuses a matching file already in the folder; otherwise it streams into a .tmp
 * file, appending when one already exists, checks the result and renames it. AutoSetup then runs
 * the saved file with Parameter, and progress goes through the optional callback.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace LanraRio.Source.Library
{
    /// <summary>
    /// Receives the bytes written so far and the expected total. The total is Size, or the server's
    /// Content-Length when that parses; a reused existing file reports Size for both values.
    /// </summary>
    public delegate void dAutoDownloadProcess(long In_CurrentByte, long In_TotalByte);

    public class TDownloadSetupItem
    {
        private string _ID = string.Empty;
        private string _Name = string.Empty;
        private string _Description = string.Empty;
        private eRegKeyType _RegKeyType = eRegKeyType.HKEY_LOCAL_MACHINE;
        private string _RegKey = string.Empty;
        private string _RegKeyValue = string.Empty;
        /// <summary>
        /// Cached result of CheckIsSetup. It is recomputed only when a registry-related setter
        /// changes its value, so later registry changes are not reflected until then.
        /// </summary>
        private bool _IsSetup = false;
        /// <summary>
        /// When false, CheckIsSetup skips the registry and reports the item as not installed.
        /// </summary>
        private bool _IsCheck = true;
        private string _Url = string.Empty;
        private string _FileName = string.Empty;
        private string _Parameter = string.Empty;
        private long _Size = 0;
        /// <summary>
        /// Milliseconds, applied to both web requests made by AutoDownload.
        /// </summary>
        private int _TimeOut = 30000;
        /// <summary>
        /// Hex digest compared case-insensitively with GetFileHash; an empty value turns the hash
        /// check off.
        /// </summary>
        private string _MD5 = string.Empty;

        private dAutoDownloadProcess _AutoDownloadProcess = null;

        #region 屬性

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public eRegKeyType RegKeyType
        {
            get { return _RegKeyType; }
            set
            {
                // Each of these setters re-runs the registry lookup only when the value actually
                // changes, so assigning the same value does nothing.
                if (_RegKeyType != value)
                {
                    _RegKeyType = value;
                    CheckIsSetup();
                }
            }
        }

        public string RegKey
        {
            get { return _RegKey; }
            set
            {
                if (_RegKey != value)
                {
                    _RegKey = value;
                    CheckIsSetup();
                }
            }
        }

        public string RegKeyValue
        {
            get { return _RegKeyValue; }
            set
            {
                if (_RegKeyValue != value)
                {
                    _RegKeyValue = value;
                    CheckIsSetup();
                }
            }
        }

        public bool IsSetup
        {
            get
            {
                return _IsSetup;
            }
        }

        public bool IsCheck
        {
            get { return _IsCheck; }
            set
            {
                if (_IsCheck != value)
                {
                    _IsCheck = value;
                    CheckIsSetup();
                }
            }
        }

        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        public string Parameter
        {
            get { return _Parameter; }
            set { _Parameter = value; }
        }

        public long Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        public string SizeString
        {
            // Formatted by TGeneralAPI.FormatBytes; for example, a Size of 1536 gives "1.5 KB".
            get { return TGeneralAPI.FormatBytes(_Size); }
        }

        public int TimeOut
        {
            get { return _TimeOut; }
            // Zero or negative values are ignored and the previous timeout stays.
            set { if (value > 0) _TimeOut = value; }
        }

        public string MD5
        {
            get { return _MD5; }
            set { _MD5 = value; }
        }

        /// <summary>
        /// Write-only; TWebDownloadAppInfo pushes its own callback into each item through this.
        /// </summary>
        public dAutoDownloadProcess AutoDownloadProcess
        {
            set { _AutoDownloadProcess = value; }
        }

        #endregion

        #region 函數


        public TDownloadSetupItem()
        {
        }

        // 讀取XML
        public void LoadXmlNode(XmlNode In_Source)
        {
            // A null node leaves every field as it was.
            if (In_Source == null)
                return;

            // Missing child elements become empty strings. The values go through the property
            // setters, so the registry fields trigger CheckIsSetup.
            this.ID = In_Source.SelectSingleNode("ID") == null ? string.Empty : In_Source.SelectSingleNode("ID").InnerText;
            this.Name = In_Source.SelectSingleNode("Name") == null ? string.Empty : In_Source.SelectSingleNode("Name").InnerText;
            this.Description = In_Source.SelectSingleNode("Description") == null ? string.Empty : In_Source.SelectSingleNode("Description").InnerText;
            // A missing RegKeyType element keeps the current hive. SetRegKeyType does not re-run
            // the registry check, so a new hive only counts once RegKey or RegKeyValue below
            // change.
            if (In_Source.SelectSingleNode("RegKeyType") != null)
            {
                SetRegKeyType(In_Source.SelectSingleNode("RegKeyType").InnerText);
            }
            this.RegKey = In_Source.SelectSingleNode("RegKey") == null ? string.Empty : In_Source.SelectSingleNode("RegKey").InnerText;
            this.RegKeyValue = In_Source.SelectSingleNode("RegKeyValue") == null ? string.Empty : In_Source.SelectSingleNode("RegKeyValue").InnerText;
            // Only the exact text "0" turns checking off. Any other text, or no element at all,
            // leaves IsCheck as it was, which is true by default.
            if (In_Source.SelectSingleNode("IsCheck") != null)
            {
                if (In_Source.SelectSingleNode("IsCheck").InnerText == "0")
                {
                    this.IsCheck = false;
                }
            }
            this.Url = In_Source.SelectSingleNode("Url") == null ? string.Empty : In_Source.SelectSingleNode("Url").InnerText;
            this.FileName = In_Source.SelectSingleNode("FileName") == null ? string.Empty : In_Source.SelectSingleNode("FileName").InnerText;
            this.Parameter = In_Source.SelectSingleNode("Parameter") == null ? string.Empty : In_Source.SelectSingleNode("Parameter").InnerText;
            this.MD5 = In_Source.SelectSingleNode("MD5") == null ? string.Empty : In_Source.SelectSingleNode("MD5").InnerText;

            // A missing or unparsable Size becomes 0, which AutoDownload treats as unknown unless
            // the server reports a Content-Length.
            long LSize = 0;
            if (In_Source.SelectSingleNode("Size") != null)
            {
                try
                {
                    LSize = long.Parse(In_Source.SelectSingleNode("Size").InnerText);
                }
                catch (Exception)
                { }
            }
            this.Size = LSize;
        }

        public void SetRegKeyType(string In_RegKeyType)
        {
            // Matching is case-insensitive, and an unrecognised name leaves the current hive
            // unchanged. The field is written directly, which bypasses the RegKeyType setter and
            // its registry check.
            In_RegKeyType = In_RegKeyType.ToUpper();
            switch (In_RegKeyType)
            {
                case "HKEY_CLASSES_ROOT":
                    _RegKeyType = eRegKeyType.HKEY_CLASSES_ROOT;
                    break;
                case "HKEY_CURRENT_USER":
                    _RegKeyType = eRegKeyType.HKEY_CURRENT_USER;
                    break;
                case "HKEY_LOCAL_MACHINE":
                    _RegKeyType = eRegKeyType.HKEY_LOCAL_MACHINE;
                    break;
                case "HKEY_USERS":
                    _RegKeyType = eRegKeyType.HKEY_USERS;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    _RegKeyType = eRegKeyType.HKEY_CURRENT_CONFIG;
                    break;
                default:
                    break;
            }
        }

        #region 供父類別使用函式

        /// <summary>
        /// Returns true when a verified file ends up at In_SavePath\FileName, whether reused or
        /// freshly downloaded. Otherwise it returns false and describes the problem in
        /// In_ErrorMessage.
        /// </summary>
        public bool AutoDownload(string In_SavePath, out string In_ErrorMessage)
        {
            In_ErrorMessage = string.Empty;
            // The save folder is created on demand, and a failure to create it ends the call.
            if (!Directory.Exists(In_SavePath))
            {
                try
                {
                    Directory.CreateDirectory(In_SavePath);
                }
                catch (Exception Err)
                {
                    In_ErrorMessage = "建立暫存資料夾時發生不可預期的錯誤！\r\n錯誤訊息：" + Err.Message;
                    return false;
                }
            }

            long LTotalSize = this.Size;

            string CheckContentType = string.Empty;
            HttpWebRequest HWebReq = null;
            HttpWebResponse HWebResp = null;
            // This first request only reads headers: Content-Type for the HTML check, and
            // Content-Length to replace Size as the expected total. Its body is never read, and
            // the response is closed in finally.
            try
            {
                HWebReq = (HttpWebRequest)WebRequest.Create(new Uri(this.Url));
                HWebReq.Timeout = _TimeOut;
                HWebResp = (HttpWebResponse)HWebReq.GetResponse();
                CheckContentType = HWebResp.Headers["Content-Type"];
                try
                {
                    // A missing or non-numeric Content-Length keeps Size as the total.
                    LTotalSize = long.Parse(HWebResp.Headers["Content-Length"]);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception Err)
            {
                In_ErrorMessage = "取得下載檔案時發生不可預期的錯誤！\r\n錯誤訊息：" + Err.Message;
                return false;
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
                }
                HWebResp = null;
                HWebReq = null;
            }

            // A Content-Type containing text/html, in any letter case, is rejected before any file
            // is touched.
            if (!string.IsNullOrEmpty(CheckContentType) && CheckContentType.ToLower().IndexOf("text/html") >= 0)
            {
                In_ErrorMessage = "取得下載檔案時發生不可預期的錯誤！";
                return false;
            }

            bool IsExistFile = false;
            // An existing final file is reused only if its MD5 matches (when MD5 is set) and, when
            // a total is known, its length equals that total. Otherwise it is deleted and
            // downloaded again.
            if (File.Exists(Path.Combine(In_SavePath, this.FileName)))
            {
                // 讀取檔案大小
                long LSize = 0;
                using (FileStream FS = new FileStream(Path.Combine(In_SavePath, this.FileName), FileMode.Open))
                {
                    LSize = FS.Length;
                    FS.Close();
                }
                if ((this.MD5 != "" && !TGeneralAPI.VerifyMD5(this.MD5, Path.Combine(In_SavePath, this.FileName))) || (LTotalSize > 0 && LSize != LTotalSize))
                {
                    try
                    {
                        File.Delete(Path.Combine(In_SavePath, this.FileName));
                    }
                    catch (Exception)
                    {
                        In_ErrorMessage = "刪除暫存檔案時發生不可預期的錯誤！";
                        return false;
                    }
                }
                else
                {
                    IsExistFile = true;
                    if (_AutoDownloadProcess != null)
                    {
                        // Reports completion with Size for both values rather than the server's
                        // length.
                        _AutoDownloadProcess(this._Size, this._Size);
                    }
                }
            }



            if (!IsExistFile)
            {
                FileStream FileStream = null;
                try
                {
                    // The partial download sits beside the target with its extension replaced by
                    // .tmp: setup.exe becomes setup.tmp, and a name with no extension simply gains
                    // .tmp.
                    string LTempFileName = this.FileName;
                    if (Path.GetExtension(this.FileName) != "")
                    {
                        LTempFileName = LTempFileName.Substring(0, (LTempFileName.LastIndexOf('.')));
                    }
                    LTempFileName += ".tmp";

                    long LFileSize = 0;
                    // An existing .tmp file is resumed: the stream is positioned at its end, and
                    // the request asks for bytes from that offset onwards.
                    if (File.Exists(Path.Combine(In_SavePath, LTempFileName)))
                    {
                        FileStream = File.OpenWrite(Path.Combine(In_SavePath, LTempFileName));
                        LFileSize = FileStream.Length;
                        FileStream.Seek(LFileSize, SeekOrigin.Current);
                    }
                    else
                    {
                        FileStream = new FileStream(Path.Combine(In_SavePath, LTempFileName), FileMode.Create);
                    }

                    HWebReq = (HttpWebRequest)WebRequest.Create(new Uri(this.Url));
                    HWebReq.Timeout = _TimeOut;
                    if (LFileSize > 0)
                    {
                        HWebReq.AddRange((int)LFileSize);
                    }
                    HWebResp = (HttpWebResponse)HWebReq.GetResponse();
                    // Only a 206 reply is appended to. LFileSize is reset as well, so the progress
                    // count also starts from zero.
                    if (LFileSize > 0 && HWebResp.StatusCode != HttpStatusCode.PartialContent)
                    {
                        // 伺服器不支援續傳，傳回整個檔案時由頭重新寫入
                        FileStream.SetLength(0);
                        LFileSize = 0;
                    }

                    Stream WebStream = HWebResp.GetResponseStream();
                    byte[] buffer = new byte[1024 * 8];
                    int byteSize = 0;
                    // Counting starts at the resumed offset, so progress and the final size check
                    // cover the whole file. For example, 400 bytes on disk plus 600 received gives
                    // 1000, matching a Content-Length of 1000 from the unranged first request.
                    long LReadByte = LFileSize;
                    do
                    {
                        // Reads in 8 KB chunks until the stream returns 0, calling the callback
                        // after every chunk written.
                        byteSize = WebStream.Read(buffer, 0, buffer.Length);
                        if (byteSize > 0)
                        {
                            FileStream.Write(buffer, 0, byteSize);
                            LReadByte += byteSize;
                            if (_AutoDownloadProcess != null)
                            {
                                _AutoDownloadProcess(LReadByte, LTotalSize);
                            }
                        }
                    }
                    while (byteSize > 0);


                    // The temp file is closed here so that VerifyMD5 and File.Move can open it;
                    // the Close in finally then has no further effect.
                    FileStream.Close();
                    HWebResp.Close();
                    WebStream = null;
                    HWebResp = null;
                    HWebReq = null;

                    bool LIsDownloadSuccess = true;
                    // MD5 is checked first. The size check runs only when the hash passed, and it
                    // only catches files that are too short, not files longer than the total.
                    if (this.MD5 != "" && !TGeneralAPI.VerifyMD5(this.MD5, Path.Combine(In_SavePath, LTempFileName)))
                    {
                        In_ErrorMessage = "下載的檔案(" + this.FileName + ")與伺服器的MD5驗證不相符！";
                        LIsDownloadSuccess = false;
                    }
                    if (LIsDownloadSuccess && LTotalSize > 0 && LReadByte < LTotalSize)
                    {
                        In_ErrorMessage = "下載的檔案(" + this.FileName + ")大小不完整，請重新再試一次！";
                        LIsDownloadSuccess = false;
                    }
                    if (LIsDownloadSuccess)
                    {
                        try
                        {
                            // The target name is free at this point because a mismatched final
                            // file was deleted above.
                            File.Move(Path.Combine(In_SavePath, LTempFileName), Path.Combine(In_SavePath, this.FileName));
                        }
                        catch (Exception)
                        {
                            In_ErrorMessage = "檔案下載完成儲存時發生不可預期的錯誤！";
                            return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // A failed verification discards the temp file, so the next call
                            // downloads from scratch instead of resuming. If the delete fails, its
                            // message replaces the verification message.
                            File.Delete(Path.Combine(In_SavePath, LTempFileName));
                        }
                        catch (Exception)
                        {
                            In_ErrorMessage = "刪除暫存檔案時發生不可預期的錯誤！";
                        }
                        return false;
                    }
                }
                catch (Exception Err)
                {
                    // Exceptions during the transfer leave the .tmp file in place, so a later call
                    // resumes from it.
                    In_ErrorMessage = "下載過程中發生不可預期的錯誤，請重新再試一次！\r\n錯誤訊息：" + Err.Message;
                    return false;
                }
                finally
                {
                    if (FileStream != null)
                    {
                        FileStream.Close();
                    }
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
            }
            return true;
        }

        /// <summary>
        /// Starts In_SetupPath\FileName with Parameter as its arguments, optionally blocking until
        /// it exits. A false result means only that starting or waiting threw; the exit code is not
        /// read.
        /// </summary>
        public bool AutoSetup(string In_SetupPath, bool In_IsWaitForExit)
        {
            bool ret = true;
            Process P = new Process();
            try
            {
                P.StartInfo.FileName = Path.Combine(In_SetupPath, this.FileName);
                P.StartInfo.Arguments = this.Parameter;
                P.Start();
                if (In_IsWaitForExit)
                {
                    P.WaitForExit();
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        #endregion

        #region 內部函式

        private void CheckIsSetup()
        {
            // With checking off, the item always reports itself as not installed.
            if (!_IsCheck)
            {
                _IsSetup = false;
                return;
            }

            RegistryKey Key = null;
            // Hive values outside the listed cases fall back to HKEY_LOCAL_MACHINE.
            switch (_RegKeyType)
            {
                case eRegKeyType.HKEY_CLASSES_ROOT:
                    Key = Registry.ClassesRoot;
                    break;
                case eRegKeyType.HKEY_CURRENT_USER:
                    Key = Registry.CurrentUser;
                    break;
                case eRegKeyType.HKEY_LOCAL_MACHINE:
                    Key = Registry.LocalMachine;
                    break;
                case eRegKeyType.HKEY_USERS:
                    Key = Registry.Users;
                    break;
                case eRegKeyType.HKEY_CURRENT_CONFIG:
                    Key = Registry.CurrentConfig;
                    break;
                default:
                    Key = Registry.LocalMachine;
                    break;
            }
            // The item counts as installed when the subkey exists and either RegKeyValue is empty
            // or a value of that name is present under it.
            RegistryKey SubKey = Key.OpenSubKey(_RegKey);
            if (SubKey != null)
            {
                if (_RegKeyValue == string.Empty)
                {
                    _IsSetup = true;
                    return;
                }
                _IsSetup = SubKey.GetValue(_RegKeyValue) == null ? false : true;
                return;
            }
            _IsSetup = false;
        }

        #endregion

        #endregion
    }
}
