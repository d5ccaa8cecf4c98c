/*
 * Synchronizes the PWBook data files between the PC data folder and a connected phone, through a
 * dialog with three choices: the PC overwrites the phone, the phone overwrites the PC, or the two
 * are merged. Pressing OK runs a fixed sequence. BackupFiles fills the working folders Merge/PC/
 * and Merge/Phone/, then PhonePINVerify checks each phone file header against the PC INI and sets
 * the version flag, then the user confirms, and then the chosen operation runs. For a merge,
 * MergeData copies one side into Merge/, FileMerge folds the other side's records into it, and the
 * result replaces the files on both sides. The working folders are relative to the current
 * directory the constructor creates them in.
 */
namespace PWBook
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Text;
    using System.Windows.Forms;
    using CONNAPI;

    public class sync : Form
    {
        private const string KPWBBankAccount = "BankAccount.txt";
        private const string KPWBBankAccountT = "BankAccount.tmp";
        private const string KPWBCredit = "Credit.txt";
        private const string KPWBCreditT = "Credit.tmp";
        private const string KPWBFileINI = "PWBINI.ini";
        private const string KPWBMailbox = "Mailbox.txt";
        private const string KPWBMailboxT = "Mailbox.tmp";
        /// <summary>
        /// Merge/ holds the merge result, and its PC/ and Phone/ subfolders hold copies of each
        /// side's files; all three are relative to the current directory, and their lengths are
        /// used to strip the folder prefix from listed paths.
        /// </summary>
        private const string KPWbMerge = "Merge/";
        private const string KPWBMergePC = "Merge/PC/";
        private const string KPWBMergePhone = "Merge/Phone/";
        /// <summary>
        /// Absolute folder of the PC data files; OverwritePC deletes every .txt file here before
        /// copying replacements in.
        /// </summary>
        private const string KPWbook = @"C:/Program Files/PWBookData/";
        private const string KPWBOthers = "Others.txt";
        private const string KPWBOthersT = "Others.tmp";
        private const string KPWBPersonal = "Personal.txt";
        private const string KPWBPersonalT = "Personal.tmp";
        /// <summary>
        /// Folder on the phone that ShowFolder lists and that transfers read from and write to.
        /// </summary>
        private const string KPWBPhonePath = @"\\C:\Data\PWBook\";
        private const string KPWBSoftware = "Product.txt";
        private const string KPWBSoftwareT = "Product.tmp";
        private const string KPWBWebsite = "Website.txt";
        private const string KPWBWebsiteT = "Website.tmp";
        /// <summary>
        /// Full path of the directory that contains Merge, ending in a slash so folder constants
        /// can be appended for the phone transfers.
        /// </summary>
        private string iAppPath;
        /// <summary>
        /// Both documents are rebuilt on every FileMerge call: iDocument holds the incoming side's
        /// records, iDocumentMerge the records being merged into.
        /// </summary>
        private CDocumentProcess iDocument;
        private CDocumentProcess iDocumentMerge;
        private MainView iFather;
        /// <summary>
        /// Left unset, the field keeps the enum's first value, OverwriteMobile, which matches the
        /// radioPC button the constructor selects.
        /// </summary>
        private OperationType iOperation;
        /// <summary>
        /// Starts true, and only PhonePINVerify can clear it; once cleared it stays false for the
        /// life of this form.
        /// </summary>
        private bool iSameVersion;
        private TransferDlg iTransferDlg;
        /// <summary>
        /// File names in the phone folder, filled by ShowFolder and used for downloading in
        /// BackupFiles and for deleting in OverwriteMobile.
        /// </summary>
        private ArrayList PhoneFile;
        private RadioButton radioPC;
        private RadioButton radioMobile;
        private RadioButton radioMerge;
        private GroupBox groupBox1;
        private Button OkButton;
        private Button MyCancelButton;
        public Label Prompt;
        private Container components = null;

        public sync(MainView aFather)
        {
            this.InitializeComponent();
            this.iSameVersion = true;
            this.radioPC.Select();
            this.iFather = aFather;
            this.iTransferDlg = new TransferDlg(this);
            // Any Merge folder left from an earlier run is removed with its contents, so each
            // dialog starts with empty working folders.
            if (Directory.Exists("Merge"))
            {
                Directory.Delete("Merge", true);
            }
            Directory.CreateDirectory("Merge");
            Directory.SetCurrentDirectory("Merge");
            Directory.CreateDirectory("PC");
            Directory.CreateDirectory("Phone");
            // Returning to the parent matters, because the relative constants such as Merge/PC/
            // and the iAppPath captured below both assume the current directory is the one holding
            // Merge.
            Directory.SetCurrentDirectory("..");
            this.PhoneFile = new ArrayList();
            this.iAppPath = Directory.GetCurrentDirectory() + @"/";
        }

        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(sync));
            this.radioPC = new RadioButton();
            this.radioMobile = new RadioButton();
            this.radioMerge = new RadioButton();
            this.groupBox1 = new GroupBox();
            this.OkButton = new Button();
            this.MyCancelButton = new Button();
            this.Prompt = new Label();
            this.SuspendLayout();
            // 
            // radioPC
            // 
            this.radioPC.AccessibleDescription = resources.GetString("radioPC.AccessibleDescription");
            this.radioPC.AccessibleName = resources.GetString("radioPC.AccessibleName");
            this.radioPC.Anchor = (AnchorStyles)resources.GetObject("radioPC.Anchor");
            this.radioPC.Appearance = (Appearance)resources.GetObject("radioPC.Appearance");
            this.radioPC.BackgroundImage = (Image)resources.GetObject("radioPC.BackgroundImage");
            this.radioPC.CheckAlign = (ContentAlignment)resources.GetObject("radioPC.CheckAlign");
            this.radioPC.Dock = (DockStyle)resources.GetObject("radioPC.Dock");
            this.radioPC.Enabled = (bool)resources.GetObject("radioPC.Enabled");
            this.radioPC.FlatStyle = (FlatStyle)resources.GetObject("radioPC.FlatStyle");
            this.radioPC.Font = (Font)resources.GetObject("radioPC.Font");
            this.radioPC.Image = (Image)resources.GetObject("radioPC.Image");
            this.radioPC.ImageAlign = (ContentAlignment)resources.GetObject("radioPC.ImageAlign");
            this.radioPC.ImageIndex = (int)resources.GetObject("radioPC.ImageIndex");
            this.radioPC.ImeMode = (ImeMode)resources.GetObject("radioPC.ImeMode");
            this.radioPC.Location = (Point)resources.GetObject("radioPC.Location");
            this.radioPC.Name = "radioPC";
            this.radioPC.RightToLeft = (RightToLeft)resources.GetObject("radioPC.RightToLeft");
            this.radioPC.Size = (Size)resources.GetObject("radioPC.Size");
            this.radioPC.TabIndex = (int)resources.GetObject("radioPC.TabIndex");
            this.radioPC.Text = resources.GetString("radioPC.Text");
            this.radioPC.TextAlign = (ContentAlignment)resources.GetObject("radioPC.TextAlign");
            this.radioPC.Visible = (bool)resources.GetObject("radioPC.Visible");
            this.radioPC.CheckedChanged += new EventHandler(this.radioPC_CheckedChanged);
            // 
            // radioMobile
            // 
            this.radioMobile.AccessibleDescription = resources.GetString("radioMobile.AccessibleDescription");
            this.radioMobile.AccessibleName = resources.GetString("radioMobile.AccessibleName");
            this.radioMobile.Anchor = (AnchorStyles)resources.GetObject("radioMobile.Anchor");
            this.radioMobile.Appearance = (Appearance)resources.GetObject("radioMobile.Appearance");
            this.radioMobile.BackgroundImage = (Image)resources.GetObject("radioMobile.BackgroundImage");
            this.radioMobile.CheckAlign = (ContentAlignment)resources.GetObject("radioMobile.CheckAlign");
            this.radioMobile.Dock = (DockStyle)resources.GetObject("radioMobile.Dock");
            this.radioMobile.Enabled = (bool)resources.GetObject("radioMobile.Enabled");
            this.radioMobile.FlatStyle = (FlatStyle)resources.GetObject("radioMobile.FlatStyle");
            this.radioMobile.Font = (Font)resources.GetObject("radioMobile.Font");
            this.radioMobile.Image = (Image)resources.GetObject("radioMobile.Image");
            this.radioMobile.ImageAlign = (ContentAlignment)resources.GetObject("radioMobile.ImageAlign");
            this.radioMobile.ImageIndex = (int)resources.GetObject("radioMobile.ImageIndex");
            this.radioMobile.ImeMode = (ImeMode)resources.GetObject("radioMobile.ImeMode");
            this.radioMobile.Location = (Point)resources.GetObject("radioMobile.Location");
            this.radioMobile.Name = "radioMobile";
            this.radioMobile.RightToLeft = (RightToLeft)resources.GetObject("radioMobile.RightToLeft");
            this.radioMobile.Size = (Size)resources.GetObject("radioMobile.Size");
            this.radioMobile.TabIndex = (int)resources.GetObject("radioMobile.TabIndex");
            this.radioMobile.Text = resources.GetString("radioMobile.Text");
            this.radioMobile.TextAlign = (ContentAlignment)resources.GetObject("radioMobile.TextAlign");
            this.radioMobile.Visible = (bool)resources.GetObject("radioMobile.Visible");
            this.radioMobile.CheckedChanged += new EventHandler(this.radioMobile_CheckedChanged);
            // 
            // radioMerge
            // 
            this.radioMerge.AccessibleDescription = resources.GetString("radioMerge.AccessibleDescription");
            this.radioMerge.AccessibleName = resources.GetString("radioMerge.AccessibleName");
            this.radioMerge.Anchor = (AnchorStyles)resources.GetObject("radioMerge.Anchor");
            this.radioMerge.Appearance = (Appearance)resources.GetObject("radioMerge.Appearance");
            this.radioMerge.BackgroundImage = (Image)resources.GetObject("radioMerge.BackgroundImage");
            this.radioMerge.CheckAlign = (ContentAlignment)resources.GetObject("radioMerge.CheckAlign");
            this.radioMerge.Dock = (DockStyle)resources.GetObject("radioMerge.Dock");
            this.radioMerge.Enabled = (bool)resources.GetObject("radioMerge.Enabled");
            this.radioMerge.FlatStyle = (FlatStyle)resources.GetObject("radioMerge.FlatStyle");
            this.radioMerge.Font = (Font)resources.GetObject("radioMerge.Font");
            this.radioMerge.Image = (Image)resources.GetObject("radioMerge.Image");
            this.radioMerge.ImageAlign = (ContentAlignment)resources.GetObject("radioMerge.ImageAlign");
            this.radioMerge.ImageIndex = (int)resources.GetObject("radioMerge.ImageIndex");
            this.radioMerge.ImeMode = (ImeMode)resources.GetObject("radioMerge.ImeMode");
            this.radioMerge.Location = (Point)resources.GetObject("radioMerge.Location");
            this.radioMerge.Name = "radioMerge";
            this.radioMerge.RightToLeft = (RightToLeft)resources.GetObject("radioMerge.RightToLeft");
            this.radioMerge.Size = (Size)resources.GetObject("radioMerge.Size");
            this.radioMerge.TabIndex = (int)resources.GetObject("radioMerge.TabIndex");
            this.radioMerge.Text = resources.GetString("radioMerge.Text");
            this.radioMerge.TextAlign = (ContentAlignment)resources.GetObject("radioMerge.TextAlign");
            this.radioMerge.Visible = (bool)resources.GetObject("radioMerge.Visible");
            this.radioMerge.CheckedChanged += new EventHandler(this.radioMerge_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
            this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
            this.groupBox1.Anchor = (AnchorStyles)resources.GetObject("groupBox1.Anchor");
            this.groupBox1.BackgroundImage = (Image)resources.GetObject("groupBox1.BackgroundImage");
            this.groupBox1.Dock = (DockStyle)resources.GetObject("groupBox1.Dock");
            this.groupBox1.Enabled = (bool)resources.GetObject("groupBox1.Enabled");
            this.groupBox1.Font = (Font)resources.GetObject("groupBox1.Font");
            this.groupBox1.ImeMode = (ImeMode)resources.GetObject("groupBox1.ImeMode");
            this.groupBox1.Location = (Point)resources.GetObject("groupBox1.Location");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.RightToLeft = (RightToLeft)resources.GetObject("groupBox1.RightToLeft");
            this.groupBox1.Size = (Size)resources.GetObject("groupBox1.Size");
            this.groupBox1.TabIndex = (int)resources.GetObject("groupBox1.TabIndex");
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = resources.GetString("groupBox1.Text");
            this.groupBox1.Visible = (bool)resources.GetObject("groupBox1.Visible");
            // 
            // OkButton
            // 
            this.OkButton.AccessibleDescription = resources.GetString("OkButton.AccessibleDescription");
            this.OkButton.AccessibleName = resources.GetString("OkButton.AccessibleName");
            this.OkButton.Anchor = (AnchorStyles)resources.GetObject("OkButton.Anchor");
            this.OkButton.BackgroundImage = (Image)resources.GetObject("OkButton.BackgroundImage");
            this.OkButton.Dock = (DockStyle)resources.GetObject("OkButton.Dock");
            this.OkButton.Enabled = (bool)resources.GetObject("OkButton.Enabled");
            this.OkButton.FlatStyle = (FlatStyle)resources.GetObject("OkButton.FlatStyle");
            this.OkButton.Font = (Font)resources.GetObject("OkButton.Font");
            this.OkButton.Image = (Image)resources.GetObject("OkButton.Image");
            this.OkButton.ImageAlign = (ContentAlignment)resources.GetObject("OkButton.ImageAlign");
            this.OkButton.ImageIndex = (int)resources.GetObject("OkButton.ImageIndex");
            this.OkButton.ImeMode = (ImeMode)resources.GetObject("OkButton.ImeMode");
            this.OkButton.Location = (Point)resources.GetObject("OkButton.Location");
            this.OkButton.Name = "OkButton";
            this.OkButton.RightToLeft = (RightToLeft)resources.GetObject("OkButton.RightToLeft");
            this.OkButton.Size = (Size)resources.GetObject("OkButton.Size");
            this.OkButton.TabIndex = (int)resources.GetObject("OkButton.TabIndex");
            this.OkButton.Text = resources.GetString("OkButton.Text");
            this.OkButton.TextAlign = (ContentAlignment)resources.GetObject("OkButton.TextAlign");
            this.OkButton.Visible = (bool)resources.GetObject("OkButton.Visible");
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            // 
            // MyCancelButton
            // 
            this.MyCancelButton.AccessibleDescription = resources.GetString("MyCancelButton.AccessibleDescription");
            this.MyCancelButton.AccessibleName = resources.GetString("MyCancelButton.AccessibleName");
            this.MyCancelButton.Anchor = (AnchorStyles)resources.GetObject("MyCancelButton.Anchor");
            this.MyCancelButton.BackgroundImage = (Image)resources.GetObject("MyCancelButton.BackgroundImage");
            this.MyCancelButton.Dock = (DockStyle)resources.GetObject("MyCancelButton.Dock");
            this.MyCancelButton.Enabled = (bool)resources.GetObject("MyCancelButton.Enabled");
            this.MyCancelButton.FlatStyle = (FlatStyle)resources.GetObject("MyCancelButton.FlatStyle");
            this.MyCancelButton.Font = (Font)resources.GetObject("MyCancelButton.Font");
            this.MyCancelButton.Image = (Image)resources.GetObject("MyCancelButton.Image");
            this.MyCancelButton.ImageAlign = (ContentAlignment)resources.GetObject("MyCancelButton.ImageAlign");
            this.MyCancelButton.ImageIndex = (int)resources.GetObject("MyCancelButton.ImageIndex");
            this.MyCancelButton.ImeMode = (ImeMode)resources.GetObject("MyCancelButton.ImeMode");
            this.MyCancelButton.Location = (Point)resources.GetObject("MyCancelButton.Location");
            this.MyCancelButton.Name = "MyCancelButton";
            this.MyCancelButton.RightToLeft = (RightToLeft)resources.GetObject("MyCancelButton.RightToLeft");
            this.MyCancelButton.Size = (Size)resources.GetObject("MyCancelButton.Size");
            this.MyCancelButton.TabIndex = (int)resources.GetObject("MyCancelButton.TabIndex");
            this.MyCancelButton.Text = resources.GetString("MyCancelButton.Text");
            this.MyCancelButton.TextAlign = (ContentAlignment)resources.GetObject("MyCancelButton.TextAlign");
            this.MyCancelButton.Visible = (bool)resources.GetObject("MyCancelButton.Visible");
            this.MyCancelButton.Click += new EventHandler(this.MyCancelButton_Click);
            // 
            // Prompt
            // 
            this.Prompt.AccessibleDescription = resources.GetString("Prompt.AccessibleDescription");
            this.Prompt.AccessibleName = resources.GetString("Prompt.AccessibleName");
            this.Prompt.Anchor = (AnchorStyles)resources.GetObject("Prompt.Anchor");
            this.Prompt.AutoSize = (bool)resources.GetObject("Prompt.AutoSize");
            this.Prompt.Dock = (DockStyle)resources.GetObject("Prompt.Dock");
            this.Prompt.Enabled = (bool)resources.GetObject("Prompt.Enabled");
            this.Prompt.Font = (Font)resources.GetObject("Prompt.Font");
            this.Prompt.Image = (Image)resources.GetObject("Prompt.Image");
            this.Prompt.ImageAlign = (ContentAlignment)resources.GetObject("Prompt.ImageAlign");
            this.Prompt.ImageIndex = (int)resources.GetObject("Prompt.ImageIndex");
            this.Prompt.ImeMode = (ImeMode)resources.GetObject("Prompt.ImeMode");
            this.Prompt.Location = (Point)resources.GetObject("Prompt.Location");
            this.Prompt.Name = "Prompt";
            this.Prompt.RightToLeft = (RightToLeft)resources.GetObject("Prompt.RightToLeft");
            this.Prompt.Size = (Size)resources.GetObject("Prompt.Size");
            this.Prompt.TabIndex = (int)resources.GetObject("Prompt.TabIndex");
            this.Prompt.Text = resources.GetString("Prompt.Text");
            this.Prompt.TextAlign = (ContentAlignment)resources.GetObject("Prompt.TextAlign");
            this.Prompt.Visible = (bool)resources.GetObject("Prompt.Visible");
            // 
            // sync
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = (Size)resources.GetObject("$this.AutoScaleBaseSize");
            this.AutoScroll = (bool)resources.GetObject("$this.AutoScroll");
            this.AutoScrollMargin = (Size)resources.GetObject("$this.AutoScrollMargin");
            this.AutoScrollMinSize = (Size)resources.GetObject("$this.AutoScrollMinSize");
            this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
            this.ClientSize = (Size)resources.GetObject("$this.ClientSize");
            this.ControlBox = false;
            this.Controls.Add(this.Prompt);
            this.Controls.Add(this.MyCancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.radioMerge);
            this.Controls.Add(this.radioMobile);
            this.Controls.Add(this.radioPC);
            this.Controls.Add(this.groupBox1);
            this.Enabled = (bool)resources.GetObject("$this.Enabled");
            this.Font = (Font)resources.GetObject("$this.Font");
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.ImeMode = (ImeMode)resources.GetObject("$this.ImeMode");
            this.Location = (Point)resources.GetObject("$this.Location");
            this.MaximumSize = (Size)resources.GetObject("$this.MaximumSize");
            this.MinimumSize = (Size)resources.GetObject("$this.MinimumSize");
            this.Name = "sync";
            this.RightToLeft = (RightToLeft)resources.GetObject("$this.RightToLeft");
            this.StartPosition = (FormStartPosition)resources.GetObject("$this.StartPosition");
            this.Text = resources.GetString("$this.Text");
            this.Load += new EventHandler(this.sync_Load);
            this.ResumeLayout(false);
        }

        private void sync_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The handler ignores the Checked value and sets the operation every time the event fires.
        /// </summary>
        private void radioPC_CheckedChanged(object sender, EventArgs e)
        {
            this.iOperation = OperationType.OverwriteMobile;
        }

        private void radioMobile_CheckedChanged(object sender, EventArgs e)
        {
            this.iOperation = OperationType.OverwritePC;
        }

        private void radioMerge_CheckedChanged(object sender, EventArgs e)
        {
            this.iOperation = OperationType.Merge;
        }

        /// <summary>
        /// Copies each of the seven PC data files that exists into Merge/PC/, then downloads every
        /// file in the phone folder into Merge/Phone/. Returns false on the first failed listing or
        /// transfer, or on any exception. The overwrite and merge steps read only from these
        /// copies.
        /// </summary>
        private bool BackupFiles()
        {
            try
            {
                if (File.Exists(KPWbook + KPWBBankAccount))
                {
                    File.Copy(KPWbook + KPWBBankAccount, KPWBMergePC + KPWBBankAccount, true);
                }
                if (File.Exists(KPWbook + KPWBWebsite))
                {
                    File.Copy(KPWbook + KPWBWebsite, KPWBMergePC + KPWBWebsite, true);
                }
                if (File.Exists(KPWbook + KPWBCredit))
                {
                    File.Copy(KPWbook + KPWBCredit, KPWBMergePC + KPWBCredit, true);
                }
                if (File.Exists(KPWbook + KPWBMailbox))
                {
                    File.Copy(KPWbook + KPWBMailbox, KPWBMergePC + KPWBMailbox, true);
                }
                if (File.Exists(KPWbook + KPWBSoftware))
                {
                    File.Copy(KPWbook + KPWBSoftware, KPWBMergePC + KPWBSoftware, true);
                }
                if (File.Exists(KPWbook + KPWBOthers))
                {
                    File.Copy(KPWbook + KPWBOthers, KPWBMergePC + KPWBOthers, true);
                }
                if (File.Exists(KPWbook + KPWBPersonal))
                {
                    File.Copy(KPWbook + KPWBPersonal, KPWBMergePC + KPWBPersonal, true);
                }

                // A failed listing of the phone folder ends the backup before any download.
                if (!this.iTransferDlg.ShowFolder(KPWBPhonePath, this.PhoneFile))
                {
                    return false;
                }
                foreach (string fileName in this.PhoneFile)
                {
                    // The destination is built from iAppPath, so the transfer gets a full path
                    // rather than one relative to the current directory.
                    this.iTransferDlg.SetParameters(CONAPI_CONSTANTS.CONA_DIRECT_PHONE_TO_PC, fileName, KPWBPhonePath, this.iAppPath + KPWBMergePhone, true);
                    if (!this.iTransferDlg.DoTransfer())
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the connected or lost prompt, and enables OK only while a phone is connected.
        /// </summary>
        public void ConnectionChanged(bool isConnected)
        {
            if (isConnected)
            {
                this.Prompt.Text = MyRs.rm.GetString("PhoneConnected");
                this.OkButton.Enabled = true;
            }
            else
            {
                this.Prompt.Text = MyRs.rm.GetString("PhoneLost");
                this.OkButton.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Merges the records of aFile into aFileM and rewrites aFileM. Both files start with a
        /// 48-byte header that is read past before ReadFile. Any exception shows the PIN error
        /// message and returns false; aFileM is deleted only just before it is rewritten.
        /// </summary>
        private bool FileMerge(string aFile, string aFileM)
        {
            // Fresh documents for each file pair, so records from a previously merged file never
            // mix in.
            this.iDocument = new CDocumentProcess(this.iFather);
            this.iDocumentMerge = new CDocumentProcess(this.iFather);
            string aCode;
            string bCode;
            // Both documents get the same two codes from the main view before anything is read.
            this.iFather.getcode(out aCode, out bCode);
            this.iDocument.setcode(aCode, bCode);
            this.iDocumentMerge.setcode(aCode, bCode);
            AccountType bank;
            // The account type comes from the file name after the "Merge/" prefix; for example
            // "Merge/Credit.txt" becomes "Credit.txt" after Substring(6) and selects Credit.
            if (aFileM.Substring(KPWbMerge.Length).Equals(KPWBBankAccount))
            {
                bank = AccountType.Bank;
            }
            else if (aFileM.Substring(KPWbMerge.Length).Equals(KPWBCredit))
            {
                bank = AccountType.Credit;
            }
            else if (aFileM.Substring(KPWbMerge.Length).Equals(KPWBSoftware))
            {
                bank = AccountType.Software;
            }
            else if (aFileM.Substring(KPWbMerge.Length).Equals(KPWBMailbox))
            {
                bank = AccountType.Mailbox;
            }
            else if (aFileM.Substring(KPWbMerge.Length).Equals(KPWBOthers))
            {
                bank = AccountType.Others;
            }
            else if (aFileM.Substring(KPWbMerge.Length).Equals(KPWBPersonal))
            {
                bank = AccountType.Personal;
            }
            else if (aFileM.Substring(KPWbMerge.Length).Equals(KPWBWebsite))
            {
                bank = AccountType.Website;
            }
            else
            {
                // A name that matches none of the seven files is handled as Website.
                bank = AccountType.Website;
            }
            FileStream stream = null;
            FileStream stream2 = null;
            try
            {
                stream = new FileStream(aFile, FileMode.Open);
                // The same 48-byte buffer is used to step past the header of each file, and its
                // contents are discarded.
                byte[] buffer = new byte[0x30];
                stream.Read(buffer, 0, 0x30);
                this.iDocument.ReadFile(stream, bank);
                stream2 = new FileStream(aFileM, FileMode.Open);
                stream2.Read(buffer, 0, 0x30);
                this.iDocumentMerge.ReadFile(stream2, bank);
                stream.Close();
                stream2.Close();
                // num4 is fixed before any record is appended, so appended records are never
                // compared against later incoming records.
                int num3 = this.iDocument.GetItemList(bank).Count;
                int num4 = this.iDocumentMerge.GetItemList(bank).Count;
                for (int i = 0; i < num3; i++)
                {
                    CBankAccount account = this.iDocument.GetItem(i, bank);
                    bool flag = true;
                    bool flag2 = false;
                    for (int k = 0; k < num4; k++)
                    {
                        CBankAccount account2 = this.iDocumentMerge.GetItem(k, bank);
                        // flag2 becomes true only when a merge-side record has the same first
                        // field, which the loop treats as the record's name; the loop breaks on
                        // that first match.
                        flag2 = account.iText[0].Equals(account2.iText[0]);
                        if (!flag2)
                        {
                            continue;
                        }
                        int num6 = account.iText.Count;
                        // Every field of the incoming record is compared by position, and flag is
                        // cleared at the first difference.
                        for (int j = 0; j < num6; j++)
                        {
                            if (account.iText[j].Equals(account2.iText[j]))
                            {
                                continue;
                            }
                            flag = false;
                            break;
                        }
                        break;
                    }
                    ArrayList list = this.iDocumentMerge.GetItemList(bank);
                    int num11 = 2;
                    bool flag3 = true;
                    // An incoming record whose name is not found is appended as a copy.
                    if (!flag2)
                    {
                        CBankAccount account3 = this.iDocumentMerge.GetItem(this.iDocumentMerge.AddNewItem(bank), bank);
                        account3.SetItemContents(account);
                        string str = (string) account.iText[0];
                        // If the name is already present in the list, the copy's first field is
                        // replaced with the name plus "-2", "-3" and so on, using the first suffix
                        // not in the list.
                        if (list.Contains(str))
                        {
                            account3.iText.RemoveAt(0);
                            while (flag3)
                            {
                                str = account.iText[0].ToString() + "-" + num11.ToString();
                                if (list.Contains(str))
                                {
                                    num11++;
                                    continue;
                                }
                                flag3 = false;
                            }
                            account3.iText.Insert(0, str);
                        }
                        continue;
                    }
                    // Same name but different contents: a renamed copy is appended and the
                    // existing record is kept. For example, a differing "Mail" is added as
                    // "Mail-2", or as "Mail-3" if "Mail-2" is already in the list. Identical
                    // records add nothing.
                    if (flag2 && !flag)
                    {
                        int index = this.iDocumentMerge.AddNewItem(bank);
                        CBankAccount account4 = this.iDocumentMerge.GetItem(index, bank);
                        account4.SetItemContents(account);
                        account4.iText.RemoveAt(0);
                        string str2 = account.iText[0] + " 2";
                        while (flag3)
                        {
                            str2 = account.iText[0] + "-" + num11.ToString();
                            if (list.Contains(str2))
                            {
                                num11++;
                            }
                            else
                            {
                                flag3 = false;
                            }
                        }
                        account4.iText.Insert(0, str2);
                    }
                }
                // The old file is deleted first because FileMode.CreateNew throws when the file
                // exists.
                File.Delete(aFileM);
                stream2 = new FileStream(aFileM, FileMode.CreateNew);
                this.iDocumentMerge.WriteFile(stream2, bank, this.iFather);
                stream2.Close();
            }
            catch
            {
                // stream2 may already point at the output file, so whichever stream is open at the
                // failure is closed before the error message is shown.
                if (stream != null)
                {
                    stream.Close();
                }
                if (stream2 != null)
                {
                    stream2.Close();
                }
                MessageBox.Show(this, MyRs.rm.GetString("PINErrWithBlank"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        private bool Merge(bool iWithPC)
        {
            // The listings are taken before any copying, so files copied into Merge/ in this call
            // are not matched again.
            string[] phoneFiles = Directory.GetFiles(KPWBMergePhone, "*.txt");
            string[] pcFiles = Directory.GetFiles(KPWBMergePC, "*.txt");
            string[] mergeFiles = Directory.GetFiles(KPWbMerge, "*.txt");
            // With iWithPC, the PC copies are merged into Merge/, which already holds the phone
            // files; otherwise the phone copies are merged into the PC files.
            if (iWithPC)
            {
                foreach (string pcFile in pcFiles)
                {
                    bool flag = false;
                    foreach (string mergeFile in mergeFiles)
                    {
                        // Files are paired by bare file name after each folder prefix is stripped.
                        if (pcFile.Remove(0, KPWBMergePC.Length).Equals(mergeFile.Remove(0, KPWbMerge.Length)))
                        {
                            flag = true;
                            if (!this.FileMerge(pcFile, mergeFile))
                            {
                                return false;
                            }
                            break;
                        }
                        // flag is reset after each non-matching name, so it stays true only when
                        // the inner loop broke on a match.
                        flag = false;
                    }
                    // A file with no counterpart in Merge/ is copied in unchanged.
                    if (!flag)
                    {
                        File.Copy(pcFile, KPWbMerge + pcFile.Remove(0, KPWBMergePC.Length), true);
                    }
                }
                return true;
            }
            foreach (string phoneFile in phoneFiles)
            {
                bool flag2 = false;
                foreach (string mergeFile in mergeFiles)
                {
                    if (phoneFile.Remove(0, KPWBMergePhone.Length).Equals(mergeFile.Remove(0, KPWbMerge.Length)))
                    {
                        flag2 = true;
                        if (!this.FileMerge(phoneFile, mergeFile))
                        {
                            return false;
                        }
                        break;
                    }
                    flag2 = false;
                }
                if (!flag2)
                {
                    File.Copy(phoneFile, KPWbMerge + phoneFile.Remove(0, KPWBMergePhone.Length), true);
                }
            }
            return true;
        }

        private bool MergeData()
        {
            string[] phoneFiles = Directory.GetFiles(KPWBMergePhone, "*.txt");
            string[] pcFiles = Directory.GetFiles(KPWBMergePC, "*.txt");
            // The side with more .txt files becomes the base in Merge/, and the other side is
            // merged into it. For example, with 5 phone files and 3 PC files, the phone files are
            // copied and Merge(true) folds the PC files in; on a tie the PC files are the base.
            if (phoneFiles.Length > pcFiles.Length)
            {
                foreach (string phoneFile in phoneFiles)
                {
                    File.Copy(phoneFile, KPWbMerge + phoneFile.Remove(0, KPWBMergePhone.Length), true);
                }
                return this.Merge(true);
            }
            foreach (string pcFile in pcFiles)
            {
                File.Copy(pcFile, KPWbMerge + pcFile.Remove(0, KPWBMergePC.Length), true);
            }
            return this.Merge(false);
        }

        private void MyCancelButton_Click(object sender, EventArgs e)
        {
            // Releases the transfer dialog before the form closes.
            this.iTransferDlg.Release();
            base.Close();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            DialogResult result = DialogResult.No;
            // Any transfer dialog from an earlier press is disposed and replaced, so each run gets
            // a new one.
            if (!this.iTransferDlg.IsDisposed)
            {
                this.iTransferDlg.Dispose();
                this.iTransferDlg.Close();
            }
            this.iTransferDlg = new TransferDlg(this);
            this.iTransferDlg.Show();
            if (!this.BackupFiles())
            {
                MessageBox.Show(this, MyRs.rm.GetString("OperFail"), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.iTransferDlg.Close();
                base.Close();
                return;
            }
            // PhonePINVerify reads the phone copies that BackupFiles downloaded, and it also sets
            // iSameVersion, so it must run before the version check below.
            if (!this.PhonePINVerify())
            {
                MessageBox.Show(this, MyRs.rm.GetString("PINMustSameforPCAndMobile"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.iTransferDlg.Dispose();
                this.iTransferDlg.Close();
                base.Close();
                return;
            }
            if (!this.iSameVersion)
            {
                MessageBox.Show(this, MyRs.rm.GetString("VersionMustSameforPCAndMobile"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.iTransferDlg.Dispose();
                this.iTransferDlg.Close();
                base.Close();
                return;
            }
            switch (this.iOperation)
            {
                case OperationType.Merge:
                    result = MessageBox.Show(this, MyRs.rm.GetString("PCAndMobileDataMerge"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    break;
                case OperationType.OverwritePC:
                    result = MessageBox.Show(this, MyRs.rm.GetString("PCOverwrittenByMoblie"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    break;
                case OperationType.OverwriteMobile:
                    result = MessageBox.Show(this, MyRs.rm.GetString("MobileOverwrittenByPC"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    break;
            }
            // Answering No discards the transfer dialog but leaves this form open for another try.
            if (result == DialogResult.No)
            {
                this.iTransferDlg.Dispose();
                this.iTransferDlg.Close();
                return;
            }
            bool success = false;
            switch (this.iOperation)
            {
                // The merged result in Merge\ is written to both the PC and the phone only after a
                // successful merge. success covers the merge and both overwrites.
                case OperationType.Merge:
                    success = this.MergeData();
                    success = success && this.OverwritePC(true);
                    success = success && this.OverwriteMobile(true);
                    break;
                case OperationType.OverwritePC:
                    // The non-merge overwrites use the copies made by BackupFiles: Merge/Phone/
                    // for the PC and Merge/PC/ for the phone.
                    success = this.OverwritePC(false);
                    break;
                case OperationType.OverwriteMobile:
                    success = this.OverwriteMobile(false);
                    break;
            }
            this.iTransferDlg.Dispose();
            this.iTransferDlg.Close();
            if (!success)
            {
                MessageBox.Show(this, MyRs.rm.GetString("CriticalFail"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // A failed run sets DialogResult to No without calling Close.
                base.DialogResult = DialogResult.No;
                return;
            }
            MessageBox.Show(this, MyRs.rm.GetString("DataSYNCSuccess"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Deletes every phone file listed by ShowFolder, then uploads from Merge\ (merge) or
        /// Merge\PC\ (overwrite). A failed transfer returns false.
        /// </summary>
        private bool OverwriteMobile(bool isMerge)
        {
            // The phone folder is listed again here, so PhoneFile reflects what is on the phone at
            // this moment before those files are deleted.
            if (!this.iTransferDlg.ShowFolder(KPWBPhonePath, this.PhoneFile))
            {
                return false;
            }
            if (!this.iTransferDlg.DeletePhoneFile(this.PhoneFile, KPWBPhonePath))
            {
                return false;
            }
            try
            {
                string[] files;
                if (isMerge)
                {
                    files = Directory.GetFiles(KPWbMerge, "*.txt");
                }
                else
                {
                    files = Directory.GetFiles(KPWBMergePC, "*.txt");
                }
                foreach (string file in files)
                {
                    // The file name is found by stripping the folder prefix, and the source folder
                    // is made a full path with iAppPath.
                    if (isMerge)
                    {
                        this.iTransferDlg.SetParameters(CONAPI_CONSTANTS.CONA_DIRECT_PC_TO_PHONE, file.Remove(0, KPWbMerge.Length), this.iAppPath + KPWbMerge, KPWBPhonePath, true);
                    }
                    else
                    {
                        this.iTransferDlg.SetParameters(CONAPI_CONSTANTS.CONA_DIRECT_PC_TO_PHONE, file.Remove(0, KPWBMergePC.Length), this.iAppPath + KPWBMergePC, KPWBPhonePath, true);
                    }
                    if (!this.iTransferDlg.DoTransfer())
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        private bool OverwritePC(bool isMerge)
        {
            try
            {
                // Every .txt file in the PC data folder is deleted before replacements are copied;
                // the seven known files are still in Merge/PC/ from BackupFiles.
                foreach (string pcFile in Directory.GetFiles(KPWbook, "*.txt"))
                {
                    File.Delete(pcFile);
                }
                // A merge copies the result in Merge/; an overwrite copies the phone files
                // downloaded into Merge/Phone/.
                if (isMerge)
                {
                    foreach (string mergeFile in Directory.GetFiles(KPWbMerge, "*.txt"))
                    {
                        File.Copy(mergeFile, KPWbook + mergeFile.Remove(0, KPWbMerge.Length), true);
                    }
                }
                else
                {
                    foreach (string phoneFile in Directory.GetFiles(KPWBMergePhone, "*.txt"))
                    {
                        File.Copy(phoneFile, KPWbook + phoneFile.Remove(0, KPWBMergePhone.Length), true);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks every downloaded phone file header against the PIN block from the PC INI file.
        /// Returns true only when no file fails PasswordEquals, so with no phone files it returns
        /// true and leaves iSameVersion unchanged.
        /// </summary>
        private bool PhonePINVerify()
        {
            byte[] version = new byte[] { 0x31, 0x31 };
            // Only the first 17 bytes of the INI file are read; they form the PC's PIN block.
            FileStream stream = new FileStream(KPWbook + KPWBFileINI, FileMode.Open);
            byte[] pinBlock = new byte[0x11];
            stream.Read(pinBlock, 0, 0x11);
            stream.Close();
            int num = 0;
            int num2 = 0;
            string[] files = Directory.GetFiles(KPWBMergePhone, "*.txt");
            byte[] header = new byte[0x30];
            byte[] expected = new byte[0x30];
            foreach (string str in files)
            {
                header.Initialize();
                expected.Initialize();
                FileStream stream2 = new FileStream(str, FileMode.Open);
                stream2.Read(header, 0, 0x30);
                stream2.Close();
                header.CopyTo(expected, 0);
                // expected is the file's own 48-byte header with bytes 16 to 32 replaced by the PC
                // PIN block, and this pair is what PasswordEquals compares.
                pinBlock.CopyTo(expected, 0x10);
                if (!this.iFather.PasswordEquals(header, expected))
                {
                    // num counts headers that fail the PIN comparison, and num2 counts headers
                    // whose version bytes differ.
                    num++;
                }
                // Any phone file whose bytes 13 and 15 differ from version clears iSameVersion.
                if (!((header[13] == version[0]) && (header[15] == version[1])))
                {
                    num2++;
                }
            }
            if (num2 != 0)
            {
                this.iSameVersion = false;
            }
            return (num == 0);
        }

        /// <summary>
        /// The declaration order matters: the first value is the default of iOperation.
        /// </summary>
        private enum OperationType
        {
            OverwriteMobile,
            OverwritePC,
            Merge
        }
    }
}
