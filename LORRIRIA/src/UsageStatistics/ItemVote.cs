/*
 * Pairs a name with an integer count, written as the XML attributes Name and Count; the setters
 * store any value unchanged.
 */
using System.Xml.Serialization;

namespace LORRIRIA.UsageStatistics
{
    public class ItemVote
    {
        private string name;

        [XmlAttribute("Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private int count;

        [XmlAttribute("Count")]
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}
