/*
 * Gives the tests a local HTTP server and shared helpers. TTestServer picks a free loopback port
 * and serves files added by name on a background thread. It honours open-ended Range requests
 * unless told to ignore them. TTestHelper makes a fresh temp folder while wiping the test registry
 * tree, writes AutoDownload.xml catalogs from program fragments and reaches private members by
 * reflection. It also runs Form_Main.Main with a timer that clicks a button, records and closes
 * message windows, and ends the message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

using LanraRio.Source.Forms;

// 視窗與目前資料夾為整個行程共用，測試依序執行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanraRio.Tests
{
    /// <summary>
    /// 測試用的本機下載伺服器(127.0.0.1)，支援 Range 續傳
    /// </summary>
    public class TTestServer : IDisposable
    {
        private HttpListener _Listener = new HttpListener();
        /// <summary>
        /// Maps a request path such as /A.exe to its content type and bytes.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, byte[]>> _Files = new Dictionary<string, KeyValuePair<string, byte[]>>();

        public string Url { get; private set; }

        // 不支援續傳：不理會 Range，一律傳回整個檔案
        public bool IsRangeIgnored { get; set; }

        public TTestServer()
        {
            // Binding to port 0 lets the system pick a free port, which is released again so
            // HttpListener can take it.
            TcpListener Port = new TcpListener(IPAddress.Loopback, 0);
            Port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)Port.LocalEndpoint).Port + "/";
            Port.Stop();
            _Listener.Prefixes.Add(Url);
            _Listener.Start();
            // A background thread does not keep the test process alive once the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Add(string In_Name, string In_ContentType, byte[] In_Data)
        {
            // Adding the same name again replaces the earlier file.
            _Files["/" + In_Name] = new KeyValuePair<string, byte[]>(In_ContentType, In_Data);
        }

        private void Serve()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext Context;
                // GetContext throws once Dispose closes the listener, which ends this thread.
                try { Context = _Listener.GetContext(); }
                catch (Exception) { return; }
                KeyValuePair<string, byte[]> File;
                if (!_Files.TryGetValue(Context.Request.Url.AbsolutePath, out File))
                {
                    // Unknown paths get 404 with no body.
                    Context.Response.StatusCode = 404;
                    Context.Response.Close();
                    continue;
                }
                int From = 0;
                string Range = Context.Request.Headers["Range"];
                if (Range != null && !IsRangeIgnored)
                {
                    // Only the form bytes=N- is parsed: bytes=3- gives From 3, so a 6-byte file
                    // sends its last 3 bytes with status 206.
                    From = int.Parse(Range.Substring(6).TrimEnd('-'));
                    Context.Response.StatusCode = 206;
                    // A start at or past the end, such as bytes=6- on a 6-byte file, is refused
                    // with 416 and no body.
                    if (From >= File.Value.Length)
                    {
                        Context.Response.StatusCode = 416;
                        Context.Response.Close();
                        continue;
                    }
                }
                Context.Response.ContentType = File.Key;
                Context.Response.ContentLength64 = File.Value.Length - From;
                // Write errors, such as the client closing early, are ignored so the loop keeps
                // serving.
                try { Context.Response.OutputStream.Write(File.Value, From, File.Value.Length - From); Context.Response.Close(); }
                catch (Exception) { }
            }
        }

        public void Dispose()
        {
            _Listener.Close();
        }
    }

    /// <summary>
    /// 測試共用函式
    /// </summary>
    public static class TTestHelper
    {
        public const string RegKey = "Software\\LanraRio.Tests";

        /// <summary>
        /// 建立空的暫存資料夾，並清除測試寫入的登錄機碼
        /// </summary>
        public static string NewFolder()
        {
            // The false argument makes a missing tree no error.
            Registry.CurrentUser.DeleteSubKeyTree(RegKey, false);
            // Each call gets its own GUID-named folder under the system temp path.
            string Folder = Path.Combine(Path.GetTempPath(), "LanraRio.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            return Folder;
        }

        /// <summary>
        /// 目錄中的一個程式，安裝紀錄在 HKEY_CURRENT_USER\Software\LanraRio.Tests\{ID}
        /// </summary>
        public static string Program(string In_ID, string In_Url, string In_Inner = "")
        {
            // RegKey is relative to HKEY_CURRENT_USER, while Parameter repeats it as one quoted
            // full key path. In_Inner goes inside the Program element, for required programs or
            // IDs.
            return "<Program><ID>" + In_ID + "</ID><Name>" + In_ID + "</Name><Description>" + In_ID + " 說明</Description>" +
                "<RegKeyType>HKEY_CURRENT_USER</RegKeyType><RegKey>" + RegKey + "\\" + In_ID + "</RegKey><Url>" + In_Url + "</Url>" +
                "<FileName>" + In_ID + ".exe</FileName><Parameter>\"HKEY_CURRENT_USER\\" + RegKey + "\\" + In_ID + "\"</Parameter><Size>4608</Size>" + In_Inner + "</Program>";
        }

        /// <summary>
        /// 在資料夾寫入 AutoDownload.xml，模組為 (名稱, 程式) 成對的字串
        /// </summary>
        public static void WriteCatalog(string In_Folder, string In_Version, params string[] In_Modules)
        {
            StringBuilder Xml = new StringBuilder("<AutoDownload Version=\"" + In_Version + "\" Url=\"http://127.0.0.1/new/\">");
            // Arguments come in name and program-list pairs, so the count must be even; with none,
            // the catalog has no modules.
            for (int i = 0; i < In_Modules.Length; i += 2)
            {
                Xml.Append("<Module><Name>" + In_Modules[i] + "</Name><Description>" + In_Modules[i] + " 說明</Description><ProgramList>" + In_Modules[i + 1] + "</ProgramList></Module>");
            }
            File.WriteAllText(Path.Combine(In_Folder, "AutoDownload.xml"), Xml.Append("</AutoDownload>").ToString());
        }

        public static object Field(object In_Form, string In_Name)
        {
            // Reads a private instance field by name; In_Form can be any object.
            return In_Form.GetType().GetField(In_Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(In_Form);
        }

        public static object Call(object In_Form, string In_Name, params object[] In_Args)
        {
            return In_Form.GetType().GetMethod(In_Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(In_Form, In_Args);
        }

        /// <summary>
        /// 以指令執行 Form_Main.Main，視窗開啟後(先執行 In_BeforeClick)按下 In_ButtonName；之後開啟的訊息視窗記下標題後關閉；傳回開啟的視窗
        /// </summary>
        public static Form RunMain(string In_Command, string In_ButtonName, out bool In_IsClosedByButton, Action<Form> In_BeforeClick = null, List<string> In_Messages = null)
        {
            Form Shown = null;
            bool IsExited = false;
            // A Windows Forms timer ticks on the UI thread once Main's message loop runs, so it
            // can touch the forms directly. It takes one step every 2 seconds.
            System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer();
            Timer.Interval = 2000;
            Timer.Tick += delegate
            {
                // First tick: take the main window, run the optional action and click the button.
                if (Shown == null)
                {
                    Shown = Application.OpenForms[0];
                    if (In_BeforeClick != null) In_BeforeClick(Shown);
                    ((Button)Field(Shown, In_ButtonName)).PerformClick();
                }
                else if (Application.OpenForms.Count > 1 && In_Messages != null)
                {
                    // Later ticks close one extra window per tick, recording its title, when a
                    // list is given.
                    In_Messages.Add(Application.OpenForms[1].Text);
                    Application.OpenForms[1].Close();
                }
                else
                {
                    // Nothing left to do: record that the timer, not the button, ended the run,
                    // and stop the message loop.
                    IsExited = true;
                    Application.ExitThread();
                }
            };
            // The static mode flags are reset so a command parsed in an earlier run does not carry
            // over.
            foreach (string Name in new string[] { "_HelpMode", "_DebugMode", "_ReCreate" })
            {
                typeof(Form_Main).GetField(Name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            }
            Timer.Start();
            // Main blocks in its message loop until the window closes or the timer calls
            // ExitThread.
            typeof(Form_Main).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[] { In_Command } });
            Timer.Dispose();
            // If the button's action ended the loop first, the timer never reached its exit
            // branch.
            In_IsClosedByButton = !IsExited;
            return Shown;
        }
    }
}
