/*
 * Parses command-line tokens into a dictionary keyed by the prefixed flag, holding each flag's
 * value or null. A token starting with "--" is one long key, a token starting with "-" expands to
 * one key per character, and any other token becomes the value of the last key seen, but only
 * once. The query, remove and alias methods add the "-" or "--" prefix themselves, so callers pass
 * bare names such as 'v' or "verbose".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportCodBug.ProcessHandling
{
    public sealed class ArgsParser : IArgsParser
    {
        #region public
        public ArgsParser(params string[] args)
        {
            string currentKey = null;

            foreach (var current in args)
            {
                // working for "--" key
                if (current.Trim().StartsWith("--"))
                {
                    // A repeated key makes Dictionary.Add throw ArgumentException, here and for
                    // short flags.
                    this.argsDictionnary.Add(current.Trim(), null);
                    currentKey = current.Trim();
                }
                // working for "-" key
                // fix(ReportCodBug): process to concatenate and split "-" key arguments
                else if (current.Trim().StartsWith("-"))
                {
                    // Bundled flags: "-xv" yields keys -x and -v, and only -v can take the next
                    // token as its value; a bare "-" adds nothing.
                    var flags = current.Trim().Substring(1);
                    for (var i = 0; i < flags.Length; i++)
                    {
                        var flag = flags[i];

                        var key = $"-{flag}";
                        this.argsDictionnary.Add(key, null);

                        currentKey = key;
                    }
                }
                // working for value
                else if (!string.IsNullOrEmpty(currentKey))
                {
                    // Clearing currentKey means that in "--out a b" only "a" is stored and "b" is
                    // ignored, as is any value before the first key.
                    this.argsDictionnary[currentKey] = current;
                    currentKey = null;
                }
            }
        }

        // IArgsParser[string]
        public IList<string> GetAllArgs()
        {
            return
                this.argsDictionnary
                    .Select((arg) => arg.Key)
                    .ToList()
            ;
        }
        #endregion

        #region private
        // fix(ReportCodBug) replace argList by argDictionnary and fix default value
        private readonly Dictionary<string, string> argsDictionnary = new Dictionary<string, string>();
        #endregion

        #region implements IArgsParser
        // fix(ReportCodBug) replace argList by argDictionnary and fix default value

        // char getter
        public string GetArgValue(char arg)
        {
            // Null both when the flag is absent and when it was given without a value.
            if (!this.HasArg(arg)) return null;
            return this.argsDictionnary[$"-{arg}"];
        }
        public string GetArgValueOrDefault(char arg, string default_)
        {
            if (!this.HasArg(arg)) return default_;
            return this.argsDictionnary[$"-{arg}"];
        }

        // string check
        public bool HasArg(string arg)
        {
            if (string.IsNullOrEmpty(arg)) return false;
            return this.argsDictionnary.ContainsKey($"--{arg}");
        }

        // char check
        // fix(ReportCodBug) add support for "-" argument key
        public bool HasArg(char arg)
        {
            return this.argsDictionnary.ContainsKey($"-{arg}");
        }
        public bool HasArg(char shortArg, string longArg)
        {
            return this.HasArg(shortArg) || this.HasArg(longArg);
        }

        // string remover
        // fix(ReportCodBug) ignore argument
        public void IgnoreArg(char arg)
        {
            if (this.HasArg(arg)) this.argsDictionnary.Remove($"-{arg}");
        }
        public void IgnoreArg(string arg)
        {
            if (this.HasArg(arg)) this.argsDictionnary.Remove($"--{arg}");
        }
        public void IgnoreArg(char shortArg, string longArg)
        {
            this.IgnoreArg(shortArg);
            this.IgnoreArg(longArg);
        }

        // char mapper
        // fix(ReportCodBug) mapping for argument
        public void Map(char baseArg, params char[] includedArgs)
        {
            if (this.HasArg(baseArg))
            {
                // Each short alias not already present gets a copy of the base flag's value, so
                // Map('v', 'd') after "-v 2" adds -d with "2".
                foreach(var key in includedArgs.Where((char arg) => !this.HasArg(arg)))
                {
                    this.argsDictionnary.Add($"-{key}", GetArgValue(baseArg));
                }
            }
        }
        public void Map(string baseArg, params string[] includedArgs)
        {
            if (this.HasArg(baseArg))
            {
                foreach (var key in includedArgs.Where((string arg) => !this.HasArg(arg)))
                {
                    // Absent long aliases are added with no value, so they only affect HasArg.
                    this.argsDictionnary.Add($"--{key}", null);
                }
            }
        }
        #endregion
    }
}
