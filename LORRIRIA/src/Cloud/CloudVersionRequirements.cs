namespace LORRIRIA.Cloud
{
    /// <summary>
    /// Company is read from an XML attribute, while Standard and Secure are serialized as child
    /// elements, since they carry no attribute mapping.
    /// </summary>
    public class CloudVersionRequirements
    {
        private string _Company;
        /// <summary>
        /// Gets or sets the company this requirement applies to.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Company")]
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        private SoftwareVersionRequirements _Standard;
        /// <summary>
        /// Gets or sets the software version requirement for PRIRONOR.
        /// </summary>
        public SoftwareVersionRequirements Standard
        {
            get { return _Standard; }
            set { _Standard = value; }
        }

        private SoftwareVersionRequirements _Secure;
        /// <summary>
        /// Gets or sets the software version requirement for PRIRONOR Secure.
        /// </summary>
        public SoftwareVersionRequirements Secure
        {
            get { return _Secure; }
            set { _Secure = value; }
        }
    }
    /// <summary>
    /// MinimumVersion is kept as the raw attribute string and is not parsed into a version here.
    /// </summary>
    public class SoftwareVersionRequirements
    {
        private string _MinimumVersion;
        /// <summary>
        /// Gets the minimum version of the software required.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("MinimumVersion")]
        public string MinimumVersion
        {
            get { return _MinimumVersion; }
            set { _MinimumVersion = value; }
        }
    }
}
