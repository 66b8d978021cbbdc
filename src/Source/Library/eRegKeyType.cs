/*
 * Names the five Windows registry root keys, valued 0 to 4 in declaration order.
 */
namespace LanraRio.Source.Library
{
    /// <summary>
    /// 登錄檔根機碼類型
    /// </summary>
    public enum eRegKeyType
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS,
        HKEY_CURRENT_CONFIG
    }
}
