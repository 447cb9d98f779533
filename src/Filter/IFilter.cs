/*
 * Declares two operations that each map a sequence of T to another.
 */
using System.Collections.Generic;

namespace ReportCodBug.Filter
{
    public interface IFilter<T>
    {
        IEnumerable<T> Filter(IEnumerable<T> sequence);
        IEnumerable<T> Exclude(IEnumerable<T> sequence);
    }
}
