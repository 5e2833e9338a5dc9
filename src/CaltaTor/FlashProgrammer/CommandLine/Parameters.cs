/*
 * Holds positional command-line parameters in definition order. MakeParameter registers each one
 * with a display name and help text, and the index of that registration is then used by Add and
 * Specified to record and query raw string values. ClearParsedData empties every value list but
 * keeps the definitions for the next parse.
 */
namespace CaltaTor.FlashProgrammer.CommandLine
{
    internal struct UsageText
    {
        public string DisplayName;
        public string HelpText;

        public bool HasHelpText => !HelpText.IsNullOrWhiteSpace();
    }

    internal class Parameters
    {
        internal class ParameterData
        {
            public ParameterData(string name, string help = "")
            {
                Usage = new UsageText
                {
                    DisplayName = name,
                    HelpText = help
                };
            }

            public UsageText Usage { get; }
            public List<string> Values { get; set; } = new List<string>();

            public void ClearParsedData()
            {
                Values.Clear();
            }
        }

        public int Count => Data.Count;
        public List<ParameterData> Data { get; } = new List<ParameterData>();
        public IEnumerable<UsageText> Usages => Data.Select(s => s.Usage);

        public void MakeParameter(string name, string help = "")
        {
            Data.Add(new ParameterData(name, help));
        }

        /// <summary>
        /// True once at least one value has been recorded at that index.
        /// </summary>
        public bool Specified(int index)
        {
            if (index >= Data.Count)
            {
                throw new ArgumentException("Invalid index");
            }

            return Data[index].Values.Any();
        }

        /// <summary>
        /// When allowMultipleDefinition is false, a repeated value replaces the earlier one, so
        /// only the last one is kept. Otherwise values accumulate in arrival order.
        /// </summary>
        public void Add(int index, string value, bool allowMultipleDefinition)
        {
            if (index >= Data.Count)
            {
                throw new ArgumentException("Invalid index");
            }

            if (allowMultipleDefinition)
            {
                Data[index].Values.Add(value);
            }
            else
            {
                Data[index].Values = new List<string> { value };
            }
        }

        /// <summary>
        /// Joins the display names with spaces and shows null names as empty.
        /// </summary>
        public string DisplayString => string.Join(" ", Data.Select(s => s.Usage.DisplayName ?? ""));

        public void ClearParsedData()
        {
            foreach (var data in Data)
            {
                data.ClearParsedData();
            }
        }
    }
}
