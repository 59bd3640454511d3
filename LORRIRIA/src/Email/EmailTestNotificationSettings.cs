/*
 * Holds the settings for automated email sending tests (whether auto testing is on, the interval
 * and its unit, and the recipient contacts) and round-trips them through the ISerializable
 * pattern. GetObjectData writes four named entries. The private constructor walks the stored
 * entries and restores each property by matching the same name constants, so those constants are
 * the contract between writing and reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA.Email
{
    /// <summary>
    /// Provides settings regarding email sending tests
    /// </summary>
    [Serializable]
    public sealed class EmailTestNotificationSettings : ISerializable
    {
        /// <summary>
        /// Entry names shared by GetObjectData and the deserialization constructor. Renaming one
        /// means data written under the old name is silently skipped by the default case when read
        /// back.
        /// </summary>
        private const string AutoTestEnabledSerializationName = "IsAutoTestEnabled";
        private const string TestIntervalSerializationName = "TestInterval";
        private const string RecipientsSerializationName = "Recipients";
        private const string TestIntervalTypeSerializationName = "TestIntervalType";

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailTestNotificationSettings"/> class
        /// </summary>
        public EmailTestNotificationSettings()
        {
            // Defaults are a 30-minute interval expressed in minutes, auto test off (bool default
            // false), and an empty recipient sequence rather than null.
            TestInterval = TimeSpan.FromMinutes(30);
            TestIntervalType = EmailTestIntervalType.Minutes;
            Recipients = Enumerable.Empty<Contact>();
        }

        /// <summary>
        /// The formatter calls this when deserializing. It does not chain to the public
        /// constructor, so a property whose entry is absent keeps its type default: false,
        /// TimeSpan.Zero, the enum's zero value, or null Recipients.
        /// </summary>
        private EmailTestNotificationSettings(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator serializationEnumerator = info.GetEnumerator();

            // Iterating the stored entries, instead of asking for each name directly, tolerates
            // missing entries, since GetValue throws for a name that is not present.
            while (serializationEnumerator.MoveNext())
            {
                SerializationEntry serializationValue = serializationEnumerator.Current;

                switch (serializationValue.Name)
                {
                    case AutoTestEnabledSerializationName:
                        IsAutoTestEnabled = info.GetBoolean(serializationValue.Name);
                        break;
                    case TestIntervalSerializationName:
                        TestInterval = (TimeSpan)info.GetValue(serializationValue.Name, typeof(TimeSpan));
                        break;
                    case TestIntervalTypeSerializationName:
                        TestIntervalType = (EmailTestIntervalType)info.GetValue(serializationValue.Name, typeof(EmailTestIntervalType));
                        break;
                    case RecipientsSerializationName:
                        Recipients = (IEnumerable<Contact>)info.GetValue(serializationValue.Name, typeof(IEnumerable<Contact>));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the auto test is enabled
        /// </summary>
        public bool IsAutoTestEnabled { get; set; }

        /// <summary>
        /// Gets the interval for testing
        /// </summary>
        public TimeSpan TestInterval { get; set; }

        /// <summary>
        /// Gets the interval type for testing
        /// </summary>
        public EmailTestIntervalType TestIntervalType { get; set; }

        /// <summary>
        /// Gets who should be recipients of testing emails
        /// </summary>
        public IEnumerable<Contact> Recipients { get; set; }

        /// <inheritdoc/>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue(AutoTestEnabledSerializationName, IsAutoTestEnabled);
            info.AddValue(TestIntervalSerializationName, TestInterval);
            info.AddValue(TestIntervalTypeSerializationName, TestIntervalType);
            // Recipients is stored as whatever IEnumerable instance it currently holds, so that
            // concrete type must itself be serializable by the formatter in use.
            info.AddValue(RecipientsSerializationName, Recipients);
        }
    }
}
