/*
 * Declares one callback that reports an operation's current position against its total.
 */
namespace Octodiff.Diagnostics
{
    public interface IProgressReporter
    {
        void ReportProgress(string operation, long currentPosition, long total);
    }
}
