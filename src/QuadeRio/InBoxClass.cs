/*
 * Holds one inbox row as three strings (Att, Serial, Subject), each a plain get and set property
 * with no checks; unset fields stay null.
 */
namespace QuadeRio
{
    /// <summary>
    /// One message row of the inbox view.
    /// </summary>
    public class InBoxClass
    {
        private string att;

        public string Att
        {
            get { return att; }
            set { att = value; }
        }
        /// <summary>
        /// Serial is text, not a number.
        /// </summary>
        private string serial;

        public string Serial
        {
            get { return serial; }
            set { serial = value; }
        }
        private string subject;

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }
    }
}
