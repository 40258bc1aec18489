/*
 * Holds one contact as twelve text fields, each a private string behind a get and set property.
 * Nothing is checked or computed, so every field is null until it is set and accepts any text,
 * including empty text.
 */
namespace QuadeRio
{
    /// <summary>
    /// One contact row of the contact view.
    /// </summary>
    public class ContactsClass
    {
        /// <summary>
        /// SNo is text, not a number, so string comparisons order it by characters: "10" comes
        /// before "9".
        /// </summary>
        private string sNo;

        public string SNo
        {
            get { return sNo; }
            set { sNo = value; }
        }
        private string fullName;

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }
        private string company;

        public string Company
        {
            get { return company; }
            set { company = value; }
        }
        private string email;

        /// <summary>
        /// The address is stored as given; nothing checks its form.
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        private string jobTitle;

        public string JobTitle
        {
            get { return jobTitle; }
            set { jobTitle = value; }
        }
        private string webPageAddress;

        /// <summary>
        /// Kept as plain text, with no parsing into a scheme or host.
        /// </summary>
        public string WebPageAddress
        {
            get { return webPageAddress; }
            set { webPageAddress = value; }
        }
        private string businessAddress;

        public string BusinessAddress
        {
            get { return businessAddress; }
            set { businessAddress = value; }
        }
        /// <summary>
        /// Phone and fax numbers are strings, so leading zeros, plus signs and spaces stay exactly
        /// as entered.
        /// </summary>
        private string businessPhoneNo;

        public string BusinessPhoneNo
        {
            get { return businessPhoneNo; }
            set { businessPhoneNo = value; }
        }
        private string homePhoneNo;

        public string HomePhoneNo
        {
            get { return homePhoneNo; }
            set { homePhoneNo = value; }
        }
        private string businessFaxNo;

        public string BusinessFaxNo
        {
            get { return businessFaxNo; }
            set { businessFaxNo = value; }
        }
        private string mobilePhoneNo;

        public string MobilePhoneNo
        {
            get { return mobilePhoneNo; }
            set { mobilePhoneNo = value; }
        }
        private string homeAddress;

        public string HomeAddress
        {
            get { return homeAddress; }
            set { homeAddress = value; }
        }
    }
}
