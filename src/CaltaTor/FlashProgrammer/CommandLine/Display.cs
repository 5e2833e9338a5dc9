/*
 * Writes usage text to the terminal in two columns: names padded to 30 characters after a 2-space
 * indent, then ": " and the help text, so the colon sits at index 32 on every kind of line.
 */
using CaltaTor.FlashProgrammer.Resources;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    internal static class Display
    {
        public static void Write(string e)
        {
            Terminal.Write(e);
        }

        public static void WriteLine(string e)
        {
            Terminal.WriteLine(e);
        }

        static readonly int leftPaddingSize = 2;
        static readonly int messagePaddingSize = 30;
        static readonly string leftPadding = new(' ', leftPaddingSize);
        static readonly string leftMessagePadding = new(' ', leftPaddingSize + messagePaddingSize);

        public static void WriteUsageLine(string e)
        {
            var text = leftPadding + e.PadRight(messagePaddingSize, ' ');
            Terminal.WriteLine(text);
        }

        public static void WriteUsageLine(UsageText e)
        {
            // Entries without help text print nothing at all.
            if (e.HasHelpText)
            {
                var text = leftPadding + e.DisplayName.PadRight(messagePaddingSize, ' ') + ": " + e.HelpText;
                Terminal.WriteLine(text);
            }
        }

        public static void WriteUsageLine(CommandLineParser.CommandLineData e)
        {
            if (e.Usage.HasHelpText)
            {
                Terminal.Write(leftPadding + e.UsageLine.PadRight(messagePaddingSize, ' '));
                // A usage line longer than 30 characters moves its help to the next line, indented
                // 32 spaces so the colon stays aligned.
                if (e.UsageLine.Length > messagePaddingSize)
                {
                    Terminal.WriteLine("");
                    Terminal.Write(leftMessagePadding);
                }
                Terminal.Write(": " + e.Usage.HelpText);
                Terminal.WriteLine();
            }
        }

        public static void WriteParamUsageLine(CommandLineParser.CommandLineData e)
        {
            foreach (var usage in e.Parameters.Usages)
            {
                if (usage.HasHelpText)
                {
                    // Right-aligning to 31 characters and then " : " puts the colon at index 32,
                    // matching the option lines.
                    Terminal.WriteLine(usage.DisplayName.PadLeft(messagePaddingSize + leftPaddingSize - 1, ' ') + " : " + usage.HelpText);
                }
            }
        }
    }
}
