/*
 * Holds a fixed postal address and formats it as a multi-line block, leaving out any empty or null
 * part.
 */
using System;
using System.Linq;

namespace LORRIRIA.PrivateLabel
{
	public class Address
	{
		public Address(string address1, string address2, string city, string state, string zip, string country)
		{
			this.Address1 = address1;
			this.Address2 = address2;
			this.City = city;
			this.State = state;
			this.Country = country;
			this.Zip = zip;
		}

		public string Address1 { get; private set; }
		public string Address2 { get; private set; }
		public string City { get; private set; }
		public string State { get; private set; }
		public string Country { get; private set; }
		public string Zip { get; private set; }

        public override string ToString()
		{
			bool hasCityStateZip, hasState, hasZip;

			string address = string.Empty;
			hasCityStateZip = !string.IsNullOrEmpty(this.City);
			hasState = !string.IsNullOrEmpty(this.State);
			hasZip = !string.IsNullOrEmpty(this.Zip);
			if (!string.IsNullOrEmpty(this.Address1))
				address += this.Address1 + Environment.NewLine;
			if (!string.IsNullOrEmpty(this.Address2))
				address += this.Address2 + Environment.NewLine;

			if (hasCityStateZip)
				address += this.City;
			if (hasCityStateZip && hasState)
				address += ", ";
			if (hasState)
				address += this.State;
			if (hasZip)
				address += " " + this.Zip;
			if (hasCityStateZip || hasState || hasZip)
				address += Environment.NewLine;

			if (!string.IsNullOrEmpty(this.Country))
				address += this.Country;

			return address;
		}
	}
}
