/*
 * Declares a builder that collects prefixed arguments, optionally with a value and separator, and
 * returns them as one string.
 */
namespace ReportCodBug.ProcessHandling
{
	public interface IArgsFormatter
	{
		void Add(string arg, char startCharacter = '/');
		void Add(string arg, string value, char startCharacter = '/', char separator = ' ');

		void AddIf(string arg, bool condition, char startCharacter = '/');
		void AddIf(string arg, string value, bool condition, char startCharacter = '/', char separator = ' ');

		string Get();
	}
}
