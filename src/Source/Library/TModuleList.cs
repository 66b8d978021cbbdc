/*
 * A typed ArrayList of modules. It builds one TModuleItem per XML node, and each module then loads
 * its own program list.
 */
using System.Xml;

namespace LanraRio.Source.Library
{
    public class TModuleList : System.Collections.ArrayList
    {
        public new TModuleItem this[int index]
        {
            get
            {
                // Entries of another type read back as null, so callers must check for null.
                if (base[index] is TModuleItem)
                    return (TModuleItem)base[index];
                return null;
            }
            set { base[index] = value; }
        }

        public int Add(TModuleItem value)
        {
            return base.Add(value);
        }

        public void LoadXmlNodeList(XmlNodeList In_Source)
        {
            if (In_Source == null)
                return;

            foreach (XmlNode Node in In_Source)
            {
                TModuleItem MItem = new TModuleItem();
                MItem.LoadXmlNode(Node);
                Add(MItem);
            }
        }
    }
}
