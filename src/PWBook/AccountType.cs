namespace PWBook
{
    /// <summary>
    /// The kinds of record; each kind is kept in a data file of its own.
    /// </summary>
    public enum AccountType
    {
        Bank,
        Credit,
        Software,
        Mailbox,
        Others,
        Personal,
        Website
    }
}
