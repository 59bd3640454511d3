namespace LORRIRIA.PrivateLabel
{
	public static class PrivateLabel
	{
		static PrivateLabel()
		{
			// Every reader of LabelingInformation gets the VelleNix label, and this assignment is
			// what selects it.
			info = VelleNixPrivateLabelInfo.Instance;
		}

		private static PrivateLabelInfo info;

		/// <summary>
		/// Contains all labeling information for the application.
		/// </summary>
		public static PrivateLabelInfo LabelingInformation
		{
			get { return info; }
		}
	}
}
