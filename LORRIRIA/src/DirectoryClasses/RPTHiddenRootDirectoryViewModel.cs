/*
 * Report folder node that acts as the top of its hierarchy: it reuses all RPTDirectoryViewModel
 * behaviour but fixes its icon and reports itself as root.
 */
using System;
using LORRIRIA.Database;
using LORRIRIA.Properties;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTHiddenRootDirectoryViewModel : RPTDirectoryViewModel
    {
        #region Constructor
        public RPTHiddenRootDirectoryViewModel(RPTDirectory directory, RPTDirectoryViewModel parent)
            : base(directory, parent)
        {
        }
        #endregion

        #region Protected override Functions
        protected override Uri IconURI
        {
            get
            {
                return new Uri(gb.A(1023684110), UriKind.Absolute);
            }
        }
        #endregion

        #region Public Overrides
        /// <summary>
        /// Always true, whatever parent was passed to the constructor.
        /// </summary>
        public override bool IsRoot
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
