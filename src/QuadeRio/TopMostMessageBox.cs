using System.Windows.Forms;

namespace QuadeRio
{
    /// <summary>
    /// A message box that stays above every other window, so a worker thread's message is not
    /// hidden behind the dialog that started it.
    /// </summary>
    static class TopMostMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            using (Form owner = new Form())
            {
                owner.TopMost = true;
                return MessageBox.Show(owner, text, caption);
            }
        }
    }
}
