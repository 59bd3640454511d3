/*
 * Supplies one fixed set of labeling values through a single instance, which the static
 * constructor creates and Instance exposes. The private constructor fills the base-class
 * properties: company, contact, install directory, title, help file and splash screen. It also
 * turns on unlabeled-device support and sets CanImportMtb. The overrides provide the executable
 * name, company code, cloud settings and legal notice text.
 */
using VelleNix;

namespace LORRIRIA.PrivateLabel
{
	/// <summary>
	/// Labeling info for VelleNix's product line.
	/// </summary>
	public sealed class VelleNixPrivateLabelInfo : PrivateLabelInfo
	{
		/// <summary>
		/// Static construction builds the single instance once, before Instance is first read.
		/// </summary>
		static VelleNixPrivateLabelInfo()
		{
			VelleNixPrivateLabelInfo.instance = new VelleNixPrivateLabelInfo();
		}

		private static readonly VelleNixPrivateLabelInfo instance;

		/// <summary>
		/// The constructor is private so that Instance is the only way to obtain the object.
		/// </summary>
		private VelleNixPrivateLabelInfo()
		{
			this.CompanyName = "VelleNix";
			this.CompanyAddress = new Address("100 Sample Rd", string.Empty, "Springfield", "ST", "00000", "USA");
			this.Phone = "555.010.0100";
			this.Fax = "555.010.0101";
			this.WebsiteURL = "www.vendor.example";
			this.Email = "support@vendor.example";
			this.SupportUnlabeledDevices = true;
			this.DirectoryRelativePath = @"VelleNix\MonitoringTool";
			this.SoftwareTitle = "Monitoring Tool";
			this.HelpFileName = "VelleNix Monitoring Tool Software.chm";
			this.SplashScreenResourcePath = @"/MonitoringTool;component/Images/PRIRONOR-Headers-MM.png";
            this.CanImportMtb = true;
		}

		public static VelleNixPrivateLabelInfo Instance
		{
			get { return VelleNixPrivateLabelInfo.instance; }
		}

		#region Private Label Overrides

		public override string ExeName
		{
			get { return "MonitoringTool"; }
		}

		public override string CompanyCode
		{
			get { return "LORRIRIA"; }
		}

		#endregion

		#region Cloud Settings

		/// <summary>
		/// The signup, forgot-password and account addresses come from passing the base and a
		/// relative path to Combine. The summary address reuses the base, and the learn-more
		/// address is a literal. Both flags are true, so CanDownloadData reports true. The two
		/// remove-icon arguments share one path. The final two types assign the account details
		/// control to the logged-in state and the login details control to the logged-out state.
		/// </summary>
		protected override CloudPrivateLabelInfo GetCloudSettings()
		{
			string url = "https://cloud.vendor.example";
			string signupUrl = Combine(url, "Register/SignUp");
			string forgotPasswordUrl = Combine(url, "Account/ForgotPasswordEmail");
			string summaryUrl = url;
			string learnMoreUrl = "https://cloud.vendor.example/Mapping";
			string accountUrl = Combine(url, "User");

			return new CloudPrivateLabelInfo(true, true, url,
				signupUrl, forgotPasswordUrl, summaryUrl, learnMoreUrl, accountUrl,
				"pack://application:,,,/MonitoringTool;component/Images/cloud_account.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_account_add.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_account_remove.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_account_remove.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_small_no_error.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_download.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_download_small.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_small_no_error_inactive.png",
				"pack://application:,,,/MonitoringTool;component/Images/cloud_small_no_error.png",
				"pack://application:,,,/MonitoringTool;component/Images/Cloud-Logo.png",
				typeof(LORRIRIA.PreferenceUI.MTCloudAccountDetails), typeof(LORRIRIA.PreferenceUI.MTCloudLoginDetails));
		}

		#endregion

		#region Dynamic Help

		/// <summary>
		/// Returns the notice text from the project's resources rather than from inline text.
		/// </summary>
		protected override string GetLegalNotice()
		{
			return Properties.Resources.LegalNoticeVelleNix;
		}

		#endregion
	}
}
