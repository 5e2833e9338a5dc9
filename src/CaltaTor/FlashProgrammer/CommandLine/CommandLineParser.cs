/*
 * Parses command-line arguments against declared options, each belonging either to the main
 * category or to a command (called a category here), and prints usage text from the same
 * declarations. Setup goes through AddCommand, MainCategory and the OptionSetter returned by
 * CommandLineSetter.Add. These store CommandLineData entries in a per-category dictionary whose ""
 * key is the main category. Parse clears earlier results, walks the tokens, selects at most one
 * command, records values on the matching options and validates them; the Read methods then fetch
 * values within the selected command. Parse state lives on the shared CommandLineData objects, so
 * reads must follow Parse and reflect only its latest call.
 */
using CaltaTor.FlashProgrammer.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    public class CommandLineParser
    {
        /// <summary>
        /// Prefix used only when printing option names; parsing accepts either character in
        /// SeparatorChars.
        /// </summary>
        public static char DisplaySeparatorChar { get; } = '-';

        public string Title { get; set; } = "";
        public string Version { get; set; } = "";
        /// <summary>
        /// Empty until a command token is parsed and reset by every Parse; it scopes option lookup,
        /// so a command's options are found only after that command has appeared.
        /// </summary>
        public string SelectedCategory { get; internal set; } = "";
        internal string CommandName { get; }
        internal char[] SeparatorChars { get; } = new char[] { '/', '-' };

        /// <summary>
        /// Key "" holds main-category options, including the command names themselves and the
        /// unnamed option that collects positional values; every other key is a command name.
        /// </summary>
        private readonly Dictionary<string, List<CommandLineData>> _categoryOptions = new();
        private readonly Dictionary<string, List<string>> _exampleMessages = new();

        private readonly List<string> _helpOptionNames = new();
        private readonly List<string> _versionOptionNames = new();

        /// <summary>
        /// Command names in the order added; a non-empty list makes a command mandatory in Parse
        /// and changes what ShowUsage prints.
        /// </summary>
        private readonly List<string> _categoryOptionNames = new();

        public CommandLineParser(string commandName = "")
        {
            CommandName = commandName;
            if (CommandName.IsNullOrWhiteSpace())
            {
                // Falls back to the executable's file name without extension, e.g. "tool.exe"
                // becomes "tool".
                CommandName = System.IO.Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
            }

            // Seeding the "" keys means lookups of the main category always pass the ContainsKey
            // check in GetCategoryOptions.
            _categoryOptions.Add("", []);
            _exampleMessages.Add("", []);
        }

        public void ShowTitle()
        {
            Display.WriteLine(Title + " " + Version);
        }

        /// <summary>
        /// Prints a synopsis, then option, parameter and example sections; with no command selected
        /// it lists every command and every command's options, otherwise only the main options plus
        /// the selected command's.
        /// </summary>
        public void ShowUsage()
        {
            var category = SelectedCategory;
            var hasNoCategory = string.IsNullOrWhiteSpace(category);

            Display.Write("Usage: " + CommandName + " ");

            if (HasCategory())
            {
                Display.Write(hasNoCategory ? "[command] " : $"{DisplaySeparatorChar}{category} ");
            }

            Display.Write("[options...] ");

            // The unnamed option stands for positional values; its parameter display is bracketed
            // when optional and gets "..." when it takes many, giving e.g. "[FILE...]".
            if (HasGlobalOption(category))
            {
                var globalOption = GetGlobalOption(category);
                if (!globalOption.IsRequired) { Display.Write("["); }
                Display.Write(globalOption.Parameters.DisplayString ?? "");
                if (globalOption.IsVariable) { Display.Write("..."); }
                if (!globalOption.IsRequired) { Display.Write("]"); }
            }
            Display.WriteLine("");
            Display.WriteLine("");

            // Options marked GlobalHelpText have their parameter help gathered here and printed
            // once under "Parameters:" rather than beneath each option.
            var globalParameterHelp = new List<CommandLineData>();
            if (HasCategory() & hasNoCategory)
            {
                Display.WriteLine("Commands:");
                // Command names are themselves options of the main category, so they are picked
                // out of it by name.
                foreach (var option in GetOptions("").Where(s => IsCategoryOption(s.Name)))
                {
                    Display.WriteUsageLine(option);
                }
                Display.WriteLine("");
            }

            
            if (hasNoCategory)
            {
                Display.WriteLine("Options:");
                foreach (var option in GetCategoryOptions("").Where(s => !s.IsGlobalOption && !IsCategoryOption(s.Name)))
                {
                    Display.WriteUsageLine(option);

                    if (option.IsGlobalHelpText)
                    {
                        globalParameterHelp.Add(option);
                    }
                    else
                    {
                        Display.WriteParamUsageLine(option);
                    }
                }
                Display.WriteLine("");

                // Each command's options come from its own list only, so main options are not
                // repeated in these sections.
                foreach (var categoryName in _categoryOptionNames)
                {
                    Display.WriteLine($"Options for {categoryName}:");
                    foreach (var option in GetCategoryOptions(categoryName))
                    {
                        Display.WriteUsageLine(option);

                        if (option.IsGlobalHelpText)
                        {
                            globalParameterHelp.Add(option);
                        }
                        else
                        {
                            Display.WriteParamUsageLine(option);
                        }
                    }
                    Display.WriteLine("");
                }
            }
            else
            {
                Display.WriteLine("Options:");
                // A selected command shows the main options together with its own, minus the
                // unnamed positional option and the command names.
                foreach (var option in GetAllOptions(category).Where(s => !s.IsGlobalOption && !IsCategoryOption(s.Name)))
                {
                    Display.WriteUsageLine(option);

                    if (option.IsGlobalHelpText)
                    {
                        globalParameterHelp.Add(option);
                    }
                    else
                    {
                        Display.WriteParamUsageLine(option);
                    }
                }
                Display.WriteLine("");
            }

            if (HasGlobalOption(category))
            {
                var globalOption = GetGlobalOption(category);
                if (globalOption.IsGlobalHelpText)
                {
                    globalParameterHelp.Add(globalOption);
                }
            }

            if (globalParameterHelp.Any())
            {
                Display.WriteLine("Parameters:");
                // Distinct keeps a usage entry shared by several options from being printed twice.
                foreach (var usage in globalParameterHelp.SelectMany(s => s.Parameters.Usages).Distinct())
                {
                    Display.WriteUsageLine(usage);
                }
                Display.WriteLine("");
            }

            // With no command selected the key is "", so the main examples are shown.
            if (_exampleMessages[category].Any())
            {
                Display.WriteLine("Examples:");
                foreach (var example in _exampleMessages[category])
                {
                    Display.WriteUsageLine("> " + CommandName + " " + example);
                }
                Display.WriteLine("");
            }
        }

        /// <summary>
        /// Cursor carried across tokens: the option receiving values, the index of its next
        /// parameter, and whether "--" has ended option recognition.
        /// </summary>
        class ParseInfo
        {
            public string ProcessOption = "";
            public int ProcessParamNo = 0;
            public bool StopOptionParse = false;
        }

        void InternalParseAll(IEnumerable<string> args, ParseInfo parseInfo)
        {
            foreach (var arg in args)
            {
                // After "--" every token becomes a positional value for the unnamed option, even
                // one starting with '-' or '/'.
                if (arg == "--")
                {
                    parseInfo.ProcessOption = "";
                    parseInfo.ProcessParamNo = 0;
                    parseInfo.StopOptionParse = true;
                    continue;
                }

                // A token is an option when it starts with '/' or '-', is not a bare "-", and
                // holds fewer than two '/', so "/tmp/image.bin" is a value while "/v" is an
                // option; a negative number such as "-5" is read as an option named "5" and fails
                // lookup.
                if (arg.FirstOrDefault().IsAny(SeparatorChars)
                    && arg != "-" 
                    && arg.Count(s => s == '/') < 2
                    && !parseInfo.StopOptionParse)
                {
                    parseInfo.ProcessOption = arg.TrimStart(SeparatorChars);
                    parseInfo.ProcessParamNo = 0;

                    // Lookup covers the main options plus those of the command selected so far; an
                    // unknown name throws from GetOption with the invalid-option message.
                    var opt = GetOption(parseInfo.ProcessOption, SelectedCategory);
                    opt.Specified = true;

                    // Giving this option wipes what the listed options had parsed, so of two
                    // options naming each other the one given last wins; the exclusion works only
                    // in the direction declared.
                    foreach (var exclusiveOptName in opt.ExclusiveOptionNames)
                    {
                        GetOption(exclusiveOptName, SelectedCategory).ClearParsedData();
                    }
                }
                else
                {
                    // Surrounding quotes and spaces are stripped; a value that becomes empty is
                    // dropped without advancing the parameter index.
                    var param = arg.Trim('"').Trim();
                    if (!param.IsNullOrWhiteSpace())
                    {
                        // With no pending option ProcessOption is "", so the value goes to the
                        // unnamed positional option; if none was registered, GetOption throws.
                        GetOption(parseInfo.ProcessOption, SelectedCategory).AddParameter(parseInfo.ProcessParamNo, param);
                        parseInfo.ProcessParamNo++;
                    }
                }

                // Only the first command token selects a command; ProcessOption is then cleared so
                // following values go to the positional option rather than to the command entry.
                if (SelectedCategory.IsNullOrWhiteSpace() && IsCategoryOption(parseInfo.ProcessOption))
                {
                    SelectedCategory = parseInfo.ProcessOption;
                    parseInfo.ProcessOption = "";
                    parseInfo.ProcessParamNo = 0;
                }
                else if (parseInfo.ProcessParamNo >= GetOption(parseInfo.ProcessOption, SelectedCategory).Parameters.Count)
                {
                    // Once every declared parameter is filled, values fall back to the positional
                    // option: for a one-parameter "-o", "-o a b" gives "a" to -o and "b" to the
                    // unnamed option, a parameterless flag releases at once, and the unnamed
                    // option itself restarts at index 0.
                    parseInfo.ProcessOption = "";
                    parseInfo.ProcessParamNo = 0;
                }
            }
        }

        void InternalParseAll(IEnumerable<string> args)
        {
            InternalParseAll(args, new ParseInfo());
        }

        /// <summary>
        /// Returns false when a version or help option was given, skipping all validation so the
        /// caller can print and exit; otherwise throws ArgumentException on the first rule broken,
        /// or returns true.
        /// </summary>
        public bool Parse(params string[] args)
        {
            // Results of an earlier call are wiped first because they live on the shared option
            // objects.
            ClearParsedData();
            InternalParseAll(args);
            if (SpecifiedVersionOption()) { return false; }
            if (SpecifiedHelpOption()) { return false; }

            Validate(!HasCategory() || !SelectedCategory.IsNullOrWhiteSpace(), "No command is specified");

            // Checks cover the main options plus the selected command's; with no commands, only
            // the main options.
            foreach (var opt in GetAllOptions(SelectedCategory).Where(s => s.Specified))
            {
                ValidateSpecifiedParameter(opt);
            }

            ValidateSpecifiedOption(GetAllOptions(SelectedCategory).Where(s => s.IsRequired));
            
            return true;
        }

        public void AddHelpOptions(params string[] names)
        {
            _helpOptionNames.AddRange(names);
            AddGlobalOptions(names);
        }

        public void AddVersionOptions(params string[] names)
        {
            _versionOptionNames.AddRange(names);
            AddGlobalOptions(names);
        }

        /// <summary>
        /// Registers each name as a parameterless main-category option; a name already used in any
        /// category throws the collision error.
        /// </summary>
        public void AddGlobalOptions(params string[] names)
        {
            foreach (var name in names)
            {
                AddOptions(new CommandLineData(name), "");
            }
        }

       
        /// <summary>
        /// Each access builds a fresh setter bound to the "" key, usable for main options at any
        /// point.
        /// </summary>
        public CommandLineSetter MainCategory { get { return new CommandLineSetter(this, ""); } }

        /// <summary>
        /// Adds a command, given on the command line as an option of its own name, and hands back
        /// the setter for the options of that command.
        /// </summary>
        public CommandLineSetter AddCommand(string name, string help = "")
        {
            // The command becomes a main-category option, which is how Parse recognises its name
            // as a token such as "-name" or "/name".
            AddOptions(new CommandLineData(name, help), "");
            _categoryOptionNames.Add(name);
            _categoryOptions.Add(name, []);
            _exampleMessages.Add(name, []);
            return new CommandLineSetter(this, name);
        }

        public bool SpecifiedHelpOption() => _helpOptionNames.Any(SpecifiedOption);

        public bool SpecifiedVersionOption() => _versionOptionNames.Any(SpecifiedOption);

        public bool SpecifiedOption(string optName)
        {
            // Searches main options plus the selected command's; an unknown name yields false
            // rather than throwing.
            return GetAllOptions(SelectedCategory).FirstOrDefault(s => s.CompareName(optName))?.Specified ?? false;
        }

        public IReadOnlyList<IReadOnlyList<string>> ReadOptionParameters(string optName)
        {
            // Unlike SpecifiedOption, an unknown name throws here with the invalid-option message
            // from GetOption.
            return GetOption(optName, SelectedCategory).Parameters.Data.Select(s => s.Values).Transpose();
        }

        public string ReadSingleOptionParameterOrDefault(string optName, string def = "")
        {
            try
            {
                return ReadSingleOptionParameter(optName);
            }
            catch (Exception)
            {
                return def;
            }
        }

        public string ReadSingleOptionParameter(string optName)
        {
            var values = ReadOptionParameters(optName);
            try
            {
                return values[0][0];
            }
            catch (Exception)
            {
                throw new ArgumentException(Messages.Cli.RequiredOption(optName));
            }
        }

        public TEnum ReadSingleOptionParameter<TEnum>(string optName, IReadOnlyDictionary<string, TEnum> valueMap) where TEnum : Enum
        {
            var val = ReadSingleOptionParameter(optName);
            return ParameterConverter.ToEnum(val, valueMap);
        }

        public TEnum ReadSingleOptionParameterOrDefault<TEnum>(string optName, IReadOnlyDictionary<string, TEnum> valueMap, TEnum def) where TEnum : Enum
        {
            // A missing or blank value yields def; a non-blank value absent from valueMap still
            // goes to ToEnum.
            var val = ReadSingleOptionParameterOrDefault(optName, "");
            if (!val.IsNullOrWhiteSpace())
            {
                return ParameterConverter.ToEnum(val, valueMap);
            }
            return def;
        }

        /// <summary>
        /// One declared option: its name and help, the flags set through OptionSetter, and the
        /// values and Specified flag recorded by the latest Parse.
        /// </summary>
        internal class CommandLineData
        {
            public CommandLineData(string name, string help = "", string display = "")
            {
                Name = name;
                
                if(display.IsNullOrWhiteSpace())
                {
                    // The display text falls back to the name, so Add("port") prints as "-port".
                    display = name;
                }

                Usage = new UsageText() { DisplayName = display, HelpText = help };
            }

            public string Name { get; }

            public UsageText Usage { get; }

            public bool Specified { get; set; } = false;

            public bool IsRequired { get; set; } = false;

            public bool IsVariable { get; set; } = false;

            public bool NoOverwrite { get; set; } = false;

            public List<string> AliasNames { get; } = new List<string>();
            public List<string> ExclusiveOptionNames { get; } = new List<string>();

            public bool IsGlobalHelpText { get; set; } = false;
            public Parameters Parameters { get; } = new();
            public bool CompareName(string otherName)
            {
                // The name is compared with ==, which is case-sensitive; aliases are checked
                // through IsAny.
                return this.Name == otherName || otherName.IsAny(this.AliasNames);
            }

            public void AddParameter(int index, string param)
            {
                // With NoOverwrite, a value for an index already filled throws; in "-o a -o b" the
                // second token restarts at index 0 and so meets this check.
                Validate(!NoOverwrite || !Parameters.Specified(index), Messages.Cli.MultipleParameter(param));

                // Setting Specified here matters for positional values, since the unnamed option
                // is never marked by an option token.
                this.Specified = true;
                this.Parameters.Add(index, param, IsVariable);
            }

            /// <summary>
            /// The option with an empty name is the one that receives positional values.
            /// </summary>
            public bool IsGlobalOption => Name.IsNullOrWhiteSpace();
            

            /// <summary>
            /// Builds e.g. "-h, -help FILE" from alias "h", display "help" and parameter display
            /// "FILE"; aliases come before the display name.
            /// </summary>
            public string UsageLine => string.Join(", ", 
                    this.AliasNames.Where(s => !s.IsNullOrWhiteSpace())
                    .Concat([this.Usage.DisplayName])
                    .Select(s => $"{DisplaySeparatorChar}{s}"))
                    + " " + this.Parameters.DisplayString;

            public void ClearParsedData()
            {
                this.Specified = false;
                this.Parameters.ClearParsedData();
            }
        }

        private void ClearParsedData()
        {
            // Options of every category are cleared, not only the selected one, because a later
            // Parse may select a different command.
            foreach (var opt in _categoryOptions.SelectMany(cd => cd.Value))
            {
                opt.ClearParsedData();
            }
            SelectedCategory = "";
        }

        
        private bool HasCategory() => _categoryOptionNames.Any();

        private bool IsCategoryOption(string e) => e.IsAny(_categoryOptionNames);

        static void Validate(bool condition, string errorMessege)
        {
            if (!condition)
            {
                throw new ArgumentException(errorMessege);
            }
        }

        /// <summary>
        /// Throws for the first required option not given; Parse passes the main options plus the
        /// selected command's.
        /// </summary>
        static void ValidateSpecifiedOption(IEnumerable<CommandLineData> options)
        {
            var noSpecifiedRequiredOption = options.FirstOrDefault(s => !s.Specified);

            if (noSpecifiedRequiredOption != null)
            {
                throw new ArgumentException(Messages.Cli.RequiredOption(noSpecifiedRequiredOption.Name));
            }
        }

        /// <summary>
        /// Throws when a given option has a parameter slot with no values or with a count different
        /// from the first slot's, so a multi-parameter option's values must arrive in complete
        /// sets.
        /// </summary>
        static void ValidateSpecifiedParameter(CommandLineData option)
        {
            // option without parse is ok
            if (option.Parameters.Data.Count == 0) return;

            var firstValueCount = option.Parameters.Data[0].Values.Count;
            var noSpecifiedParameter = option.Parameters.Data.FirstOrDefault(s => s.Values.Empty() || !(s.Values.Count == firstValueCount));

            if (noSpecifiedParameter != null)
            {
                throw new ArgumentException(Messages.Cli.NoParameter(noSpecifiedParameter.Usage.DisplayName, option.Name));
            }
        }

        void AddOptions(CommandLineData option, string categoryName = "")
        {
            // For the main category the check spans every command's options, while for a command
            // it spans main plus that command, so two commands may share a name but neither may
            // reuse a main one.
            Validate(GetAllOptions(categoryName).All(s => !s.CompareName(option.Name)), "Collision option name: " + option.Name);

            this._categoryOptions[categoryName].Add(option);
        }

        IEnumerable<CommandLineData> GetCategoryOptions(string categoryName = "")
        {
            // Throws when the command was never added.
            Validate(_categoryOptions.ContainsKey(categoryName), "Unknown command: " + categoryName + "/" + categoryName);

            return _categoryOptions[categoryName];
        }

        

        /// <summary>
        /// With "" this returns main options only, whereas GetAllOptions with "" adds every
        /// command's options; parsing uses this one, usage and validation the other.
        /// </summary>
        IEnumerable<CommandLineData> GetOptions(string category = "")
        {
            var ret = GetCategoryOptions("");
            if (!category.IsNullOrWhiteSpace())
            {
                ret = ret.Concat(GetCategoryOptions(category));
            }

            return ret;
        }

        IEnumerable<CommandLineData> GetAllOptions(string category = "")
        {
            var ret = GetCategoryOptions("");

            if (string.IsNullOrWhiteSpace(category))
            {
                ret = ret.Concat(_categoryOptionNames.SelectMany(GetCategoryOptions));
            }
            else
            {
                ret = ret.Concat(GetCategoryOptions(category));
            }

            return ret;
        }

        bool HasOption(string optName, string category = "")
        {
            return GetOptions(category).Any(s => s.CompareName(optName));
        }

        CommandLineData GetOption(string optName, string category = "")
        {
            Validate(HasOption(optName, category), Messages.Cli.InvalidOption(optName));
            // First returns the earliest match, so a main option comes before one of the command.
            return GetOptions(category).First(s => s.CompareName(optName));
        }

        CommandLineData GetGlobalOption(string category = "")
        {
            // The positional option is simply the option named "".
            return GetOption("", category);
        }

        bool HasGlobalOption(string category = "")
        {
            return HasOption("", category);
        }

        /// <summary>
        /// Fluent builder over one declared option; each method sets a flag or list on it and
        /// returns the same setter for chaining.
        /// </summary>
        public class OptionSetter
        {
            internal OptionSetter(CommandLineParser commandLine, CommandLineData data)
            {
                this._commandLine = commandLine;
                this._commandLineData = data;
            }

            public OptionSetter Param(string name, string help = "")
            {
                // The number of parameters declared here decides how many values Parse assigns to
                // the option before falling back to the positional option.
                _commandLineData.Parameters.MakeParameter(name, help);
                return this;
            }

            public OptionSetter Multiple()
            {
                // The flag is passed to Parameters.Add for every value and shown as "..." for the
                // positional option in the synopsis.
                _commandLineData.IsVariable = true;
                return this;
            }

            public OptionSetter Required()
            {
                _commandLineData.IsRequired = true;
                return this;
            }

            /// <summary>
            /// Each parameter of the option takes one value only; a repeated value is refused.
            /// </summary>
            public OptionSetter NoOverwrite()
            {
                _commandLineData.NoOverwrite = true;
                return this;
            }

            /// <summary>
            /// The parameter help is printed once, under "Parameters:", rather than beneath the option.
            /// </summary>
            public OptionSetter GlobalHelpText()
            {
                _commandLineData.IsGlobalHelpText = true;
                return this;
            }

            public OptionSetter Alias(string aliasName)
            {
                // Aliases are checked against names in every category, stricter than Add, which
                // checks only its own scope.
                Validate(_commandLine.GetAllOptions("").All(s => !s.CompareName(aliasName)), "Collision option name: " + aliasName);

                _commandLineData.AliasNames.Add(aliasName);

                return this;
            }

            public OptionSetter Exclusive(string excludeOptName)
            {
                // Names are not checked here; an unknown one throws from GetOption during Parse
                // when this option is given.
                _commandLineData.ExclusiveOptionNames.Add(excludeOptName);
                return this;
            }

            readonly CommandLineParser _commandLine;
            readonly CommandLineData _commandLineData;
        }

        /// <summary>
        /// Adds options and examples to one category, "" being the main one.
        /// </summary>
        public class CommandLineSetter
        {
            internal CommandLineSetter(CommandLineParser commandLine, string categoryName = "")
            {
                this._commandLine = commandLine;
                this._categoryName = categoryName;
            }

            public OptionSetter Add(string name, string help = "", string display = "")
            {
                var option = new CommandLineData(name, help, display);
                _commandLine.AddOptions(option, _categoryName);
                return new OptionSetter(_commandLine, option);
            }

            internal OptionSetter Get(string name)
            {
                // Lookup covers main plus this category, so SetAliasName on a command's setter can
                // also reach main options.
                return new OptionSetter(_commandLine, _commandLine.GetOption(name, _categoryName));
            }

            public void SetAliasName(string name, string aliasName)
            {
                Get(name).Alias(aliasName);
            }

            /// <summary>
            /// Adds an example line, shown after the command name under "Examples:".
            /// </summary>
            public void AddExample(string example)
            {
                _commandLine._exampleMessages[_categoryName].Add(example);
            }

            readonly CommandLineParser _commandLine;
            readonly string _categoryName;
        }
    }
}
