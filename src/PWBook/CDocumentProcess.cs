namespace PWBook
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;

    /// <summary>
    /// The records of the data files, a list per AccountType. A data file is a 48-byte header
    /// (bytes 0-15 the signature, whose last three characters are the version "1.1"; bytes 16-32
    /// the PIN block of PWBINI.ini; bytes 33-47 zero), then the record count and, for each record,
    /// its field count and its fields, each coded with the two codes of setcode.
    /// </summary>
    public class CDocumentProcess
    {
        private const string KSignature = "PWBook Data V1.1";
        private const int KHeaderLength = 0x30;
        private const int KPINOffset = 0x10;
        private ArrayList[] iItems;
        private string iACode;
        private string iBCode;

        /// <summary>
        /// Starts with no records. The PIN block of the header comes from the MainView given
        /// to WriteFile.
        /// </summary>
        public CDocumentProcess(MainView aFather)
        {
            this.iItems = new ArrayList[Enum.GetValues(typeof(AccountType)).Length];
            for (int i = 0; i < this.iItems.Length; i++)
            {
                this.iItems[i] = new ArrayList();
            }
        }

        public void setcode(string aCode, string bCode)
        {
            this.iACode = aCode;
            this.iBCode = bCode;
        }

        /// <summary>
        /// Reads the records of aType from aStream, which stands just past the header.
        /// </summary>
        public void ReadFile(Stream aStream, AccountType aType)
        {
            BinaryReader reader = new BinaryReader(aStream);
            ArrayList items = this.iItems[(int) aType];
            items.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                CBankAccount account = new CBankAccount();
                int fields = reader.ReadInt32();
                for (int j = 0; j < fields; j++)
                {
                    account.iText.Add(this.Code(reader.ReadString()));
                }
                items.Add(account);
            }
        }

        /// <summary>
        /// Writes the header, with the PIN block of aFather, then the records of aType.
        /// </summary>
        public void WriteFile(Stream aStream, AccountType aType, MainView aFather)
        {
            byte[] header = new byte[KHeaderLength];
            Encoding.ASCII.GetBytes(KSignature).CopyTo(header, 0);
            aFather.GetPINBlock().CopyTo(header, KPINOffset);
            BinaryWriter writer = new BinaryWriter(aStream);
            writer.Write(header);
            ArrayList items = this.iItems[(int) aType];
            writer.Write(items.Count);
            foreach (CBankAccount account in items)
            {
                writer.Write(account.iText.Count);
                foreach (object field in account.iText)
                {
                    writer.Write(this.Code(field.ToString()));
                }
            }
            writer.Flush();
        }

        /// <summary>
        /// The names (iText[0]) of the records of aType, in order.
        /// </summary>
        public ArrayList GetItemList(AccountType aType)
        {
            ArrayList names = new ArrayList();
            foreach (CBankAccount account in this.iItems[(int) aType])
            {
                names.Add(account.iText[0]);
            }
            return names;
        }

        public CBankAccount GetItem(int aIndex, AccountType aType)
        {
            return (CBankAccount) this.iItems[(int) aType][aIndex];
        }

        /// <summary>
        /// Appends an empty record of aType and returns its index.
        /// </summary>
        public int AddNewItem(AccountType aType)
        {
            return this.iItems[(int) aType].Add(new CBankAccount());
        }

        /// <summary>
        /// Codes or decodes a field: character i is XORed with character i (cyclic) of each code.
        /// </summary>
        private string Code(string aText)
        {
            char[] chars = aText.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char) (chars[i] ^ this.iACode[i % this.iACode.Length] ^ this.iBCode[i % this.iBCode.Length]);
            }
            return new string(chars);
        }
    }
}
