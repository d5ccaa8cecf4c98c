/*
 * End-to-end tests of the sync dialog, run in a Workspace whose PC folder and phone folder hold
 * data files written with the program's own coding. Each test opens the dialog, presses its
 * controls and lets Workspace.Click answer the message boxes from a timer, comparing their texts
 * with the resource messages. Results are checked as the names and bytes of the files on both
 * sides, so a test that expects nothing to change compares BothSides before and after.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static PWBook.Tests.Workspace;

namespace PWBook.Tests
{
    public class SyncTests
    {
        [Fact]
        public void TheMainWindowsButtonOpensTheSyncDialog()
        {
            using (Workspace space = new Workspace())
            {
                space.View.Show();
                sync opened = null;
                // ShowDialog keeps PerformClick waiting in a modal message loop, and the timer
                // still ticks inside it, so the delegate can find the open sync form and cancel
                // it.
                Click(space.View, "SyncButton", "sync", delegate(Form dialog)
                {
                    opened = (sync) dialog;
                    ((Button) dialog.Controls["MyCancelButton"]).PerformClick();
                });
                Assert.NotNull(opened);
                // Prompt is read after the click has returned; the phone counts as connected
                // because Workspace created Phone/.
                Assert.Equal(Message("PhoneConnected"), opened.Prompt.Text);
            }
        }

        [Fact]
        public void PCDataOverwritesThePhone()
        {
            using (Workspace space = new Workspace())
            {
                space.Write(PC + "BankAccount.txt", AccountType.Bank, "Home|1111");
                space.Write(PC + "Website.txt", AccountType.Website, "Mail|me|secret");
                space.Write(Phone + "BankAccount.txt", AccountType.Bank, "Old|0000");
                // The phone has Credit.txt, which the PC lacks, and a BankAccount.txt that differs
                // from the PC's.
                space.Write(Phone + "Credit.txt", AccountType.Credit, "Card|42");
                sync dialog = space.OpenSync();
                // Yes answers the confirmation and OK the success message.
                Assert.Equal(new[] { Message("MobileOverwrittenByPC"), Message("DataSYNCSuccess") },
                    Click(dialog, "OkButton", DialogResult.Yes, DialogResult.OK));
                // The *.txt filter leaves out PWBINI.ini; equal lists mean the phone's Credit.txt
                // is gone and its BankAccount.txt matches the PC's byte for byte.
                Assert.Equal(Files(PC, "*.txt"), Files(Phone));
                Assert.True(dialog.IsDisposed);
            }
        }

        [Fact]
        public void PhoneDataOverwritesThePC()
        {
            using (Workspace space = new Workspace())
            {
                space.Write(PC + "BankAccount.txt", AccountType.Bank, "Home|1111");
                space.Write(PC + "Website.txt", AccountType.Website, "Mail|me|secret");
                space.Write(Phone + "Credit.txt", AccountType.Credit, "Card|42");
                string[] ini = Files(PC, "*.ini");
                sync dialog = space.OpenSync();
                ((RadioButton) dialog.Controls["radioMobile"]).PerformClick();
                Assert.Equal(new[] { Message("PCOverwrittenByMoblie"), Message("DataSYNCSuccess") },
                    Click(dialog, "OkButton", DialogResult.Yes, DialogResult.OK));
                // The PC's BankAccount.txt and Website.txt, absent on the phone, must be gone.
                Assert.Equal(Files(Phone), Files(PC, "*.txt"));
                Assert.Equal(ini, Files(PC, "*.ini"));
            }
        }

        [Fact]
        public void MergeKeepsEveryRecordAndFileOnBothSides()
        {
            using (Workspace space = new Workspace())
            {
                space.Write(PC + "BankAccount.txt", AccountType.Bank, "Same|1", "Other|pc", "Other-2|taken", "Dup|pc");
                space.Write(PC + "Website.txt", AccountType.Website, "Site|w");
                // "Same|1" is identical on both sides and kept once; "Other|phone" meets "Other"
                // and "Other-2" already on the PC, so it becomes "Other-3"; "Dup|phone" becomes
                // "Dup-2"; "New|n" is appended unchanged after the PC's records.
                space.Write(Phone + "BankAccount.txt", AccountType.Bank, "Same|1", "Other|phone", "Dup|phone", "New|n");
                space.Write(Phone + "Credit.txt", AccountType.Credit, "Card|42");
                sync dialog = space.OpenSync();
                ((RadioButton) dialog.Controls["radioMerge"]).PerformClick();
                Assert.Equal(new[] { Message("PCAndMobileDataMerge"), Message("DataSYNCSuccess") },
                    Click(dialog, "OkButton", DialogResult.Yes, DialogResult.OK));
                Assert.Equal(new[] { "Same|1", "Other|pc", "Other-2|taken", "Dup|pc", "Other-3|phone", "Dup-2|phone", "New|n" },
                    space.Read(PC + "BankAccount.txt", AccountType.Bank));
                Assert.Equal(new[] { "Card|42" }, space.Read(PC + "Credit.txt", AccountType.Credit));
                Assert.Equal(new[] { "Site|w" }, space.Read(PC + "Website.txt", AccountType.Website));
                // A file on one side only is copied to the other, and afterwards the phone holds
                // exactly the PC's .txt files.
                Assert.Equal(Files(PC, "*.txt"), Files(Phone));
            }
        }

        [Fact]
        public void CancelClosesTheDialogAndReleasesThePhone()
        {
            using (Workspace space = new Workspace())
            {
                space.Write(PC + "BankAccount.txt", AccountType.Bank, "Home|1111");
                space.Write(Phone + "Credit.txt", AccountType.Credit, "Card|42");
                string[] before = BothSides();
                sync dialog = space.OpenSync();
                // The private field is taken before cancelling, so the closed connection can be
                // checked afterwards.
                TransferDlg transfer = (TransferDlg) typeof(sync).GetField("iTransferDlg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                Assert.Empty(Click(dialog, "MyCancelButton"));
                Assert.True(dialog.IsDisposed);
                // ShowFolder fails because MapPhonePath throws once Close has run, and ListFiles
                // turns that into false.
                Assert.False(transfer.ShowFolder(@"\\C:\Data\PWBook\", new ArrayList()));
                Assert.Equal(before, BothSides());
            }
        }

        [Fact]
        public void OKIsEnabledOnlyWhileThePhoneIsConnected()
        {
            using (Workspace space = new Workspace())
            {
                sync dialog = space.OpenSync();
                Assert.Equal(Message("PhoneConnected"), dialog.Prompt.Text);
                Assert.True(dialog.Controls["OkButton"].Enabled);
                // Open counts the phone as connected only while Phone/ exists, so the next dialog
                // is expected to report it lost.
                Directory.Delete("Phone", true);
                dialog = space.OpenSync();
                Assert.Equal(Message("PhoneLost"), dialog.Prompt.Text);
                Assert.False(dialog.Controls["OkButton"].Enabled);
            }
        }

        /// <summary>
        /// Byte 16 is the first PIN byte, so "1234" becomes "2234"; byte 13 is the first character
        /// of the version, so "1.1" becomes "2.1".
        /// </summary>
        [Theory]
        [InlineData(16, "PINMustSameforPCAndMobile")]
        [InlineData(13, "VersionMustSameforPCAndMobile")]
        public void APhoneFileWithAnotherHeaderChangesNothing(int offset, string message)
        {
            using (Workspace space = new Workspace())
            {
                space.Write(PC + "BankAccount.txt", AccountType.Bank, "Home|1111");
                space.Write(Phone + "Credit.txt", AccountType.Credit, "Card|42");
                byte[] bytes = File.ReadAllBytes(Phone + "Credit.txt");
                bytes[offset] = (byte) '2';
                File.WriteAllBytes(Phone + "Credit.txt", bytes);
                string[] before = BothSides();
                sync dialog = space.OpenSync();
                // A single message and no confirmation: the header mismatch ends the sync before
                // anything is asked or copied.
                Assert.Equal(new[] { Message(message) }, Click(dialog, "OkButton"));
                Assert.True(dialog.IsDisposed);
                Assert.Equal(before, BothSides());
            }
        }

        [Fact]
        public void AnsweringNoChangesNothingAndKeepsTheDialogOpen()
        {
            using (Workspace space = new Workspace())
            {
                space.Write(PC + "BankAccount.txt", AccountType.Bank, "Home|1111");
                space.Write(Phone + "Credit.txt", AccountType.Credit, "Card|42");
                string[] before = BothSides();
                sync dialog = space.OpenSync();
                // No ends the sync after the confirmation alone, and the dialog stays open for
                // another choice.
                Assert.Equal(new[] { Message("MobileOverwrittenByPC") }, Click(dialog, "OkButton", DialogResult.No));
                Assert.True(dialog.Visible);
                Assert.Equal(before, BothSides());
            }
        }

        /// <summary>
        /// In the first case the PC's BankAccount.txt is cut to 0x30 + 8 = 56 bytes: the 48-byte
        /// header, the record count and the first record's field count, with no field left to read.
        /// In the second both files are whole and the phone's "Home" record has a third field. Both
        /// cases expect the same two error messages after the confirmation.
        /// </summary>
        [Theory]
        [InlineData("Home|2222", 0x30 + 8)]
        [InlineData("Home|1111|more", -1)]
        public void AFailedMergeChangesNeitherSideAndKeepsTheMergeTarget(string phoneRecord, int damagedLength)
        {
            using (Workspace space = new Workspace())
            {
                space.Write(PC + "BankAccount.txt", AccountType.Bank, "Home|1111");
                space.Write(PC + "Website.txt", AccountType.Website, "Site|w");
                space.Write(Phone + "BankAccount.txt", AccountType.Bank, phoneRecord);
                if (damagedLength >= 0)
                {
                    using (FileStream damaged = new FileStream(PC + "BankAccount.txt", FileMode.Open))
                    {
                        damaged.SetLength(damagedLength);
                    }
                }
                string[] before = BothSides();
                sync dialog = space.OpenSync();
                ((RadioButton) dialog.Controls["radioMerge"]).PerformClick();
                Assert.Equal(new[] { Message("PCAndMobileDataMerge"), Message("PINErrWithBlank"), Message("CriticalFail") },
                    Click(dialog, "OkButton", DialogResult.Yes, DialogResult.OK, DialogResult.OK));
                Assert.Equal(before, BothSides());
                // The merge folder keeps its copy of BankAccount.txt after the failure.
                Assert.True(File.Exists("Merge/BankAccount.txt"));
            }
        }

        [Fact]
        public void ADataFileHoldsTheHeaderAndTheCodedRecords()
        {
            using (Workspace space = new Workspace())
            {
                space.Write("Credit.txt", AccountType.Credit, "Visa|4111|12/30", "Amex|3782");
                byte[] bytes = File.ReadAllBytes("Credit.txt");
                // Bytes 13 and 15 are the two 1s of the version "1.1" at the end of the signature.
                Assert.Equal("11", Encoding.ASCII.GetString(new[] { bytes[13], bytes[15] }));
                Assert.Equal(File.ReadAllBytes(PC + "PWBINI.ini"), bytes.Skip(16).Take(17));
                Assert.All(bytes.Skip(33).Take(15), b => Assert.Equal(0, b));
                // With the codes "1234" and "4321" each field's characters are XORed with 5, 1, 1,
                // 5 in turn, so "Visa" is written as "Shrd".
                Assert.DoesNotContain("Visa", Encoding.UTF8.GetString(bytes));
                // Coding is its own inverse, so Read gives back the records as written.
                Assert.Equal(new[] { "Visa|4111|12/30", "Amex|3782" }, space.Read("Credit.txt", AccountType.Credit));
            }
        }
    }
}
