namespace CaltaTor.FlashProgrammer.Resources
{
    /// <summary>
    /// The text output of the command-line parts: everything goes to the console.
    /// </summary>
    internal static class Terminal
    {
        public static void Write(string text)
        {
            Console.Write(text);
        }

        public static void WriteLine(string text = "")
        {
            Console.WriteLine(text);
        }
    }
}
