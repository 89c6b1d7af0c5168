/*
 * Channel through which tasks report notifications, progress, results, conversion info and exit to
 * their launcher, each call keyed by task ID.
 */
namespace Pdfcore.Src
{
    interface IDispatcher
    {
        // 不是每个任务都会调用progress
        bool SendNotify(int nTaskId, object objContent, string strInfo);
        bool SendProgress(int nTaskId, object objContent, string strInfo);
        bool SendResult(int nTaskId, object objContent, string strInfo);
        bool SendExit(int nTaskId, string strInfo);
        bool SendCovInfo(int nTaskId, object objContent, string strInfo);
    }
}
