using System.Collections.Generic;

namespace ReportCodBug.Collector
{
    /// <summary>
    /// Returns the collected file paths for all given sources in one list.
    /// </summary>
    public interface ICollector
    {
        // fix(ReportCodBug): #25 manage multiple sources + Exclude (with filtering)
        List<string> Collect(params string[] SourcePaths);
    }
}
