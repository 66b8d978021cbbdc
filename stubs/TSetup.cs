// 替身安裝程式(stand-in)：取代下載伺服器上真正的安裝檔，只把安裝紀錄寫入參數所指定的登錄機碼
using Microsoft.Win32;

namespace LanraRio.Stubs
{
    /// <summary>
    /// 替身安裝程式
    /// </summary>
    public class TSetup
    {
        /// <summary>
        /// 寫入安裝紀錄，讓安裝程式下次啟動時將此程式顯示為(已安裝)
        /// </summary>
        /// <param name="args">args[0]：完整機碼(如 HKEY_CURRENT_USER\Software\LanraRio\Editor)；args[1]：機碼值名稱(可省略)</param>
        public static void Main(string[] args)
        {
            Registry.SetValue(args[0], args.Length > 1 ? args[1] : string.Empty, "1");
        }
    }
}
