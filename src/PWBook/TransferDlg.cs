namespace PWBook
{
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using CONNAPI;

    /// <summary>
    /// The small window shown while files move between the PC and the phone. It holds the
    /// connection to the phone and one transfer at a time.
    /// </summary>
    public class TransferDlg : Form
    {
        private Label FileName;
        private uint iOptions;
        private string iFileName;
        private string iSourcePath;
        private string iTargetPath;

        /// <summary>
        /// Opens the connection to the phone and tells aFather whether the phone is connected.
        /// </summary>
        public TransferDlg(sync aFather)
        {
            this.FileName = new Label();
            this.FileName.Name = "FileName";
            this.FileName.Location = new Point(8, 12);
            this.FileName.Size = new Size(264, 20);
            this.ClientSize = new Size(280, 44);
            this.Controls.Add(this.FileName);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Transfer";
            aFather.ConnectionChanged(PhoneFileSystem.Open());
        }

        /// <summary>
        /// Empties aFiles and fills it with the names of the files in the phone folder aPhonePath.
        /// </summary>
        public bool ShowFolder(string aPhonePath, ArrayList aFiles)
        {
            aFiles.Clear();
            return PhoneFileSystem.ListFiles(aPhonePath, aFiles);
        }

        /// <summary>
        /// Deletes each of aFiles from the phone folder aPhonePath; false at the first failure.
        /// </summary>
        public bool DeletePhoneFile(ArrayList aFiles, string aPhonePath)
        {
            foreach (string name in aFiles)
            {
                if (!PhoneFileSystem.DeleteFile(aPhonePath, name))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps one transfer for DoTransfer. aDirection is CONA_DIRECT_PHONE_TO_PC or
        /// CONA_DIRECT_PC_TO_PHONE; aOverwrite lets the file replace one of the same name.
        /// </summary>
        public void SetParameters(uint aDirection, string aFileName, string aSourcePath, string aTargetPath, bool aOverwrite)
        {
            this.iOptions = aDirection;
            if (aOverwrite)
            {
                this.iOptions |= CONAPI_CONSTANTS.CONA_OVERWRITE;
            }
            this.iFileName = aFileName;
            this.iSourcePath = aSourcePath;
            this.iTargetPath = aTargetPath;
        }

        public bool DoTransfer()
        {
            this.FileName.Text = this.iFileName;
            this.FileName.Refresh();
            return PhoneFileSystem.CopyFile(this.iOptions, this.iFileName, this.iSourcePath, this.iTargetPath);
        }

        /// <summary>
        /// Ends the connection to the phone.
        /// </summary>
        public void Release()
        {
            PhoneFileSystem.Close();
        }
    }
}
