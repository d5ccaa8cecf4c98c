using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

// The tests change the process's working folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PWBook.Tests
{
    /// <summary>
    /// A temporary working folder, made the current one: the PC data folder with PWBINI.ini
    /// (PIN 1234) and the stand-in phone's folder.
    /// </summary>
    public sealed class Workspace : IDisposable
    {
        public const string PC = "C:/Program Files/PWBookData/";
        public const string Phone = "Phone/C/Data/PWBook/";
        private readonly string iOldFolder = Directory.GetCurrentDirectory();
        private readonly string iRoot = Path.Combine(Path.GetTempPath(), "pwbook-" + Guid.NewGuid().ToString("N"));
        public readonly MainView View;

        public Workspace()
        {
            Directory.CreateDirectory(this.iRoot);
            Directory.SetCurrentDirectory(this.iRoot);
            Directory.CreateDirectory(PC);
            Directory.CreateDirectory(Phone);
            byte[] block = new byte[17];
            Encoding.ASCII.GetBytes("1234").CopyTo(block, 0);
            File.WriteAllBytes(PC + "PWBINI.ini", block);
            this.View = new MainView();
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Dispose();
            }
            Directory.SetCurrentDirectory(this.iOldFolder);
            Directory.Delete(this.iRoot, true);
        }

        private CDocumentProcess Document()
        {
            CDocumentProcess document = new CDocumentProcess(this.View);
            this.View.getcode(out string aCode, out string bCode);
            document.setcode(aCode, bCode);
            return document;
        }

        /// <summary>Writes a data file with the program's own code; a record is "name|field|...".</summary>
        public void Write(string path, AccountType type, params string[] records)
        {
            CDocumentProcess document = this.Document();
            foreach (string record in records)
            {
                document.GetItem(document.AddNewItem(type), type).iText.AddRange(record.Split('|'));
            }
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                document.WriteFile(stream, type, this.View);
            }
        }

        public string[] Read(string path, AccountType type)
        {
            CDocumentProcess document = this.Document();
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                stream.Seek(0x30, SeekOrigin.Begin);
                document.ReadFile(stream, type);
            }
            return Enumerable.Range(0, document.GetItemList(type).Count)
                .Select(i => string.Join("|", document.GetItem(i, type).iText.ToArray())).ToArray();
        }

        /// <summary>The files of a folder: name and content.</summary>
        public static string[] Files(string folder, string pattern = "*")
        {
            return Directory.GetFiles(folder, pattern).OrderBy(f => f)
                .Select(f => Path.GetFileName(f) + ":" + Convert.ToBase64String(File.ReadAllBytes(f))).ToArray();
        }

        /// <summary>The files of the PC data folder and of the phone's, as Files gives them.</summary>
        public static string[] BothSides()
        {
            return Files(PC).Concat(Files(Phone)).ToArray();
        }

        public sync OpenSync()
        {
            sync dialog = new sync(this.View);
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Clicks the named control of a form while a timer hands each form of the type formType
        /// that opens to answer.
        /// </summary>
        public static void Click(Control owner, string name, string formType, Action<Form> answer)
        {
            HashSet<Form> seen = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (form.GetType().Name == formType && form.Visible && seen.Add(form))
                        {
                            answer(form);
                        }
                    }
                };
                timer.Start();
                ((Button) owner.Controls[name]).PerformClick();
            }
        }

        /// <summary>Clicks the named control, answers the message boxes in turn and returns their texts.</summary>
        public static List<string> Click(Control owner, string name, params DialogResult[] answers)
        {
            List<string> texts = new List<string>();
            Click(owner, name, "MessageBoxForm", delegate(Form box)
            {
                texts.Add((string) box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.DialogResult = texts.Count <= answers.Length ? answers[texts.Count - 1] : DialogResult.OK;
            });
            return texts;
        }

        public static string Message(string name)
        {
            return MyRs.rm.GetString(name);
        }
    }
}
