/*
 * Declares the log, progress and final-result calls the report engine sends to its user-facing
 * notifier.
 */
using Utilities;

namespace VisioReport
{
    interface IUserNotificator
    {
		void AddLog(string message);
        void AddLog(string message, string description);

        void SetProgress(int progress);

		void StopWorking(Result res, string message);
    }
}
