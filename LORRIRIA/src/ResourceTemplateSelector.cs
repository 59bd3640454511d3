/*
 * Abstract base for data template selectors that carries a resource dictionary, starting with an
 * empty one that callers may replace.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public abstract class ResourceTemplateSelector : DataTemplateSelector
    {
        private ResourceDictionary _res;
        protected ResourceTemplateSelector()
        {
            Resources = new ResourceDictionary();
        }

        public ResourceDictionary Resources
        {
            get { return _res; }
            set { _res = value; }
        }
    }
}
