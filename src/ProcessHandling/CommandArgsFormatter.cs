/*
 * Collects command-line arguments and joins them with single spaces; Add("out", "a.zip") gives
 * "/out a.zip", and Add("q", '-') gives "-q". The AddIf variants call Add only when condition is
 * true.
 */
using System.Collections.Generic;

namespace ReportCodBug.ProcessHandling
{
	public sealed class CommandArgsFormatter : IArgsFormatter
	{
		private readonly List<string> args = new List<string>();

		// add arg (simple)
		public void Add(string arg, char startCharacter = '/')
		{
			this.args.Add($"{startCharacter}{arg}");
		}
		// space separator 2
		public void Add(string arg, string value, char startCharacter = '/', char separator = ' ')
		{
			this.args.Add($"{startCharacter}{arg}{separator}{value}");
		}

		// add arg (simple)
		public void AddIf(string arg, bool condition, char startCharacter = '/')
		{
			if(condition) this.Add(arg, startCharacter);
		}
		// space separator 2
		public void AddIf(string arg, string value, bool condition, char startCharacter = '/', char separator = ' ')
		{
			if (condition) this.Add(arg, value, startCharacter, separator);
		}

		/// <summary>
		/// Each call returns everything added so far; nothing is cleared.
		/// </summary>
		public string Get()
		{
			return string.Join(" ", this.args);
		}
	}
}
