/*
 * Builds a mailbox folder tree by recursively walking directories and adding a node for each
 * subfolder that holds at least one .msg or .eml file anywhere beneath it. Each node's icon index
 * is chosen from keywords in the folder name. ReloadTree simply rebuilds through ScanPath. The
 * delegate types at the end take an item object plus a counter, or grid indexes.
 */
using System.IO;
using System.Windows.Forms;


namespace QuadeRio
{
    public partial class Wizard : Form
    {
        /// <summary>
        /// Load Mailbox node.
        /// </summary>
        /// <param name="path"> Root node path</param>
        /// <param name="rootnode">Root node</param>
        private void AddDirectoryNodes(string path, TreeNode rootnode)
        {
            #region AddDirectoryNodes
            // Any exception, such as denied access, is swallowed and ends the walk of this level,
            // including the remaining sibling folders.
            try
            {
                string _path = string.Empty;
                // Only immediate subfolders are listed here; deeper levels come from the recursive
                // call below.
                string[] subfolders = Directory.GetDirectories(path, "*.*", SearchOption.TopDirectoryOnly);
                foreach (string fileOrDirectory in subfolders)
                {
                    // Normalising to backslashes lets the leaf name be cut after the last one,
                    // e.g. "C:\Mail\Inbox" gives "Inbox".
                    _path = fileOrDirectory.Replace('/', '\\');
                    string name = string.Empty;
                    int j = _path.LastIndexOf('\\');
                    if (j != -1)
                        name = _path.Substring(j + 1);

                    // The search covers the whole subtree, so a folder holding mail only in a
                    // descendant still gets a node.
                    string[] files = Directory.GetFiles(_path, "*.*", SearchOption.AllDirectories);
                    if (files.Length > 0)
                    {
                        bool holdsMail = false;
                        string _finditem = null;
                        // The loop stops at the first file whose lowercased name ends in .msg or
                        // .eml.
                        for (int count = 0; count < files.Length; count++)
                        {
                            _finditem = files[count];
                            if (!(_finditem.ToLower().EndsWith(".msg")))
                                if (!(_finditem.ToLower().EndsWith(".eml")))
                                    continue;
                            holdsMail = true;
                            break;
                        }
                        if (holdsMail == true)
                        {
                            // Icon 6 is the fallback; the checks run in order and the first match
                            // wins, so "Inbox drafts" gets 3, not 4.
                            int imgindex = 6;
                            if (name.ToLower().Trim().Contains("inbox") || name.ToLower().Trim().Contains("uit") || name.ToLower().Trim().Contains("sent item") || name.ToLower().Trim().Contains("verzonden items") || name.ToLower().Trim().Contains("home en werk") || name.ToLower().Trim().Contains("hogar y empresa"))
                                imgindex = 3;
                            else if (name.ToLower().Trim().Contains("outbox") || (name.ToLower().Trim().Contains("postvak")))
                                imgindex = 2;
                            else if (name.ToLower().Trim().Contains("draft"))
                                imgindex = 4;
                            else if (name.ToLower().Trim().Contains("deleted"))
                                imgindex = 5;
                            else if (name.ToLower().Trim().Contains("sendmail"))
                                imgindex = 8;
                            else if (name.ToLower().Trim().Contains("spam") || name.ToLower().Trim().Contains("ongewenst"))
                            {
                                // For a spam-like folder, a "sendmail" node is added under the
                                // root first if no such directory exists beside it; no directory
                                // is created.
                                string sendmailFolderPath = path + "\\" + "sendmail";

                                if (!Directory.Exists(sendmailFolderPath))
                                {
                                    imgindex = 8;
                                    rootnode.Nodes.Add("sendmail", "sendmail", imgindex, imgindex);

                                }

                                // The spam folder's own node always gets icon 17, even after the
                                // sendmail node took 8.
                                imgindex = 17;
                            }
                            else if (name.ToLower().Trim().Contains("queue"))
                                imgindex = 13;
                            else if (name.ToLower().Trim().Contains("dumpster"))
                                imgindex = 18;

                            // Only the display name loses ".work"; _path keeps the real name for
                            // recursion. Replace removes every occurrence, e.g. "a.work.b.work"
                            // becomes "a.b".
                            if (name.Length > 5)
                            {
                                string temp = name.Substring(name.Length - 5, 5);
                                if (temp == ".work")
                                    name = name.Replace(".work", "");
                            }

                            // The name serves as both key and text, and the recursion fills this
                            // node with its mail-bearing subfolders.
                            TreeNode child = rootnode.Nodes.Add(name, name, imgindex, imgindex);
                            AddDirectoryNodes(_path, child);
                        }
                    }
                }
            }
            catch
            {
            }
            #endregion
        }

        private void ReloadTree()
        {
            ScanPath();
        }

        private delegate void GridRowHandler(int Index, int No, int iGridRow); // Delegate

        private delegate void HideButtonDelegate();

        private delegate void InBoxHandler(InBoxClass obj, int counter);
        private delegate void TasksHandler(TasksClass obj, int counter);
        private delegate void CalendarHandler(CalendarClass obj, int counter);
        private delegate void ContactsHandler(ContactsClass obj, int counter);
    }
}
