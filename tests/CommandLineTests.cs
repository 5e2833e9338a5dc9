/*
 * Tests the command-line parser and the converters for parameter text. One parser has a bare file
 * argument, an alias, two mutually exclusive options and a repeatable option with two parameters.
 * Another parser has commands, each with its own options beside the shared ones. Together they
 * cover parse results, error messages, help and version handling, and the exact usage layout.
 * Usage text is checked by redirecting the process-wide Console.Out, which is why parallel test
 * runs are turned off for the whole assembly.
 */
using CaltaTor.FlashProgrammer;
using CaltaTor.FlashProgrammer.CommandLine;
using CaltaTor.FlashProgrammer.DataType;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaltaTor.FlashProgrammer.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Swaps Console.Out for a StringWriter and puts the previous writer back in finally, even
        /// if the action throws. It returns everything that was written meanwhile.
        /// </summary>
        internal static string CaptureConsole(Action action)
        {
            var previous = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(previous); }
            return writer.ToString();
        }

        /// <summary>
        /// Builds the parser shared by these tests. Speed and auto each name the other as
        /// exclusive, and range takes two parameters and may repeat.
        /// </summary>
        static CommandLineParser MakeParser()
        {
            var parser = new CommandLineParser("rfp") { Title = "RFP test", Version = "V1.02" };
            parser.AddHelpOptions("help", "h");
            parser.AddVersionOptions("version");
            parser.MainCategory.Add("", "program file", "").Param("file", "file to write");
            parser.MainCategory.Add("port", "port name").Param("name", "port").Alias("p");
            parser.MainCategory.Add("speed", "communication speed").Param("baud", "baud rate").Exclusive("auto");
            parser.MainCategory.Add("auto", "automatic speed").Exclusive("speed");
            parser.MainCategory.Add("range", "address ranges").Param("start").Param("end").Multiple();
            return parser;
        }

        [Fact]
        public void ParseReadsOptionsParametersAndAliases()
        {
            var parser = MakeParser();
            // Both the '-' and '/' prefixes are accepted, and the alias p sets the port option.
            Assert.True(parser.Parse("-p", "COM3", "/speed", "115200", "prog.mot"));
            Assert.Equal("COM3", parser.ReadSingleOptionParameter("port"));
            Assert.Equal("115200", parser.ReadSingleOptionParameter("speed"));
            Assert.Equal("prog.mot", parser.ReadSingleOptionParameter(""));
            // An option can also be queried by its alias.
            Assert.True(parser.SpecifiedOption("p"));
            // An option that was not given yields the supplied default instead of throwing.
            Assert.Equal("none", parser.ReadSingleOptionParameterOrDefault("auto", "none"));
        }

        [Fact]
        public void ExclusiveOptionsLastOneWins()
        {
            var parser = MakeParser();
            // Because speed and auto are exclusive, the later -auto cancels the earlier -speed.
            parser.Parse("-speed", "9600", "-auto");
            Assert.True(parser.SpecifiedOption("auto"));
            Assert.False(parser.SpecifiedOption("speed"));
        }

        [Fact]
        public void MultipleOptionCollectsEachOccurrence()
        {
            var parser = MakeParser();
            // Each occurrence of a Multiple option is kept as its own list of parameters, in
            // order, so the second -range is at index 1.
            parser.Parse("-range", "0", "FF", "-range", "100", "1FF");
            var values = parser.ReadOptionParameters("range");
            Assert.Equal(2, values.Count);
            Assert.Equal(new[] { "100", "1FF" }, values[1]);
        }

        [Fact]
        public void ParseRefusesUnknownOptionAndMissingParameter()
        {
            var parser = MakeParser();
            var unknown = Assert.Throws<ArgumentException>(() => parser.Parse("-nothing"));
            Assert.Equal(Messages.Cli.InvalidOption("nothing"), unknown.Message);
            // "-range 0" lacks the end value, and the message names both the missing parameter and
            // its option.
            var missing = Assert.Throws<ArgumentException>(() => parser.Parse("-range", "0"));
            Assert.Equal(Messages.Cli.NoParameter("end", "range"), missing.Message);
            // "--" ends the option's parameters, so end counts as missing even though more
            // arguments follow it.
            var cut = Assert.Throws<ArgumentException>(() => parser.Parse("-range", "0", "--", "prog.mot"));
            Assert.Equal(Messages.Cli.NoParameter("end", "range"), cut.Message);
            // After a failed Parse, reading an option that was not given throws.
            Assert.Throws<ArgumentException>(() => parser.ReadSingleOptionParameter("port"));
        }

        [Fact]
        public void HelpAndVersionStopParse()
        {
            var parser = MakeParser();
            // -h stops parsing with false. The next Parse with -version clears the help flag, so
            // each Parse starts from a fresh state.
            Assert.False(parser.Parse("-h"));
            Assert.True(parser.SpecifiedHelpOption());
            Assert.False(parser.Parse("-version"));
            Assert.True(parser.SpecifiedVersionOption());
            Assert.False(parser.SpecifiedHelpOption());
        }

        [Fact]
        public void UsageAndTitleListOptionsAndParameters()
        {
            var parser = MakeParser();
            // Title and usage are captured together, and the title joins the name and the version.
            var text = CaptureConsole(() => { parser.ShowTitle(); parser.ShowUsage(); });
            Assert.Contains("RFP test V1.02", text);
            Assert.Contains("Usage: rfp [options...] [file]", text);
            // The alias is listed before the full option name, followed by the parameter name.
            Assert.Contains("-p, -port name", text);
            Assert.Contains(": port name", text);
            Assert.Contains("baud : baud rate", text);
        }

        [Fact]
        public void DuplicateOptionNameIsRefused()
        {
            var parser = MakeParser();
            // Adding a name that already exists throws, and so does giving speed the alias p,
            // which port already holds.
            Assert.Throws<ArgumentException>(() => parser.MainCategory.Add("port"));
            Assert.Throws<ArgumentException>(() => parser.MainCategory.SetAliasName("speed", "p"));
        }
    }

    /// <summary>
    /// Uses a parser with two commands, write and erase, each with its own options and examples,
    /// plus a port option in the main category that is valid with any command.
    /// </summary>
    public class CommandLineCommandTests
    {
        static CommandLineParser MakeParser()
        {
            var parser = new CommandLineParser("rfp");
            parser.AddHelpOptions("help");
            var write = parser.AddCommand("write", "write a file");
            // Required makes -file mandatory under write. NoOverwrite refuses a second -file.
            // GlobalHelpText moves the parameter's help into the shared Parameters section of the
            // usage, as the usage test checks.
            write.Add("file", "program file").Param("path", "file to write").Required().NoOverwrite().GlobalHelpText();
            write.Add("verify", "verify after writing");
            write.AddExample("-write -file prog.mot -verify");
            var erase = parser.AddCommand("erase", "erase the device");
            erase.Add("area", "area to erase").Param("name", "area name").GlobalHelpText();
            parser.MainCategory.Add("port", "port name").Param("name", "port");
            parser.MainCategory.AddExample("-erase -area code");
            return parser;
        }

        [Fact]
        public void SelectsACommandAndReadsItsOptions()
        {
            var parser = MakeParser();
            // Options from the main category can be mixed with the selected command's options.
            Assert.True(parser.Parse("-write", "-file", "a.mot", "-verify", "-port", "COM1"));
            Assert.Equal("write", parser.SelectedCategory);
            Assert.Equal("a.mot", parser.ReadSingleOptionParameter("file"));
            Assert.True(parser.SpecifiedOption("verify"));
            Assert.Equal("COM1", parser.ReadSingleOptionParameter("port"));
        }

        [Fact]
        public void CommandRulesAreEnforced()
        {
            var parser = MakeParser();
            // Once commands exist, parsing without one is refused.
            Assert.Equal("No command is specified", Assert.Throws<ArgumentException>(() => parser.Parse("-port", "COM1")).Message);
            // -area belongs to erase, so it is unknown under write.
            Assert.Equal(Messages.Cli.InvalidOption("area"), Assert.Throws<ArgumentException>(() => parser.Parse("-write", "-area", "code")).Message);
            Assert.Equal(Messages.Cli.RequiredOption("file"), Assert.Throws<ArgumentException>(() => parser.Parse("-write", "-verify")).Message);
            // With NoOverwrite, a repeated -file is refused, and the message quotes the second
            // value.
            Assert.Equal(Messages.Cli.MultipleParameter("b.mot"), Assert.Throws<ArgumentException>(() => parser.Parse("-write", "-file", "a.mot", "-file", "b.mot")).Message);
            // Help still works without a command.
            Assert.False(parser.Parse("-help"));
            // Erase succeeds with no options because its area option is not required.
            Assert.True(parser.Parse("-erase"));
            Assert.Equal("erase", parser.SelectedCategory);
        }

        [Fact]
        public void MainUsageListsCommandsOptionsParametersAndExamples()
        {
            var parser = MakeParser();
            var text = CommandLineTests.CaptureConsole(parser.ShowUsage);
            // The option text is padded to a fixed column before ": ". The main category's port
            // parameter, which has no GlobalHelpText, is shown right-aligned under its option.
            var expected = string.Join(Environment.NewLine,
                "Usage: rfp [command] [options...] ",
                "",
                "Commands:",
                "  -write                        : write a file",
                "  -erase                        : erase the device",
                "",
                "Options:",
                "  -port name                    : port name",
                "                           name : port",
                "",
                "Options for write:",
                "  -file path                    : program file",
                "  -verify                       : verify after writing",
                "",
                "Options for erase:",
                "  -area name                    : area to erase",
                "");
            Assert.StartsWith(expected, text);
            // The parameters of both commands that use GlobalHelpText are gathered into one
            // Parameters section.
            Assert.Contains("Parameters:" + Environment.NewLine + "  path                          : file to write" + Environment.NewLine + "  name                          : area name", text);
            // Only the main category's example closes the text. It is prefixed with "> rfp ",
            // padded to 32 characters and followed by a blank line.
            Assert.EndsWith("Examples:" + Environment.NewLine + "  > rfp -erase -area code".PadRight(32) + Environment.NewLine + Environment.NewLine, text);
        }

        [Fact]
        public void UsageOfASelectedCommand()
        {
            var parser = MakeParser();
            parser.Parse("-write", "-file", "a.mot");
            var text = CommandLineTests.CaptureConsole(parser.ShowUsage);
            // Once write is selected, the usage names it in the usage line and lists only its
            // options and its example. There is no command list and no option from erase.
            Assert.StartsWith("Usage: rfp -write [options...] ", text);
            Assert.Contains("  -file path                    : program file", text);
            Assert.DoesNotContain("-area", text);
            Assert.DoesNotContain("Commands:", text);
            Assert.Contains("> rfp -write -file prog.mot -verify", text);
        }
    }

    /// <summary>
    /// Converts parameter text into numbers, byte arrays, address ranges, paths and enum values.
    /// Malformed text is refused with ArgumentException.
    /// </summary>
    public class ParameterConverterTests
    {
        [Fact]
        public void ConvertsNumbersBytesAndRanges()
        {
            // The hex digits may carry both a 0x prefix and an h suffix: "0x1Fh" gives 0x1F.
            Assert.Equal(0x1Fu, ParameterConverter.ToUInt("0x1Fh"));
            // Each pair of hex digits becomes one byte, kept in order.
            Assert.Equal(new byte[] { 0xA1, 0xB2 }, ParameterConverter.ToBytes("0xA1B2"));
            // Items are read as hex ("10" gives 0x10), and the empty item between two commas is
            // skipped.
            Assert.Equal(new uint[] { 0x10, 0x20 }, ParameterConverter.ToUIntArray("10,,20"));
            Assert.Equal(new AddressRange(0x100, 0x1FF), ParameterConverter.ToAddressRange("100,1FF"));
            // A flat comma list is read as start,end pairs, one range per pair.
            Assert.Equal(new[] { new AddressRange(0, 0xFF), new AddressRange(0x100, 0x1FF) }, ParameterConverter.ToAddressRangeList("0,FF,100,1FF"));
            // The unit suffixes are decimal: 1.5K gives 1500, and 2M gives 2,000,000.
            Assert.Equal(1500, ParameterConverter.ToIntegerWithUnit("1.5K"));
            Assert.Equal(2000000, ParameterConverter.ToIntegerWithUnit("2M"));
            // A comma is accepted as the decimal separator.
            Assert.Equal(1.5, ParameterConverter.ToDouble("1,5"));
            Assert.Equal(7, ParameterConverter.ToIntegerOrDefault("x", 7));
            Assert.Equal(new[] { 1, 2 }, ParameterConverter.ToIntegerArray("1,2"));
            // A relative path is made absolute against the current directory.
            Assert.Equal(Path.GetFullPath("a.mot"), ParameterConverter.ToFilePath("a.mot"));
            // The text is matched against the dictionary keys without regard to case, so "USB"
            // finds "usb".
            Assert.Equal(CommType.Usb, ParameterConverter.ToEnum("USB", new Dictionary<string, CommType> { ["usb"] = CommType.Usb }));
        }

        [Theory]
        [InlineData("ABC")]
        [InlineData("0xZZ")]
        public void BadBytesAreRefused(string text)
        {
            Assert.Throws<ArgumentException>(() => ParameterConverter.ToBytes(text));
        }

        [Fact]
        public void BadValuesAreRefusedWithTheirText()
        {
            // An end below the start is refused, and the message quotes the original text.
            Assert.Equal(Messages.Cli.InvalidValue("200,100"), Assert.Throws<ArgumentException>(() => ParameterConverter.ToAddressRange("200,100")).Message);
            Assert.Throws<ArgumentException>(() => ParameterConverter.ToAddressRange("100"));
            // Three values cannot form whole start,end pairs.
            Assert.Throws<ArgumentException>(() => ParameterConverter.ToAddressRangeList("0,FF,100"));
            Assert.Throws<ArgumentException>(() => ParameterConverter.ToIntegerWithUnit("K"));
            // A negative value is refused.
            Assert.Throws<ArgumentException>(() => ParameterConverter.ToIntegerWithFloatingPoint("-1", 1));
            // ToInteger refuses a fractional value.
            Assert.Throws<ArgumentException>(() => ParameterConverter.ToInteger("1.5"));
            Assert.Throws<ArgumentException>(() => ParameterConverter.ToEnum("x", new Dictionary<string, CommType>()));
        }
    }
}
