/*
 * A typed ArrayList of programs with lookup by ID. LoadXmlNodeList appends one TProgramItem per
 * node, and GetIndexOf and GetProgramOf scan linearly for the first entry whose ID matches.
 */
using System.Xml;

namespace LanraRio.Source.Library
{
    public class TProgramList : System.Collections.ArrayList
    {
        public new TProgramItem this[int index]
        {
            get
            {
                if (base[index] is TProgramItem)
                    return (TProgramItem)base[index];
                return null;
            }
            set { base[index] = value; }
        }

        public int Add(TProgramItem value)
        {
            return base.Add(value);
        }

        public int GetIndexOf(string In_ID)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // This is an ordinal comparison, so case matters, and with duplicate IDs the
                // lowest index wins. Programs without a main item have an empty ID, so searching
                // for an empty string finds them.
                if (this[i].ID == In_ID)
                    return i;
            }
            return -1;
        }

        public TProgramItem GetProgramOf(string In_ID)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ID == In_ID)
                    return this[i];
            }
            // Returns null when nothing matches, where GetIndexOf returns -1.
            return null;
        }

        public void LoadXmlNodeList(XmlNodeList In_Source)
        {
            if (In_Source == null)
                return;
            foreach (XmlNode Node in In_Source)
            {
                TProgramItem PItem = new TProgramItem();
                PItem.LoadXmlNode(Node);
                this.Add(PItem);
            }
        }
    }
}
