/*
 * Holds workflow retry and failure-email settings and persists them through custom serialization.
 * The public constructor sets three retries and no recipients, while the copy constructor
 * duplicates another instance. GetObjectData writes four named values, and the private constructor
 * reads them back by matching each stored entry's name, so the name constants tie both sides
 * together.
 */
namespace LORRIRIA.Workflows
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;

	using LORRIRIA.Email;

	[Serializable]
	public sealed class WorkflowSettings : ISerializable
	{
		// Serialization property names. Don't ever change these.
		private const string ActionRetryEnabledSerializationName = "IsActionRetryEnabled";

		private const string ActionRetryCountSerializationName = "ActionRetryCount";
		private const string FailureEmailEnabledSerializationName = "IsFailureEmailEnabled";
		private const string EmailListSerializationName = "EmailRecipients";

		private bool isActionRetryEnabled;
		private int actionRetryCount;

		private bool isFailureEmailEnabled;
		private IEnumerable<Contact> emailRecipients;

		/// <summary>
		/// Both flags stay false, and recipients start as an empty array rather than null, so
		/// callers can enumerate them straight away.
		/// </summary>
		public WorkflowSettings()
		{
			this.ActionRetryCount = 3; // The default number of retries.
			this.EmailRecipients = new Contact[0]; // An empty list.
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="copy">The object to copy from.</param>
		public WorkflowSettings(WorkflowSettings copy)
		{
			this.IsActionRetryEnabled = copy.IsActionRetryEnabled;
			this.ActionRetryCount = copy.ActionRetryCount;
			this.IsFailureEmailEnabled = copy.IsFailureEmailEnabled;
			// ToArray snapshots the sequence, so later changes to the source collection don't show
			// here, though the Contact objects are shared; a null list stays null.
			this.EmailRecipients = copy.EmailRecipients?.ToArray();
		}

		/// <summary>
		/// Walks the stored entries instead of asking for each name, so a missing entry leaves its
		/// member at the default instead of throwing, and unknown names are ignored. For example, a
		/// stream without ActionRetryCount gives 0, not 3, because the public constructor never
		/// runs.
		/// </summary>
		private WorkflowSettings(SerializationInfo info, StreamingContext context)
		{
			foreach (var serializationInfo in info)
			{
				switch (serializationInfo.Name)
				{
					case ActionRetryEnabledSerializationName:
						this.IsActionRetryEnabled = info.GetBoolean(serializationInfo.Name);
						break;

					case ActionRetryCountSerializationName:
						this.ActionRetryCount = info.GetInt32(serializationInfo.Name);
						break;

					case FailureEmailEnabledSerializationName:
						this.IsFailureEmailEnabled = info.GetBoolean(serializationInfo.Name);
						break;

					case EmailListSerializationName:
						// The stored object is cast back to IEnumerable<Contact>; a null written
						// by GetObjectData comes back null.
						this.EmailRecipients = (IEnumerable<Contact>)info.GetValue(serializationInfo.Name, typeof(IEnumerable<Contact>));
						break;
				}
			}
		}

		public bool IsActionRetryEnabled
		{
			get
			{
				return this.isActionRetryEnabled;
			}

			set
			{
				this.isActionRetryEnabled = value;
			}
		}

		/// <summary>
		/// No range check: zero or negative counts are stored as given.
		/// </summary>
		public int ActionRetryCount
		{
			get
			{
				return this.actionRetryCount;
			}

			set
			{
				this.actionRetryCount = value;
			}
		}

		public bool IsFailureEmailEnabled
		{
			get
			{
				return this.isFailureEmailEnabled;
			}

			set
			{
				this.isFailureEmailEnabled = value;
			}
		}

		public IEnumerable<Contact> EmailRecipients
		{
			get
			{
				return this.emailRecipients;
			}

			set
			{
				this.emailRecipients = value;
			}
		}

		/// <summary>
		/// Changing a name constant's text makes data saved earlier load with that member at its
		/// default.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			info.AddValue(ActionRetryEnabledSerializationName, this.IsActionRetryEnabled);
			info.AddValue(ActionRetryCountSerializationName, this.ActionRetryCount);
			info.AddValue(FailureEmailEnabledSerializationName, this.IsFailureEmailEnabled);
			// The sequence object itself is stored, so its runtime type and Contact must both be
			// serializable.
			info.AddValue(EmailListSerializationName, this.EmailRecipients);
		}
	}
}
