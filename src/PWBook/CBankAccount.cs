namespace PWBook
{
    using System.Collections;

    /// <summary>
    /// One record of any account type: its fields as strings, iText[0] being the record's name
    /// and key.
    /// </summary>
    public class CBankAccount
    {
        public ArrayList iText = new ArrayList();

        /// <summary>
        /// Copies the fields of aSource into a list of this record's own, so that later edits of
        /// iText leave aSource as it is.
        /// </summary>
        public void SetItemContents(CBankAccount aSource)
        {
            this.iText = new ArrayList(aSource.iText);
        }
    }
}
