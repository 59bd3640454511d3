/*
 * Supplies this label's executable name, company code, cloud endpoints and legal notice as a
 * singleton PrivateLabelInfo subclass. GetCloudSettings collects fixed endpoint strings and passes
 * them positionally to a single CloudPrivateLabelInfo constructor, together with two flags and the
 * account and login detail types. Some of these strings are joined from a shared base through
 * Combine, and the rest are written out in full. GetLegalNotice returns a resource string.
 */
using System;
using LORRIRIA.PreferenceUI;
using LORRIRIA.Properties;

namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// Private Labeling information for Vellenix
    /// </summary>
    public sealed class VelleNixPrivateLabelInfo : PrivateLabelInfo
    {
        /// <summary>
        /// As in the other labels, the static constructor builds the only instance, and the private
        /// constructor prevents any other.
        /// </summary>
        private static readonly VelleNixPrivateLabelInfo instance;
        static VelleNixPrivateLabelInfo() { instance = new VelleNixPrivateLabelInfo(); }
        private VelleNixPrivateLabelInfo() { }
        /// <summary>
        /// Gets an instance of this class.
        /// </summary>
        public static VelleNixPrivateLabelInfo Instance
        {
            get { return instance; }
        }

        /// <inheritdoc />
        public override string ExeName
        {
            get { return "VelleNix 4"; }
        }

        /// <inheritdoc />
        public override string CompanyCode
        {
            get { return "LORRIRIA"; }
        }

        /// <inheritdoc />
        protected override CloudPrivateLabelInfo GetCloudSettings()
        {
            // Only privateLabelStartupUrl, privateLabelDataAccessUrl and
            // cloudProductionPrivateLabelStartupUrl are derived from baseUrl through Combine.
            // Every other endpoint is a literal, so changing baseUrl does not move them.
            var baseUrl = "https://cloud-prod.example/";
            var privateLabelStartupUrl = Combine(baseUrl, "Account/CreateVelleNix333");
            var privateLabelDataAccessUrl = Combine(baseUrl, "DataAccess/IndexVelleNix333");

            var cloudBaseUrl = baseUrl;
            var cloudPrivateLabelStartupUrl = "https://cloud-prod.example/Account/CreateVelleNix?ver=4";
            var cloudProductionPrivateLabelStartupUrl = Combine(cloudBaseUrl, "Account/Create?ver=4");
            var cloudPrivateLabelDataAccessUrl = "https://cloud-prod.example/";
            var cloudPrivateLabelDataAccessExternalLoginSuffix = "DataAccess/Index?ver=4";
            var previousCloudPrivateLabelDataAccess = "https://cloud-legacy.example/DataAccess/IndexVelleNix";
            var previousCloudPrivateLabelForgotPassword = "https://cloud-legacy.example/DataAccess/ForgotPassword";
            var previousCloudPrivateLabelForgotUsername = "https://cloud-legacy.example/DataAccess/ForgotPassword/Index";
            var cloudPrivateLabelOpenId = "https://cloud-legacy.example/OpenID/Home";
            var cloudPrivateLabelOpenIdProfile = "https://cloud-legacy.example/OpenID/Home/Profile";
            var cloudVellenixForgotPassword = "https://cloud-prod.example/Account/ForgotPasswordCloud";
            var cloudVellenixForgotUsername = "https://cloud-prod.example/ForgotUsername";
            var cloudPrivateLabelAdditionalUrl = "https://cloud-legacy.example/";
            var cloudPrivateLabelAdditionalLoginUrl = "https://cloud-prod.example/";

            // The arguments are positional, so their order must match the constructor's
            // parameters. cloudBaseUrl fills two positions, and the OpenID profile address comes
            // before the OpenID home address, the reverse of their declaration order above.
            return new CloudPrivateLabelInfo(true, true, cloudBaseUrl, privateLabelStartupUrl, privateLabelDataAccessUrl, cloudBaseUrl, cloudPrivateLabelStartupUrl, cloudProductionPrivateLabelStartupUrl, cloudPrivateLabelDataAccessUrl, cloudPrivateLabelDataAccessExternalLoginSuffix, cloudVellenixForgotPassword, cloudVellenixForgotUsername , previousCloudPrivateLabelDataAccess, previousCloudPrivateLabelForgotPassword, previousCloudPrivateLabelForgotUsername, cloudPrivateLabelAdditionalUrl, cloudPrivateLabelOpenIdProfile, cloudPrivateLabelOpenId, cloudPrivateLabelAdditionalLoginUrl, typeof(MTCloudAccountDetails), typeof(MTCloudLoginDetails));
        }

        /// <inheritdoc />
        protected override string GetLegalNotice()
        {
            // The legal notice is read from the Resources class on each call and is not cached
            // here.
            return Resources.LegalNoticeVelleNix;
        }
    }
}
