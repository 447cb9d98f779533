/*
 * Keeps only the newest files among the paths in scope and passes the rest through. IsFilterable
 * puts a path in scope when it starts with baseDirectory and has a listed extension, or has any
 * extension if none were given. Filter and Exclude split the in-scope paths between the amount
 * newest and the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ReportCodBug.Filter
{
    public class MostRecentFileFilter : IFilter<string>
    {
        public MostRecentFileFilter(string baseDirectory, int amount, params string[] extensions)
        {
            this.baseDirectory = baseDirectory;

            this.amount = amount;

            this.filteredExt = extensions;
        }
        public MostRecentFileFilter(string baseDirectory, params string[] extensions) : this(baseDirectory, 1, extensions)
        {
        }

        // fix(ReportCodBug) most recent file
        // fix(ReportCodBug) filter with extensions
        private bool IsFilterable(string file)
        {
            // Extensions are compared exactly with Path.GetExtension output, so entries need the
            // leading dot, as in ".log", and matching case.
            return
                (file.StartsWith(this.baseDirectory)) &&
                (
                    (this.filteredExt.Length == 0) || 
                    this.filteredExt.Contains(Path.GetExtension(file))
                )
            ;
        }

        // fix(ReportCodBug) most recent file with filter and exclude
        public IEnumerable<string> Exclude(IEnumerable<string> sequence)
        {
            var matching = this.Filter(sequence);

            return sequence.Where
            (
                (path) => !this.IsFilterable(path) || !matching.Contains(path)
            );
        }

        // fix(ReportCodBug) most recent file
        public IEnumerable<string> Filter(IEnumerable<string> sequence)
        {
            // With amount 2 and in-scope files A, B, C created in that order, B and C are chosen;
            // an in-scope path that no longer exists is never chosen and so Filter drops it.
            var match =
                sequence
                    .Where((path) => File.Exists(path) && this.IsFilterable(path))
                    .OrderBy((path) => new FileInfo(path).CreationTime)
                    .Reverse()
                    .Take(this.amount)
            ;

            return sequence.Where
            (
                (path) => !this.IsFilterable(path) || match.Contains(path)
            );
        }

        #region private 
        private readonly string baseDirectory;

        private readonly int amount;

        private readonly string[] filteredExt;
        #endregion
    }
}
