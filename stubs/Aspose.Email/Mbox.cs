// Stand-in for Aspose.Email (not served by any registry): an mbox file in the mboxrd form, where
// each message starts with a "From " line and a body line that starts with ">*From " gets one
// more '>'. Only the members that QuadeRio calls are here.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mail;

namespace Aspose.Email.Formats.Mbox
{
    public class MboxrdStorageWriter : IDisposable
    {
        private readonly StreamWriter writer;

        public MboxrdStorageWriter(string path, bool append)
        {
            writer = new StreamWriter(path, append, new UTF8Encoding(false));
            writer.NewLine = "\n";
        }

        public void WriteMessage(MailMessage message)
        {
            string sender = message.From == null ? "MAILER-DAEMON" : message.From.Address;
            writer.WriteLine("From " + sender + " " + message.Date.ToUniversalTime().ToString("ddd MMM d HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture));
            using (StringReader lines = new StringReader(message.Mime.ToString()))
                for (string line = lines.ReadLine(); line != null; line = lines.ReadLine())
                    writer.WriteLine(Regex.IsMatch(line, "^>*From ") ? ">" + line : line);
            writer.WriteLine();
        }

        public void Dispose()
        {
            writer.Dispose();
        }
    }
}
