namespace QuadeRio
{
    /// <summary>
    /// One note, task or calendar row of the calendar view.
    /// </summary>
    public class CalendarClass
    {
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
        private string startingDate;

        public string StartingDate
        {
            get { return startingDate; }
            set { startingDate = value; }
        }
        private string endingDate;

        public string EndingDate
        {
            get { return endingDate; }
            set { endingDate = value; }
        }
    }
}
