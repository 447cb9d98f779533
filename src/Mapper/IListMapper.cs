/*
 * Maps a whole list of inputs to a dictionary keyed by input.
 */
using System.Collections.Generic;

namespace ReportCodBug.Mapper
{
    public interface IListMapper<IN, OUT>
    {
        Dictionary<IN, OUT> Get(IList<IN> input);
    }
}
