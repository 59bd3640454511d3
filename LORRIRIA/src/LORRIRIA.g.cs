namespace LORRIRIA
{
    public abstract class ResourceTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        
        private System.Windows.ResourceDictionary _resources;
        
        protected ResourceTemplateSelector()
        {
            this.Resources = new System.Windows.ResourceDictionary();
        }
        
        public System.Windows.ResourceDictionary Resources
        {
            get
            {
                return this._resources;
            }
            set
            {
                this._resources = value;
            }
        }
    }
}
