namespace PWBook
{
    using System.Resources;

    /// <summary>
    /// The program's messages, from MyRs.resx.
    /// </summary>
    public class MyRs
    {
        public static ResourceManager rm = new ResourceManager(typeof(MyRs));
    }
}
