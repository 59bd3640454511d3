/*
 * Immutable postal address with six string parts, set only through the constructor, and a ToString
 * that joins the non-empty parts into one line.
 */
namespace LORRIRIA.PrivateLabel
{
    public class Address
    {
        public Address(string address1, 
                       string address2, 
                       string city, 
                       string state, 
                       string zip, 
                       string country)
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

        /// <summary>
        /// Null or empty parts are skipped, and the comma appears only when both city and state are
        /// present; for example Address1 "A", City "C", State "S", Zip "Z" and Country "N" give "A
        /// C, S Z N".
        /// </summary>
        public override string ToString()
        {
            var address = string.Empty;

            var hasCity = !string.IsNullOrEmpty(this.City);
            var hasState = !string.IsNullOrEmpty(this.State);
            var hasZip = !string.IsNullOrEmpty(this.Zip);
            
            if (!string.IsNullOrEmpty(this.Address1))
                address += this.Address1 + " ";
            
            if (!string.IsNullOrEmpty(this.Address2))
                address += this.Address2 + " ";

            if (hasCity)
                address += this.City;
            
            if (hasCity && hasState)
                address += ", ";

            if (hasState)
                address += this.State;

            if (hasZip)
                address += " " + this.Zip;

            // One space is added for the whole city/state/zip group, which keeps it apart from the
            // country.
            if (hasCity || hasState || hasZip)
                address += " ";

            if (!string.IsNullOrEmpty(this.Country))
                address += this.Country;

            return address;
        }
    }
}
