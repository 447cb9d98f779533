/*
 * Declares a single parameterless Run step with no result.
 */
namespace ReportCodBug.Workflow
{
    public interface IWorkflow
    {
        void Run();
    }
}
