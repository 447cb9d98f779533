/*
 * Contract for querying command-line flags by one-character short name or by string long name,
 * reading their values, and renaming (Map) or dropping (IgnoreArg) flags before they are queried.
 */
using System.Collections.Generic;

namespace ReportCodBug.ProcessHandling
{
    public interface IArgsParser
    {
        IList<string> GetAllArgs();

        string GetArgValue(char arg);
        string GetArgValueOrDefault(char arg, string default_);

        bool HasArg(string arg);
        bool HasArg(char arg);
        bool HasArg(char shortArg, string longArg);

        void IgnoreArg(char arg);
        void IgnoreArg(string arg);
        void IgnoreArg(char shortArg, string longArg);

        void Map(char baseArg, params char[] includedArgs);
        void Map(string baseArg, params string[] includedArgs);
    }
}
