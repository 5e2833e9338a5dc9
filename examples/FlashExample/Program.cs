// A short example of the library's use: connect to a device, write a program file with verify,
// read it back and save what was read.
using CaltaTor.FlashProgrammer;
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.CommandLine;

// The keys are the words accepted after -tool, and the usage text lists them as the allowed
// values. Each key maps to the library's tool type.
var tools = new Dictionary<string, CommType> { ["com"] = CommType.ComPort, ["usb"] = CommType.Usb, ["e2"] = CommType.E2, ["e2l"] = CommType.E2L, ["jlink"] = CommType.JLink };
var devices = new Dictionary<string, DeviceType> { ["ra"] = DeviceType.RA, ["rl78"] = DeviceType.RL78, ["rh850"] = DeviceType.RH850 };

var parser = new CommandLineParser("FlashExample") { Title = "Flash programmer example", Version = Feature.GetVersion() };
parser.AddHelpOptions("help", "h");
parser.AddVersionOptions("version");
parser.MainCategory.Add("", "program file").Param("file", "S-record or Intel HEX file to write");
parser.MainCategory.Add("tool", "tool type").Param("type", string.Join(", ", tools.Keys));
parser.MainCategory.Add("port", "port of the tool (the first listed when left out)").Param("name");
parser.MainCategory.Add("device", "device type").Param("type", string.Join(", ", devices.Keys));
parser.MainCategory.AddExample("-tool com -port COM1 -device rl78 sample.mot");

try
{
    // Parse returns false when help or version was asked for. In that case the title is shown,
    // usage is shown too for help, and the program ends with 0 without touching any device.
    if (!parser.Parse(args))
    {
        parser.ShowTitle();
        if (parser.SpecifiedHelpOption()) parser.ShowUsage();
        return 0;
    }
    // Reading an option that was not given throws ArgumentException, and the catch below turns
    // that into exit code 1. So tool, device and file are required, while port gets a default.
    var tool = parser.ReadSingleOptionParameter("tool", tools);
    var device = parser.ReadSingleOptionParameter("device", devices);
    var file = parser.ReadSingleOptionParameter("");

    using var flash = new Flash();
    // The list is made once because it is enumerated twice: once to print every port and once to
    // pick the default.
    var ports = flash.GetCommList(tool).ToList();
    foreach (var port in ports) Console.WriteLine($"Port {port.Name}: {port.Description}{(port.Enable ? "" : " (not available)")}");
    // The default port is the first port that is enabled. If none is enabled, an empty name is
    // passed to Open.
    var portName = parser.ReadSingleOptionParameterOrDefault("port", ports.FirstOrDefault(p => p.Enable)?.Name ?? "");

    flash.OnFlashLogMessage += (_, e) => Console.WriteLine(e.Message);
    flash.OnFlashProgressChanged += (_, e) => { Console.WriteLine($"  {e.Process}: {e.Progress}%"); return 0; };
    // A COM port tool is opened with Uart2 and every other tool with Uart1.
    flash.Open(device, tool, portName, tool == CommType.ComPort ? InterfaceType.Uart2 : InterfaceType.Uart1, OpenFlags.None);
    // The buffer given to Connect is disposed right after the call, so nothing in it is used here.
    using (var connectInfo = new HexBuffer())
        flash.Connect(ModeEntryType.Default, flash.DefaultInitialBaudrate, ConnectFlags.None, connectInfo);
    flash.GetDeviceInfo();
    foreach (var line in flash.GetSignatureMessage().Concat(flash.GetMemorySizeMessage())) Console.WriteLine(line);

    using var program = new HexBuffer();
    program.LoadFile(file, 0);
    // If the file holds data outside the device's memory, this throws RfpException, and the catch
    // reports its message.
    flash.CheckAreaOver(program);
    // The areas the file covers: those holding any byte other than the erased value.
    var ranges = flash.Device.Memory.Areas.Where(a => program.Read(a.StartAddress, a.Size).Any(b => b != 0xFF))
        .Select(a => a.Range).ToList();
    flash.Write(program, ranges, FlashFlags.Verify);

    using var readBack = new HexBuffer();
    // The same ranges that were written are read back, so the saved file covers only the areas the
    // program touched.
    flash.Read(readBack, ranges);
    // Only the file name without its directory and extension is kept, so the output goes to the
    // current directory. For example, "dir/sample.mot" gives "sample.readback.mot".
    var output = Path.GetFileNameWithoutExtension(file) + ".readback.mot";
    readBack.SaveFile(output, FileType.SRecord, SaveFileFlags.Overwrite);
    Console.WriteLine($"Wrote {string.Join(", ", ranges)} and saved what was read back to {output}");
    flash.Close();
    return 0;
}
catch (Exception e) when (e is ArgumentException or RfpException or NotSupportedException)
{
    // Only argument, library and not-supported errors are reported here with exit code 1. Any
    // other exception is not caught.
    Console.Error.WriteLine(e.Message);
    return 1;
}
