// Stand-in for Aspose.Email (not served by any registry): the mail message and its addresses,
// read and written through MimeKit. Only the members that QuadeRio calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email
{
    /// <summary>Leaves the library unlicensed: the stream is read and no key is made.</summary>
    public class License
    {
        public void SetLicense(Stream stream)
        {
            new StreamReader(stream).ReadToEnd();
        }
    }

    public class MailAddress
    {
        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public string Address { get; private set; }

        public string DisplayName { get; private set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(DisplayName) ? Address : DisplayName + " <" + Address + ">";
        }
    }
}

namespace Aspose.Email.Mail
{
    public class Attachment
    {
        public string Name { get; internal set; }
    }

    public class MailMessage
    {
        internal MimeMessage Mime { get; private set; }

        internal MailMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        /// <summary>Loads an .eml file, or an Outlook .msg file by way of MsgKit.</summary>
        public static MailMessage Load(string path)
        {
            if (!path.EndsWith(".msg", StringComparison.OrdinalIgnoreCase))
                return new MailMessage(MimeMessage.Load(path));
            using (FileStream msg = File.OpenRead(path))
            using (MemoryStream eml = new MemoryStream())
            {
                MsgKit.Converter.ConvertMsgToEml(msg, eml);
                eml.Position = 0;
                return new MailMessage(MimeMessage.Load(eml));
            }
        }

        public string Subject
        {
            get { return Mime.Subject; }
        }

        public MailAddress From
        {
            get
            {
                MailboxAddress sender = Mime.From.Mailboxes.FirstOrDefault();
                return sender == null ? null : new MailAddress(sender.Address, sender.Name);
            }
        }

        public string To
        {
            get { return Mime.To.ToString(); }
        }

        public DateTime Date
        {
            get { return Mime.Date.LocalDateTime; }
        }

        /// <summary>The plain text body, or the HTML body turned into text.</summary>
        public string Body
        {
            get { return Mime.TextBody ?? (Mime.HtmlBody == null ? string.Empty : System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(Mime.HtmlBody, "<[^>]*>", "")).Trim()); }
        }

        public string HtmlBody
        {
            get { return Mime.HtmlBody; }
        }

        public List<Attachment> Attachments
        {
            get
            {
                return Mime.Attachments.Select(part => new Attachment
                {
                    Name = part.ContentDisposition?.FileName ?? part.ContentType.Name
                }).ToList();
            }
        }

        /// <summary>Writes the message as MIME (.eml).</summary>
        public void Save(string path)
        {
            Mime.WriteTo(path);
        }
    }
}
