/*
 * Holds one mebibyte in bytes: 1024 × 1024 = 1,048,576.
 */
namespace ReportCodBug
{
    public static class FileSize
    {
        public const long MB = 1024L * 1024L;
    }
}
