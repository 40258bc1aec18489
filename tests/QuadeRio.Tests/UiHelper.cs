/*
 * Helpers for tests that drive the program's Windows Forms code. Ui reaches private members by
 * reflection, pumps the message loop until a condition holds, and builds a temporary tree of .eml
 * files. Answerer runs a background thread that polls Application.OpenForms, clicks message box
 * buttons and hands other modal forms to a callback. A test typically creates an Answerer, starts
 * an action that shows a dialog, pumps until the action is done, then disposes the Answerer.
 * Parallel runs are turned off because every Answerer scans all open forms in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadeRio.Tests
{
    /// <summary>Reaches the forms' private members and drives them as a user would.</summary>
    static class Ui
    {
        /// <summary>
        /// Covers instance and static, public and non-public members, so private methods and fields
        /// can be reached by name.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                // The method is looked up by name alone. A name with overloads throws
                // AmbiguousMatchException, and an unknown name gives null, so Invoke then fails.
                return target.GetType().GetMethod(method, All).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the invoked method's own exception instead of the reflection wrapper,
                // so tests can assert on its type.
                throw e.InnerException;
            }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, All).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, All).SetValue(target, value);
        }

        /// <summary>Runs the message loop until done() holds, or fails after the timeout.</summary>
        public static void PumpUntil(Func<bool> done, int seconds = 60)
        {
            // The deadline is fixed once, before the first check.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                // The deadline is checked before each pump. If done() already holds on entry, the
                // loop never pumps.
                Assert.True(DateTime.Now < end, "timed out");
                // Processes this thread's queued messages, so form handlers and the Answerer's
                // Invoke calls can run. The sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>A new folder for one test's files.</summary>
        public static string TempFolder()
        {
            // Uses the first 8 hex digits of a GUID, giving a name such as quaderio-3f2a9c1b under
            // the temp path.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quaderio-" + Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;
        }

        /// <summary>Backslash form of a path, as the program's own code handles paths.</summary>
        public static string Win(string path)
        {
            // For example, C:/tmp/Mail becomes C:\tmp\Mail.
            return path.Replace('/', '\\');
        }

        /// <summary>
        /// A folder tree of mail for a test, in parent\Mail: Inbox (a plain, an HTML and an attached message, and
        /// a subfolder), Sent Items, Drafts.work, Spam, Big (30 messages) and Empty (no mail).
        /// </summary>
        public static string MailTree(string parent)
        {
            string root = Path.Combine(parent, "Mail");
            Mail(root + "/Inbox/a.eml", "Hello plain", "Alice <alice@example.com>", "text/plain", "Plain body here");
            Mail(root + "/Inbox/b.eml", "Hello html", "Carol <carol@example.com>", "text/html", "<p>Html <b>body</b></p>");
            // The boundary XX splits the body into a text part and an octet-stream part that
            // carries the file name a.bin.
            Mail(root + "/Inbox/Sub/c.eml", "With attachment", "Dave <dave@example.com>", "multipart/mixed; boundary=XX",
                "--XX\r\nContent-Type: text/plain\r\n\r\nSee attached\r\n--XX\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=a.bin\r\n\r\nabc\r\n--XX--");
            Mail(root + "/Sent Items/d.eml", "Sent one", "Bob <bob@example.com>", "text/plain", "Sent body");
            Mail(root + "/Drafts.work/e.eml", "Draft one", "Bob <bob@example.com>", "text/plain", "Draft body");
            Mail(root + "/Spam/f.eml", "Spam one", "Xavier <x@example.com>", "text/plain", "Spam body");
            // The "00" format gives m00 to m29, so the files sort by name in creation order.
            for (int i = 0; i < 30; i++)
                Mail(root + "/Big/m" + i.ToString("00") + ".eml", "Big " + i, "Eve <eve@example.com>", "text/plain", "Big body " + i);
            // Made directly, because Mail creates folders only as parents of the files it writes.
            Directory.CreateDirectory(root + "/Empty");
            return root;
        }

        public static void Mail(string path, string subject, string from, string type, string body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The To and Date headers are the same for every message. A blank line separates the
            // headers from the body.
            File.WriteAllText(path, "From: " + from + "\r\nTo: Bob <bob@example.com>\r\nSubject: " + subject
                + "\r\nDate: Tue, 5 Mar 2024 10:30:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: " + type + "\r\n\r\n" + body + "\r\n");
        }
    }

    /// <summary>
    /// Answers the program's message boxes and dialogs while it lives: it clicks the button named
    /// by answer on each message box (recording its text) and hands each other modal form to
    /// onForm.
    /// </summary>
    sealed class Answerer : IDisposable
    {
        private readonly Thread thread;
        private volatile bool stop;
        /// <summary>
        /// Filled on the polling thread and read on the test thread, so every access locks the
        /// list.
        /// </summary>
        public readonly List<string> Boxes = new List<string>();

        public Answerer(string answer = "OK", Action<Form> onForm = null)
        {
            // Used only on the polling thread, so each modal form goes to onForm just once.
            HashSet<Form> seen = new HashSet<Form>();
            thread = new Thread(() =>
            {
                while (!stop)
                {
                    Thread.Sleep(100);
                    Form[] forms;
                    // OpenForms can change while it is copied. That throws here, and the round is
                    // then skipped.
                    try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                    catch (InvalidOperationException) { continue; }
                    foreach (Form form in forms)
                    {
                        // Invoke needs a window handle, so forms without one are left for a later
                        // round.
                        if (!form.Visible || !form.IsHandleCreated)
                            continue;
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            // Picks the button whose text equals answer, else the first button.
                            Button button = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text == answer) ?? form.Controls.OfType<Button>().First();
                            lock (Boxes) Boxes.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                            // Invoke blocks until the click has run on the form's thread. The
                            // pause then gives the box time to close, so the next scan does not
                            // record it again.
                            form.Invoke(new MethodInvoker(button.PerformClick));
                            Thread.Sleep(200);
                        }
                        else if (onForm != null && form.Modal && seen.Add(form))
                            form.BeginInvoke(new MethodInvoker(() => onForm(form)));
                    }
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public int Count
        {
            get { lock (Boxes) return Boxes.Count; }
        }

        public void Dispose()
        {
            // The thread sees stop at the top of its loop, so Join waits at most one sleep plus
            // one scan.
            stop = true;
            thread.Join();
        }
    }
}
