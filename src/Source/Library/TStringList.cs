/*
 * A typed ArrayList of strings, used for the required-program ID lists. Its indexer returns null
 * for any element that is not a string.
 */
namespace LanraRio.Source.Library
{
    public class TStringList : System.Collections.ArrayList
    {
        public new string this[int index]
        {
            get
            {
                if (base[index] is string)
                    return (string)base[index];
                return null;
            }
            set { base[index] = value; }
        }
        public int Add(string value)
        {
            return base.Add(value);
        }
    }
}
