/*
 * The main window: its one button opens the sync dialog modally, and the rest supplies the PIN
 * kept in PWBINI.ini. GetPINBlock reads the file's first 17 bytes, which WriteFile of
 * CDocumentProcess copies into each data file's header, and getcode turns the same block into the
 * two codes that setcode takes for coding record fields. PasswordEquals compares two byte arrays.
 */
namespace PWBook
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// The main window and the program's start.
    /// </summary>
    public class MainView : Form
    {
        private const string KPWBFileINI = "C:/Program Files/PWBookData/PWBINI.ini";
        private Button SyncButton;

        public MainView()
        {
            this.SyncButton = new Button();
            this.SyncButton.Name = "SyncButton";
            this.SyncButton.Location = new Point(16, 16);
            this.SyncButton.Size = new Size(208, 28);
            this.SyncButton.Text = "Synchronize with the phone...";
            this.SyncButton.Click += new EventHandler(this.SyncButton_Click);
            this.ClientSize = new Size(240, 60);
            this.Controls.Add(this.SyncButton);
            this.Text = "PWBook";
        }

        [STAThread]
        public static void Main()
        {
            Application.Run(new MainView());
        }

        private void SyncButton_Click(object sender, EventArgs e)
        {
            // ShowDialog only hides a modal form when it closes, so this using block is what
            // disposes the dialog once it returns.
            using (sync dialog = new sync(this))
            {
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// The PIN block: the first 17 bytes of PWBINI.ini, the PIN in ASCII, zero-padded.
        /// </summary>
        public byte[] GetPINBlock()
        {
            // 17 bytes, the length of header bytes 16-32; a shorter file leaves the rest of the
            // block zero.
            byte[] block = new byte[0x11];
            using (FileStream stream = new FileStream(KPWBFileINI, FileMode.Open, FileAccess.Read))
            {
                stream.Read(block, 0, block.Length);
            }
            return block;
        }

        public bool PasswordEquals(byte[] aFirst, byte[] aSecond)
        {
            // Arrays of different lengths differ at once; two empty arrays are equal.
            if (aFirst.Length != aSecond.Length)
            {
                return false;
            }
            for (int i = 0; i < aFirst.Length; i++)
            {
                if (aFirst[i] != aSecond[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// aCode is the PIN text (the PIN block up to its first zero byte), bCode that text
        /// reversed.
        /// </summary>
        public void getcode(out string aCode, out string bCode)
        {
            byte[] block = this.GetPINBlock();
            // IndexOf gives -1 when no byte is zero, and then all 17 bytes become the text. For
            // the block "1234" followed by zeros, length is 4, aCode is "1234" and bCode "4321".
            int length = Array.IndexOf(block, (byte) 0);
            aCode = Encoding.ASCII.GetString(block, 0, length < 0 ? block.Length : length);
            char[] reversed = aCode.ToCharArray();
            Array.Reverse(reversed);
            bCode = new string(reversed);
        }
    }
}
