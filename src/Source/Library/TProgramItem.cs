/*
 * Describes one program: its own download-setup item, which also supplies its ID, plus the IDs and
 * download-setup items of what it requires. LoadXmlNode reads the main item from the program node
 * itself. It then reads the RequiredID/ID texts into the string list and the
 * RequiredProgram/Program nodes into the setup list. TProgramList builds these items and matches
 * them by ID.
 */
using System.Xml;

namespace LanraRio.Source.Library
{
    public class TProgramItem
    {
        // 個別程式資訊
        private TDownloadSetupItem _MainDownloadSetupItem = new TDownloadSetupItem();

        // 該個別程式需要安裝之環境
        private TStringList _RequiredIDList = new TStringList();
        private TDownloadSetupList _RequiredDownloadSetupList = new TDownloadSetupList();

        #region 屬性
        public TDownloadSetupItem MainDownloadSetupItem
        {
            get { return _MainDownloadSetupItem; }
            set {
                // Setting null is allowed and makes ID report an empty string. LoadXmlNode still
                // needs a non-null main item, since it calls into it directly.
                if (_MainDownloadSetupItem != null)
                {
                    _MainDownloadSetupItem = null;
                }
                _MainDownloadSetupItem = value;
            }
        }

        public TStringList RequiredIDList
        {
            get { return _RequiredIDList; }
        }

        public TDownloadSetupList RequiredDownloadSetupList
        {
            get { return _RequiredDownloadSetupList; }
        }

        public string ID
        {
            get { 
                if (_MainDownloadSetupItem != null)
                {
                    return _MainDownloadSetupItem.ID;
                }
                return string.Empty;
            }
        }
        #endregion

        #region 函數
        public TProgramItem()
        {
        }

        /// <summary>
        /// Uses the caller's item as the main item instead of a fresh one.
        /// </summary>
        public TProgramItem(TDownloadSetupItem In_MainDownloadSetupItem)
        {
            _MainDownloadSetupItem = In_MainDownloadSetupItem;
        }

        public void LoadXmlNode(XmlNode In_Source)
        {
            if (In_Source == null)
                return;

            _MainDownloadSetupItem.LoadXmlNode(In_Source);

            XmlNodeList ReqIDNodeList = In_Source.SelectNodes("RequiredID/ID");
            // Each ID text is appended as it stands, and existing entries are kept, so repeated
            // loads accumulate.
            if (ReqIDNodeList != null && ReqIDNodeList.Count > 0)
            {
                foreach (XmlNode Node in ReqIDNodeList)
                {
                    _RequiredIDList.Add(Node.InnerText);
                }
            }

            _RequiredDownloadSetupList.LoadXmlNodeList(In_Source.SelectNodes("RequiredProgram/Program"));
        }
        #endregion
    }
}
