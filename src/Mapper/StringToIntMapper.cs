/*
 * Parses strings to int: Get throws on bad input, while GetOrDefault returns the fallback, so
 * "abc" or an out-of-range "99999999999" gives 0.
 */
using static System.Int32;

namespace ReportCodBug.Mapper
{
    public class StringToIntMapper : IMapperWithDefault<string, int>
    {
        public int Get(string input)
        {
            return Parse(input);
        }

        public int GetOrDefault(string input, int default_ = 0)
        {
            if (!TryParse(input, out var parsed))
            {
                return default_;
            }

            return parsed;
        }
    }
}
