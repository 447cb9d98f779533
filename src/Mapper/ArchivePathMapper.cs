/*
 * Builds a dictionary from each input path to what IFileList.Instance.GetRelativePath returns for
 * it; a path listed twice makes Dictionary.Add throw.
 */
using ReportCodBug.Filelists;
using System;
using System.Collections.Generic;

namespace ReportCodBug.Mapper
{
    public class ArchivePathMapper : IListMapper<string, string>
    {
        public Dictionary<string, string> Get(IList<string> input)
        {
            var result = new Dictionary<string, string>(input.Count);

            foreach (var file in input)
            {
                result.Add(file, IFileList.Instance.GetRelativePath(file));
            }

            return result;
        }
    }
}
