/*
 * Turns a calendar text file into vCalendar blocks or into one Outlook calendar item, in a single
 * forward pass over its lines. A line starting BEGIN:VEVENT resets the per-event fields, and
 * property lines then fill them. A BEGIN:VALARM line switches to a mode where alarm keys are
 * picked out of each line. A line equal to END:VEVENT builds a block from whatever was gathered.
 * In listing mode every block goes to one fixed file in the temp folder and the count lands in
 * iTotalCalendars; in lookup mode the numbered event becomes a MapiCalendar and reading stops,
 * while nested try blocks let the pass go on past a step that throws.
 */
using System;


namespace QuadeRio
{
	public partial class Wizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// Reads strFileName line by line. With iItemNo -1 it writes every event block to
		/// TempCalendarFile1.vcf in the temp folder, sets iTotalCalendars to the number of events and
		/// returns null. With any other value it stops at the event whose zero-based position
		/// equals iItemNo and returns it as a MapiCalendar. It returns null when that event is
		/// never reached or its block fails, and also when any exception escapes the outer block.
		/// </summary>
		public Aspose.Email.Outlook.MapiCalendar CreateCalendarVcfFile(string strFileName, int iItemNo)
		{
			// Any exception that gets past the inner handlers, such as the input file failing to
			// open, ends the call with the null at the end of the method.
			try
			{
				// Stays null unless the event numbered iItemNo is reached and its block is built
				// without an exception.
				Aspose.Email.Outlook.MapiCalendar mcalItem = null;
				// Zero-based number of the next event block; it advances once per END:VEVENT line,
				// also when that block throws.
				var iCalendarItemCount = 0;
				// Created only in listing mode (iItemNo -1); in lookup mode it stays null and
				// nothing is written.
				System.IO.StreamWriter objWriter = null;
				var strFolder = System.IO.Path.GetTempPath();
				// The name is fixed, so every call works on the same file.
				strFolder = strFolder + "\\" + "TempCalendarFile1.vcf";
				// The file is deleted on every call, lookup calls included, so a lookup removes
				// what an earlier listing call wrote.
				if (System.IO.File.Exists(strFolder))
					System.IO.File.Delete(strFolder);
				// With false for append the file is created anew, and with Encoding.UTF8 the
				// writer starts it with a byte-order mark.
				if (iItemNo == -1)
					objWriter = new System.IO.StreamWriter(strFolder, false, System.Text.Encoding.UTF8);
				//First we create a streamreader object that will be used to read the file
				var objStreamReader = new System.IO.StreamReader(strFileName);
				var strTextLine = string.Empty;
				if ((objStreamReader != null))
				{
					var vEvent = false;
					var vAlarm = false;
					// The two dates are not reset at BEGIN:VEVENT, so an event whose date lines
					// never parse keeps the previous event's dates, or today at midnight for the
					// first event.
					var beginDate = System.DateTime.Today;
					var endDate = System.DateTime.Today;
					var strStartDate = string.Empty;
					var strEndDate = string.Empty;
					var strEmailSubject = string.Empty;
					var strRecurrenceId = string.Empty;
					// strUrl is not among the fields cleared at BEGIN:VEVENT, so a URL: value
					// carries over into later events that have none.
					var strUrl = string.Empty;
					var strLocation = string.Empty;
					var strCancelNo = string.Empty;
					var strCreated = string.Empty;
					var strPriorty = string.Empty;
					var strAllDayEvent = string.Empty;
					var strRecurrenceType = string.Empty;
					var strWeekStart = string.Empty;
					// True from a BEGIN:VALARM line until the next END:VEVENT line; while true,
					// lines are scanned for alarm keys instead of event properties.
					var vRecurrence = false;
					var strByDay = string.Empty;
					var strByMonth = string.Empty;
					// Year parts of the two date lines and two integers from the alarm section;
					// together they give the INTERVAL and occurrence counts.
					var iStartRecCount = 0;
					var iEndRecCount = 0;
					var iFrequency = 0;
					var iCount = 0;
					// ReadLine strips line ends, so no line read here contains a carriage return
					// or line feed.
					while ((!((strTextLine = objStreamReader.ReadLine()) == null)))
					{
						try
						{
							string strTemp = string.Empty;
							// A line shorter than twelve characters is taken whole.
							if (strTextLine.Length >= 12)
								strTemp = strTextLine.Substring(0, 12);
							else
								strTemp = strTextLine.Substring(0, strTextLine.Length);
							try
							{
                                // strTemp holds at most the first twelve characters, the length
                                // of "BEGIN:VEVENT"; each event starts with its fields reset.
                                if ((string.Equals(strTemp, "BEGIN:VEVENT", StringComparison.CurrentCultureIgnoreCase)))
                                {
									vRecurrence = false;
									vEvent = true;
									vAlarm = false;
									strCancelNo = string.Empty;
									strLocation = string.Empty;
									strCreated = string.Empty;
									strRecurrenceId = string.Empty;
									strEmailSubject = string.Empty;
									strEndDate = string.Empty;
									strStartDate = string.Empty;
									strWeekStart = string.Empty;
									strRecurrenceType = string.Empty;
									strAllDayEvent = string.Empty;
									strPriorty = string.Empty;
									strByDay = strByMonth = string.Empty;
									iCount = iFrequency = iEndRecCount = iStartRecCount = 0;
									strTemp = strTextLine;
									// Only twelve characters were compared, so the BEGIN:VEVENT
									// line may carry more text, and the three markers below are
									// searched in that same line only.
									var index = strTemp.IndexOf("SEQUENCE:", 0);
									if (index != -1)
									{
										strTemp = strTemp.Remove(0, index + 10);
										index = strTemp.IndexOf("\r\n", 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index - 1);
											strTemp = strTemp.Replace('"', '\0');
											strCancelNo = strTemp;
										}
									}
									// Each search starts again from the full line, because strTemp
									// was cut by the step before.
									strTemp = strTextLine;
									index = strTemp.IndexOf("X-MICROSOFT-CDO-IMPORTANCE;VALUE=INTEGER:", 0);
									if (index != -1)
									{
										// Cutting a fixed 12 characters past the marker's start
										// leaves the rest of the marker name in front of the
										// value; the value ends before the next double quote, and
										// with no quote nothing is taken.
										strTemp = strTemp.Remove(0, index + 12);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
											strPriorty = strTemp;
										}
									}
									strTemp = strTextLine;
									index = strTemp.IndexOf("X-MICROSOFT-CDO-INSTTYPE:", 0);
									if (index != -1)
									{
										// The same cut, with 8 characters past the marker's start,
										// gives strAllDayEvent, whose presence alone later marks
										// the event all-day.
										strTemp = strTemp.Remove(0, index + 8);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
											strAllDayEvent = strTemp;
										}
									}
								}
							}
							catch
							{

							}
							try
							{
                                // strTemp is the twelve-character prefix here, so only a line
                                // equal to END:VEVENT, in any case, clears vRecurrence before the
                                // alarm check below sees it.
                                if ((string.Equals(strTemp, "END:VEVENT", StringComparison.CurrentCultureIgnoreCase)))
									vRecurrence = false;
							}
							catch
							{
							}
							try
							{
								// A sixteen-character prefix compared with the twelve-character
								// BEGIN:VALARM matches only a line that is exactly that text, in
								// any case; vRecurrence then keeps this branch on for each later
								// line.
								if (strTextLine.Length >= 16)
									strTemp = strTextLine.Substring(0, 16);
								else
									strTemp = strTextLine.Substring(0, strTextLine.Length);
                                if ((string.Equals(strTemp, "BEGIN:VALARM", StringComparison.CurrentCultureIgnoreCase)) || vRecurrence)
                                {
									vRecurrence = true;
									strTemp = strTextLine;
									// Each key is looked for anywhere in the line, and its value
									// runs up to the next double quote; with no quote after it,
									// nothing is taken. ACTION goes to strRecurrenceType, which
									// picks the recurrence kind when the block is built.
									var index = strTemp.IndexOf("ACTION:", 0);
									if (index != -1)
									{
										strTemp = strTemp.Remove(0, index + 7);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
											strRecurrenceType = strTemp;
										}
									}
									strTemp = strTextLine;
									index = strTemp.IndexOf("TRIGGER:", 0);
									if (index != -1)
									{
										strTemp = strTemp.Remove(0, index + 8);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
										}
									}
									strTemp = strTextLine;
									index = strTemp.IndexOf("X-WR-ALARMUID:", 0);
									if (index != -1)
									{
										strTemp = strTemp.Remove(0, index + 14);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
										}
									}
									strTemp = strTextLine;
									// DESCRIPTION goes to strWeekStart, which is read later as a
									// two-letter day code.
									index = strTemp.IndexOf("DESCRIPTION:", 0);
									if (index != -1)
									{
										strTemp = strTemp.Remove(0, index + 12);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
											strWeekStart = strTemp;
										}
									}
									strTemp = strTextLine;
									// This search also finds the UID: inside X-WR-ALARMUID:, so
									// such a line fills strByDay too.
									index = strTemp.IndexOf("UID:", 0);
									if (index != -1)
									{
										strTemp = strTemp.Remove(0, index + 4);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
											strByDay = strTemp;
										}
									}
									strTemp = strTextLine;
									// DTSTAMP goes to strByMonth, which is written after UNTIL:
									// for the TU recurrence type.
									index = strTemp.IndexOf("DTSTAMP:", 0);
									if (index != -1)
									{
										strTemp = strTemp.Remove(0, index + 8);
										index = strTemp.IndexOf('"', 0);
										if (index != -1)
										{
											strTemp = strTemp.Substring(0, index);
											strTemp = strTemp.Replace('"', '\0');
											strByMonth = strTemp;
										}
									}
								}
							}
							catch
							{
							}
							try
							{
                                // An event block is emitted when the whole line equals
                                // END:VEVENT, from the fields gathered since its BEGIN:VEVENT.
                                if ((string.Equals(strTextLine, "END:VEVENT", StringComparison.CurrentCultureIgnoreCase)))
								{
									// Setting vAlarm stops property parsing until the next
									// BEGIN:VEVENT. This branch does not check vEvent, so an
									// END:VEVENT line before any BEGIN:VEVENT still emits and
									// counts a block.
									vRecurrence = false;
									vAlarm = true;
									// The block opens with the seven two-letter day codes, one per
									// line, before the gathered fields.
									var strEvent = "BEGIN:VEVENT";
									strEvent += "\r\n";
									strEvent += "SU";
									strEvent += "\r\n";
									strEvent += "MO";
									strEvent += "\r\n";
									strEvent += "TU";
									strEvent += "\r\n";
									strEvent += "WE";
									strEvent += "\r\n";
									strEvent += "TH";
									strEvent += "\r\n";
									strEvent += "FR";
									strEvent += "\r\n";
									strEvent += "SA";
									strEvent += "\r\n";
									// strStartDate and strEndDate hold raw date-line text, so
									// RRULE carries the start text and RDATE the end text.
									if ((strStartDate.Length > 0))
									{
										strEvent += "RRULE:";
										strEvent += strStartDate;
										strEvent += "\r\n";
									}
									if ((strEndDate.Length > 0))
									{
										// With a recurrence type, endDate keeps its time of day
										// but takes beginDate's date. The text before the first
										// space of beginDate.ToString() is joined to
										// endDate.ToString() from its first space on and parsed
										// back, both in the current culture: begin "D1 09:00" and
										// end "D2 17:00" give "D1 17:00". A failed parse lands in
										// the block's catch.
										if ((strRecurrenceType.Length > 0))
										{
											string strStart = string.Empty;
											string strStop = string.Empty;
											strStart = beginDate.ToString();
											var index = strStart.IndexOf(' ', 0);
											if (index != -1)
												strStart = strStart.Substring(0, index);
											strStop = endDate.ToString();
											index = strStop.IndexOf(' ', 0);
											if (index != -1)
												strStop = strStop.Substring(index, strStop.Length - index);
											string strFormat = strStart + strStop;
											endDate = System.Convert.ToDateTime(strFormat);
											string strStart1 = "";
											string strTo = "";
											// strEndDate likewise becomes the start text before
											// its first T joined to the end text from its T on, so
											// "AT09" and "BT17" give "AT17"; a start with no T
											// contributes nothing.
											index = strStartDate.IndexOf('T', 0);
											if (index != -1)
												strStart1 = strStartDate.Substring(0, index);
											strTo = strEndDate;
											index = strTo.IndexOf('T', 0);
											if ((index != -1))
												strTo = strTo.Remove(0, index);
											strEndDate = strStart1 + strTo;
										}
										strEvent += "RDATE:";
										strEvent += strEndDate;
										strEvent += "\r\n";
									}
									// In lookup mode the item is created before the optional
									// fields, which then also set its subject, location and
									// all-day flag.
									if ((iItemNo != -1))
									{
										if (((iItemNo == iCalendarItemCount)))
										{
											mcalItem = new Aspose.Email.Outlook.MapiCalendar();
											mcalItem.Location = strLocation;
											mcalItem.Subject = strEmailSubject;
											mcalItem.StartDate = beginDate;
											mcalItem.EndDate = endDate;
											// The dates are the local times read from the file, so
											// the zone is this machine's own.
											System.TimeZoneInfo tzi = System.TimeZoneInfo.Local;
											Aspose.Email.Outlook.MapiCalendarTimeZone tz = new Aspose.Email.Outlook.MapiCalendarTimeZone(tzi);
											mcalItem.StartDateTimeZone = tz;
											mcalItem.StartDate = beginDate;
										}
									}
									if ((strEmailSubject.Length > 0))
									{
										strEvent += "SUMMARY:";
										strEvent += strEmailSubject;
										strEvent += "\r\n";
										if ((iItemNo != -1))
											if (((iItemNo == iCalendarItemCount)))
												mcalItem.Subject = strEmailSubject;
									}
									// strRecurrenceId is written under DTSTAMP and strUrl under
									// DTSTART.
									if ((strRecurrenceId.Length > 0))
									{
										strEvent += "DTSTAMP:";
										strEvent += strRecurrenceId;
										strEvent += "\r\n";
									}
									if ((strLocation.Length > 0))
									{
										strEvent += "LOCATION:";
										strEvent += strLocation;
										strEvent += "\r\n";
										if ((iItemNo != -1))
											if (((iItemNo == iCalendarItemCount)))
												mcalItem.Location = strLocation;
									}
									if ((strUrl.Length > 0))
									{
										strEvent += "DTSTART:";
										strEvent += strUrl;
										strEvent += "\r\n";
									}
									if ((strCancelNo.Length > 0))
									{
										strEvent += "X-MICROSOFT-CDO-INTENDEDSTATUS:";
										strEvent += strCancelNo;
										strEvent += "\r\n";
									}
									// Only MO, BUSY and SU map to a status word; any other value
									// leaves the key with nothing after it.
									if ((strPriorty.Length > 0))
									{
										strEvent += "X-MICROSOFT-CDO-BUSYSTATUS:";
										if ((strPriorty == "MO"))
											strEvent += "BUSY";
										else if ((strPriorty == "BUSY"))
											strEvent += "FREE";
										else if ((strPriorty == "SU"))
											strEvent += "TENTATIVE";
										strEvent += "\r\n";
									}
									// Only the presence of a value matters: the key is written
									// with no value, and the item is marked all-day.
									if ((strAllDayEvent.Length > 0))
									{
										strEvent += "X-MICROSOFT-CDO-ALLDAYEVENT:";
										strEvent += "\r\n";
										if ((iItemNo != -1))
											if (((iItemNo == iCalendarItemCount)))
												mcalItem.IsAllDay = true;
									}
									// The type picks the word after BEGIN:; any type other than
									// SU, MO, FREQ=MONTHLY or TU leaves BEGIN: bare. The parts
									// below continue that same text until the line end added at
									// the close of this branch.
									if ((strRecurrenceType.Length > 0))
									{
										strEvent += "BEGIN:";
										if ((strRecurrenceType == "SU"))
											strEvent += "VALARM";
										else if ((strRecurrenceType == "MO"))
											strEvent += "VEVENT";
										else if ((strRecurrenceType == "FREQ=MONTHLY"))
											strEvent += "VTIMEZONE";
										else if ((strRecurrenceType == "TU"))
											strEvent += "VCALENDAR";
										// A strWeekStart value starts a new line holding one key
										// name chosen by its day code; an unknown code leaves that
										// line empty up to what follows.
										if ((strWeekStart.Length > 0))
										{
											strEvent += "\r\n";
											if ((strWeekStart == "SU"))
												strEvent += "X-MICROSOFT-CDO-INTENDEDSTATUS";
											if ((strWeekStart == "MO"))
												strEvent += "UID";
											if ((strWeekStart == "TU"))
												strEvent += "BUSYSTATUS";
											if ((strWeekStart == "WE"))
												strEvent += "INTENDEDBUSYSTATUS";
											if ((strWeekStart == "TH"))
												strEvent += "REPLYTIME";
											if ((strWeekStart == "FR"))
												strEvent += "PALETTECOLOR";
											if ((strWeekStart == "SA"))
												strEvent += "ALLDAYEVENT";
										}
										int iRuleCount = 0;
										if (strRecurrenceType == "FREQ=MONTHLY" || strRecurrenceType == "TU")
										{
											var strInterval = string.Empty;
											// iRuleCount counts years. When iCount equals 4500 it
											// is the end year minus the start year; otherwise it
											// is iCount minus iFrequency from the alarm section.
											// For FREQ=MONTHLY it is multiplied by 12, so years
											// two apart give INTERVAL:24. A count of zero or less
											// writes no INTERVAL, and for other types it stays 0.
											if ((iCount == 4500))
												iRuleCount = iEndRecCount - iStartRecCount;
											else
												iRuleCount = iCount - iFrequency;
											if (iRuleCount > 0)
											{
												if (strRecurrenceType == "FREQ=MONTHLY")
													iRuleCount *= 12;
												strInterval = iRuleCount.ToString();
												strEvent += "INTERVAL:";
												strEvent += strInterval;
											}
										}
										if ((strRecurrenceType == "FREQ=MONTHLY"))
										{
											// FREQ=MONTHLY turns strByDay into a key name, as
											// strWeekStart does above; TU writes strByDay and then
											// strByMonth, each after UNTIL:, on the same line.
											if ((strByDay.Length > 0))
											{
												strEvent += "\r\n";
												if ((strByDay == "SU"))
													strEvent += "X-MICROSOFT-CDO-INTENDEDSTATUS";
												if ((strByDay == "MO"))
													strEvent += "UID";
												if ((strByDay == "TU"))
													strEvent += "BUSYSTATUS";
												if ((strByDay == "WE"))
													strEvent += "INTENDEDBUSYSTATUS";
												if ((strByDay == "TH"))
													strEvent += "REPLYTIME";
												if ((strByDay == "FR"))
													strEvent += "PALETTECOLOR";
												if ((strByDay == "SA"))
													strEvent += "ALLDAYEVENT";
											}
										}
										else if ((strRecurrenceType == "TU"))
										{
											if ((strByDay.Length > 0))
											{
												strEvent += "UNTIL:";
												strEvent += strByDay;
											}
											if ((strByMonth.Length > 0))
											{
												strEvent += "UNTIL:";
												strEvent += strByMonth;
											}
										}
										if ((iItemNo != -1))
										{
											if (((iItemNo == iCalendarItemCount)))
											{
												// All four patterns are built, and only the one
												// matching strRecurrenceType is attached; for any
												// other type the item keeps the recurrence it
												// already had.
												var rpatDaily = new Aspose.Email.Outlook.MapiCalendarDailyRecurrencePattern();
												rpatDaily.PatternType = Aspose.Email.Outlook.MapiCalendarRecurrencePatternType.Day;
												rpatDaily.Period = 1;
												rpatDaily.EndType = Aspose.Email.Outlook.MapiCalendarRecurrenceEndType.EndAfterDate;
												// An empty or unknown code leaves Sunday, both for
												// the week start here and for dayOfTheWeek below.
												System.DayOfWeek weekStartDay = System.DayOfWeek.Sunday;
												if ((strWeekStart == "SU"))
													weekStartDay = System.DayOfWeek.Sunday;
												else if ((strWeekStart == "MO"))
													weekStartDay = System.DayOfWeek.Monday;
												else if ((strWeekStart == "TU"))
													weekStartDay = System.DayOfWeek.Tuesday;
												else if ((strWeekStart == "WE"))
													weekStartDay = System.DayOfWeek.Wednesday;
												else if ((strWeekStart == "TH"))
													weekStartDay = System.DayOfWeek.Thursday;
												else if ((strWeekStart == "FR"))
													weekStartDay = System.DayOfWeek.Friday;
												else if ((strWeekStart == "SA"))
													weekStartDay = System.DayOfWeek.Saturday;
												var rpatWeekly = new Aspose.Email.Outlook.MapiCalendarWeeklyRecurrencePattern();
												rpatWeekly.EndType = Aspose.Email.Outlook.MapiCalendarRecurrenceEndType.NeverEnd;
												rpatWeekly.PatternType = Aspose.Email.Outlook.MapiCalendarRecurrencePatternType.Week;
												rpatWeekly.Period = 1;
												rpatWeekly.WeekStartDay = weekStartDay;
												// The weekly day is fixed at Friday; only the week
												// start comes from the file.
												rpatWeekly.DayOfWeek = Aspose.Email.Outlook.MapiCalendarDayOfWeek.Friday;
												System.DayOfWeek dayOfTheWeek = System.DayOfWeek.Sunday;
												if ((strByDay == "SU"))
													dayOfTheWeek = System.DayOfWeek.Sunday;
												else if ((strByDay == "MO"))
													dayOfTheWeek = System.DayOfWeek.Monday;
												else if ((strByDay == "TU"))
													dayOfTheWeek = System.DayOfWeek.Tuesday;
												else if ((strByDay == "WE"))
													dayOfTheWeek = System.DayOfWeek.Wednesday;
												else if ((strByDay == "TH"))
													dayOfTheWeek = System.DayOfWeek.Thursday;
												else if ((strByDay == "FR"))
													dayOfTheWeek = System.DayOfWeek.Friday;
												else if ((strByDay == "SA"))
													dayOfTheWeek = System.DayOfWeek.Saturday;
												var rpatMonthly = new Aspose.Email.Outlook.MapiCalendarMonthlyRecurrencePattern();
												// A strByDay that is empty or not a number, for
												// example "MO", gives day 0.
												int iByDay;
												int.TryParse(strByDay, out iByDay);
												rpatMonthly.Day = (uint)iByDay;
												rpatMonthly.Period = 1;
												rpatMonthly.PatternType = Aspose.Email.Outlook.MapiCalendarRecurrencePatternType.Month;
												rpatMonthly.EndType = Aspose.Email.Outlook.MapiCalendarRecurrenceEndType.EndAfterNOccurrences;
												// A rule count below zero gives no occurrences.
												rpatMonthly.OccurrenceCount = (uint)Math.Max(iRuleCount, 0);
												rpatMonthly.WeekStartDay = dayOfTheWeek;
												// The TU pattern repeats every 12 months. It is
												// wrapped in a new recurrence object that replaces
												// the item's whole Recurrence, while the other types
												// set their pattern on the Recurrence the item
												// already has.
												var rpatYearly = new Aspose.Email.Outlook.MapiCalendarMonthlyRecurrencePattern();
												rpatYearly.Day = (uint)iByDay;
												rpatYearly.Period = 12;
												rpatYearly.PatternType = Aspose.Email.Outlook.MapiCalendarRecurrencePatternType.Month;
												rpatYearly.EndType = Aspose.Email.Outlook.MapiCalendarRecurrenceEndType.EndAfterNOccurrences;
												rpatYearly.OccurrenceCount = (uint)Math.Max(iRuleCount, 0);
												rpatYearly.StartDate = beginDate;
												rpatYearly.EndDate = endDate;
												var mcalwRecurrence = new Aspose.Email.Outlook.MapiCalendarEventRecurrence();
												mcalwRecurrence.RecurrencePattern = rpatYearly;
												if (strRecurrenceType == "SU")
													mcalItem.Recurrence.RecurrencePattern = rpatDaily;
												else if (strRecurrenceType == "MO")
													mcalItem.Recurrence.RecurrencePattern = rpatWeekly;
												else if (strRecurrenceType == "FREQ=MONTHLY")
													mcalItem.Recurrence.RecurrencePattern = rpatMonthly;
												else if (strRecurrenceType == "TU")
													mcalItem.Recurrence = mcalwRecurrence;
											}
										}
										strEvent += "\r\n";
									}
									strEvent += "END:VEVENT";
									strEvent += "\r\n";
									strEvent += "END:VCALENDAR";
									strEvent += "\r\n";
									// A header is written before each block, and each block ends
									// with END:VCALENDAR, so the file holds one calendar per
									// event, one after another.
									if ((iItemNo == -1))
									{
										// The number passed with each string is a format argument,
										// not a length; these strings hold no placeholders, so
										// each is written whole.
										objWriter.Write("BEGIN:VCALENDAR", 43);
										objWriter.Write("\r\n", 2);
										if ((strCreated.Length > 0))
										{
											objWriter.Write("PRODID:-//MDA//VERSION", 6);
											objWriter.Write(strCreated);
											objWriter.Write("\r\n", 2);
										}
										// A non-empty subject follows VERSION:2.0 on the same
										// line, before its line end.
										objWriter.Write("VERSION:2.0", 9);
										if ((strEmailSubject.Length > 0))
											objWriter.Write(strEmailSubject);
										objWriter.Write("\r\n", 2);
										var strLine = "CALSCALE:GREGORIAN";
										objWriter.Write(strLine, strLine.Length);
										objWriter.Write("\r\n", 2);
										strLine = "X-WR-CALNAME:";
										objWriter.Write(strLine, strLine.Length);
										var chQuote = '"';
										objWriter.Write(chQuote.ToString(), 1);
										objWriter.Write("Admin", 5);
										objWriter.Write(chQuote.ToString(), 1);
										objWriter.Write("\r\n", 2);
										objWriter.Write("\r\n", 2);
										objWriter.Write(strEvent);
										objWriter.Write("\r\n", 2);
									}
									// Stopping here keeps mcalItem as built; leaving the loop
									// still reaches the reader's Close below.
									if ((iItemNo != -1))
									{
										if (((iItemNo == iCalendarItemCount)))
										{
											break;
										}
									}
									// The count advances after the block is written or skipped.
									iCalendarItemCount++;
								}
							}
							catch
							{
								// A failed block still takes its number, so later events keep
								// theirs; when it is the one asked for, the result is null.
								mcalItem = null;
								iCalendarItemCount++;
							}
							// Property lines are parsed only after an event has started and before
							// its block has been emitted. vAlarm is set when a block is emitted and
							// cleared at the next BEGIN:VEVENT.
							if (vEvent && !vAlarm && !vRecurrence)
							{
								// Each row pairs a prefix that must start the line with a second
								// text that is also removed. Rows 0 to 2 are parsed as dates into
								// strCreated, beginDate and endDate. Rows 3, 4, 5 and 7 store the
								// rest of the line as subject, strRecurrenceId, strUrl and
								// location. Row 6 matches but stores nothing.
								string[][] arrCalendarInfo = {
									new [] {
										"METHOD:PUBLISH",
										"REQUEST-METHOD"
									},
									new [] {
										"VERSION",
										"CALSCALE"
									},
									new [] {
										"SEQUENCE",
										"STATUS"
									},
									new [] {
										"UID:",
										"RELATED-TO"
									},
									new [] {
										"RECURRENCE-ID",
										"REQUEST-METHOD"
									},
									new [] {
										"URL:",
										"TTL-DATE"
									},
									new [] {
										"COMMENT",
										"LAST-MODIFIED"
									},
									new [] {
										"DESCRIPTION",
										"USER-CONTRIBUTION"
									}
								};
								// Only the first row whose prefix starts the line is applied,
								// because of the break.
								var iTotalInfo = arrCalendarInfo.Length;
								for (var index1 = 0; index1 < iTotalInfo; index1++)
								{
									try
									{
										var strDir = arrCalendarInfo[index1][0];
										var strDirName = arrCalendarInfo[index1][1];
										if ((strTextLine.IndexOf(strDir, 0) == 0))
										{
											// Both strings of the pair are removed, then tabs and
											// the colon that follows the name. The colons of a time,
											// as in "12:30:00", stay for the date parsing below.
											strTextLine = strTextLine.Replace(strDir, "");
											strTextLine = strTextLine.Replace(strDirName, "");
											strTextLine = strTextLine.Replace("\t", "");
											strTextLine = strTextLine.TrimStart(':');
											switch (index1)
											{
												case 3:
													strEmailSubject = strTextLine;
													break;
												case 4:
													strRecurrenceId = strTextLine;
													break;
												case 5:
													strUrl = strTextLine;
													break;
												case 7:
													strLocation = strTextLine;
													break;
												case 0:
												case 1:
												case 2:
													// The value is split at the first dash (year,
													// keeping its last four characters if longer), the
													// next dash (month), a space (day), a colon (hour)
													// and another colon (minute). The rest, cut to two
													// characters, gives the seconds. So "ab1234-05-06
													// 07:08:09x" gives 1234, 5, 6, 7, 8 and 9.
													string strYear = string.Empty;
													string strMonth = string.Empty;
													string strDay = string.Empty;
													string strHour = string.Empty;
													string strMinute = string.Empty;
													string strSecond = string.Empty;
													string strDateString = strTextLine;
													var iPos = strDateString.IndexOf('-', 0);
													if ((iPos != -1))
													{
														strYear = strDateString.Substring(0, iPos);
														if (strYear.Length > 4)
															strYear = strYear.Substring(strYear.Length - 4, 4);
														strDateString = strDateString.Remove(0, iPos + 1);
													}
													iPos = strDateString.IndexOf('-', 0);
													if ((iPos != -1))
													{
														strMonth = strDateString.Substring(0, iPos);
														strDateString = strDateString.Remove(0, iPos + 1);
													}
													iPos = strDateString.IndexOf(' ', 0);
													if ((iPos != -1))
													{
														strDay = strDateString.Substring(0, iPos);
														strDateString = strDateString.Remove(0, iPos + 1);
													}
													iPos = strDateString.IndexOf(':', 0);
													if ((iPos != -1))
													{
														strHour = strDateString.Substring(0, iPos);
														strDateString = strDateString.Remove(0, iPos + 1);
													}
													iPos = strDateString.IndexOf(':', 0);
													if ((iPos != -1))
													{
														strMinute = strDateString.Substring(0, iPos);
														strDateString = strDateString.Remove(0, iPos + 1);
														strSecond = strDateString;
														if (strSecond.Length > 2)
															strSecond = strSecond.Substring(0, 2);
													}
													else
														strMinute = strDateString;
													// An empty part becomes 1980. A part that is not a
													// number, or is out of range for DateTime, throws
													// before any field is assigned; the row's catch
													// takes it, and the line changes nothing.
													if (strYear.Length <= 0)
														strYear = "1980";
													if (strMonth.Length <= 0)
														strMonth = "1980";
													if (strDay.Length <= 0)
														strDay = "1980";
													if (strHour.Length <= 0)
														strHour = "1980";
													if (strMinute.Length <= 0)
														strMinute = "1980";
													if (strSecond.Length <= 0)
														strSecond = "1980";
													var iYear = Convert.ToInt32(strYear);
													var iMonth = Convert.ToInt32(strMonth);
													var iDay = Convert.ToInt32(strDay);
													var iHour = Convert.ToInt32(strHour);
													var iMinute = Convert.ToInt32(strMinute);
													var iSecond = Convert.ToInt32(strSecond);
													var dDateTime = new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
													string strDateTime = dDateTime.ToString("yyyyMMddTHHmmssZ");
													string strTemp1 = strTextLine;
													// strTemp1 is the raw text with the VALUE=DATE-TIME:
													// and TZID= markers removed; it, not the parsed
													// time, becomes the RRULE or RDATE text.
													strTemp1 = strTemp1.Replace("VALUE=DATE-TIME:", "");
													strTemp1 = strTemp1.Replace("TZID=", "");
													strTemp1 = strTemp1.Replace("\r\n", "\r\n");
													if (index1 == 0)
													{
														// Row 0 keeps only the formatted time, which the
														// listing writes after the PRODID text.
														strCreated = strDateTime;
													}
													else if (index1 == 1)
													{
														beginDate = dDateTime;
														// The year also goes to iStartRecCount, and the end
														// line's year goes to iEndRecCount, for the INTERVAL
														// count.
														iStartRecCount = iYear;
														if ((strAllDayEvent.Length > 0))
														{
															iPos = strTextLine.IndexOf("\r\n", 0);
															if ((iPos != -1))
															{
																strTextLine = strTextLine.Substring(0, iPos);
																strTemp1 = strTextLine;
																strTemp1 = strTemp1.Replace("VALUE=DATE-TIME:", "");
																strStartDate = strTemp1;
															}
														}
														else
														{
															strTemp1 += "1980";
															strStartDate = strTemp1;
														}
													}
													else if (index1 == 2)
													{
														endDate = dDateTime;
														iEndRecCount = iYear;
														if ((strAllDayEvent.Length > 0))
														{
															iPos = strTextLine.IndexOf("\r\n", 0);
															if ((iPos != -1))
															{
																strTextLine = strTextLine.Substring(0, iPos);
																strTemp1 = strTextLine;
																strTemp1 = strTemp1.Replace("VALUE=DATE-TIME:", "");
																strEndDate = strTemp1;
															}
														}
														else
														{
															strTemp1 += "1980";
															strEndDate = strTemp1;
														}
													}
													break;
											}
											break;
										}
									}
									catch
									{
									}
								}
							}
							else if (vRecurrence)
							{
								// In the alarm section only two prefixes count: VERSION gives
								// iFrequency and SEQUENCE gives iCount. Each is the integer before
								// the first dash once every colon is removed. With no dash the
								// text is empty, Convert.ToInt32 throws on it, and the catch keeps
								// the old value; this branch also runs on the BEGIN:VALARM line
								// itself.
								string[][] arrCalendarInfo = {
									new [] {
										"VERSION",
										"CALSCALE"
									},
									new [] {
										"SEQUENCE",
										"STATUS"
									}
								};
								var iTotalInfo = arrCalendarInfo.Length;
								for (var index1 = 0; index1 < iTotalInfo; index1++)
								{
									try
									{
										var strDir = arrCalendarInfo[index1][0];
										var strDirName = arrCalendarInfo[index1][1];
										if ((strTextLine.IndexOf(strDir, 0) == 0))
										{
											strTextLine = strTextLine.Replace(strDir, "");
											strTextLine = strTextLine.Replace(strDirName, "");
											strTextLine = strTextLine.Replace("\t", "");
											strTextLine = strTextLine.Replace(":", "");
											switch (index1)
											{
												case 0:
												case 1:
													string strYear = string.Empty;
													var iPos = strTextLine.IndexOf('-', 0);
													if ((iPos != -1))
														strYear = strTextLine.Substring(0, iPos);
													if (index1 == 0)
														iFrequency = Convert.ToInt32(strYear);
													else if (index1 == 1)
														iCount = Convert.ToInt32(strYear);
													break;
											}
											break;
										}
									}
									catch
									{
									}
								}
							}
						}
						catch
						{
						}
					}
					// Reached both at end of file and after the break for the asked event.
					objStreamReader.Close();
				}
				// iTotalCalendars is set only when the whole pass finished; a lookup call leaves
				// it as it was.
				if (iItemNo == -1)
				{
					objWriter.Close();
					iTotalCalendars = iCalendarItemCount;
				}
				// In listing mode this is null, because mcalItem is assigned only in lookup mode.
				return mcalItem;
			}
			catch
			{
			}
			// Reached only after an exception escaped the outer try.
			return null;
		}
	}
}
