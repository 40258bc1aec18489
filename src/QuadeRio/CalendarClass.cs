namespace QuadeRio
{
    /// <summary>
    /// One note, task or calendar row of the calendar view: a task row with its two dates.
    /// </summary>
    public class CalendarClass : TasksClass
    {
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
