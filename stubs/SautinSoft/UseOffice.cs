// Stand-in for SautinSoft.UseOffice, which drives Microsoft Word (a host program that is not
// here). Word is taken as present; an HTML file becomes a .docx through DocumentFormat.OpenXml,
// or a .doc written as RTF, which Word opens as a document. Each paragraph of the HTML's body
// text becomes one paragraph; the head shows no text, as in Word. Only the members that
// QuadeRio calls are here.
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace SautinSoft
{
    public class UseOffice
    {
        public enum eDirection { HTML_to_DOC, HTML_to_DOCX }

        private bool wordOpen;

        public string Serial { get; set; }

        /// <summary>0 when Word is ready.</summary>
        public int InitWord()
        {
            wordOpen = true;
            return 0;
        }

        public void CloseWord()
        {
            wordOpen = false;
        }

        /// <summary>0 when the file was converted, 1 when Word is not open.</summary>
        public int ConvertFile(string inputFile, string outputFile, eDirection direction)
        {
            if (!wordOpen)
                return 1;
            string html = File.ReadAllText(inputFile);
            html = Regex.Replace(html, "<(head|script|style)\\b[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, "<br\\s*/?>|</(p|div|tr|h[1-6]|li)>", "\n", RegexOptions.IgnoreCase);
            string[] paragraphs = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", "")).Split('\n');
            if (direction == eDirection.HTML_to_DOCX)
            {
                using (WordprocessingDocument document = WordprocessingDocument.Create(outputFile, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    Body body = new Body();
                    foreach (string paragraph in paragraphs)
                        body.AppendChild(new Paragraph(new Run(new Text(paragraph.Trim()) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve })));
                    document.AddMainDocumentPart().Document = new Document(body);
                }
                return 0;
            }
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Calibri;}}\n");
            foreach (string paragraph in paragraphs)
            {
                foreach (char c in paragraph.Trim())
                    rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
                rtf.Append("\\par\n");
            }
            File.WriteAllText(outputFile, rtf.Append("}").ToString(), Encoding.ASCII);
            return 0;
        }
    }
}
