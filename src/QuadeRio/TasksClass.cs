namespace QuadeRio
{
    /// <summary>
    /// In the event we want to import tasks like Sender Name.
    /// </summary>
    public class TasksClass
    {
        /// <summary>
        /// Plain holder with no validation; every field stays null until set.
        /// </summary>
        private string senderName;

        public string SenderName
        {
            get { return senderName; }
            set { senderName = value; }
        }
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
