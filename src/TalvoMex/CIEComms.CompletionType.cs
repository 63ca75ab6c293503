/*
 * Results passed to completion callbacks. InProgress is -1, so Success is 0 and the rest follow.
 */
namespace TalvoMex
{
    public partial class CIEComms
    {
        public enum CompletionType {
            InProgress = -1,
            Success,
            Failed,
            Stopped,
            InFire,
            Cancelled,
            Timeout,
            Aborted,
            Completed,
        }
    }
}
