/*
 * Holds one module read from XML: its name, its description text and a program list filled from
 * the module's ProgramList/Program children. TModuleList creates one of these per node and calls
 * LoadXmlNode on it.
 */
using System.Xml;

namespace LanraRio.Source.Library
{
    public class TModuleItem
    {
        #region 變數

        // 模組名稱
        private string _Name = string.Empty;

        private string _Description = string.Empty;

        // 該模組之程式清單
        private TProgramList _ProgramList = new TProgramList();
        #endregion

        #region 屬性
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

        /// <summary>
        /// There is no setter, so the list can only be changed in place.
        /// </summary>
        public TProgramList ProgramList
        {
            get { return _ProgramList; }
        }
        #endregion

        #region 函數
        public TModuleItem()
        { 
        }

        public void LoadXmlNode(XmlNode In_Source)
        {
            if (In_Source == null)
                return;

            // A missing child element leaves the field as an empty string rather than null.
            this.Name = In_Source.SelectSingleNode("Name") == null ? string.Empty : In_Source.SelectSingleNode("Name").InnerText;
            this.Description = In_Source.SelectSingleNode("Description") == null ? string.Empty : In_Source.SelectSingleNode("Description").InnerText;
            
            // Programs are appended without clearing, so loading twice into the same item
            // accumulates duplicates.
            _ProgramList.LoadXmlNodeList(In_Source.SelectNodes("ProgramList/Program"));
        }

        #endregion
    }
}
