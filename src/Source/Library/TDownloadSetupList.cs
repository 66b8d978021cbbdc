/*
 * A typed ArrayList of download-setup items. It can be filled from an XML node list, building one
 * item per node in document order through each item's own LoadXmlNode.
 */
using System.Xml;

namespace LanraRio.Source.Library
{
    public class TDownloadSetupList : System.Collections.ArrayList
    {
        public new TDownloadSetupItem this[int index]
        {
            get
            {
                // An element of another type, such as one added through the untyped base Add,
                // reads back as null instead of throwing.
                if (base[index] is TDownloadSetupItem)
                    return (TDownloadSetupItem)base[index];
                return null;
            }
            set { base[index] = value; }
        }

        public int Add(TDownloadSetupItem value)
        {
            return base.Add(value);
        }


        public void LoadXmlNodeList(XmlNodeList In_Source)
        {
            if (In_Source == null)
                return;
            foreach (XmlNode Node in In_Source)
            {
                TDownloadSetupItem DSetupItem = new TDownloadSetupItem();
                DSetupItem.LoadXmlNode(Node);
                Add(DSetupItem);
            }
        }
    }
}
