/*
 * Shows a workflow's last failure on screen. It builds one MTError for each failure found in the
 * workflow's last exception, all under one header naming the workflow and its failed action. It
 * then appends each error to the main window's error log. Collecting runs on the calling thread,
 * and only the appending is moved to the UI task factory.
 */
using System.Collections.Generic;
using VelleNix;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public class NotificationWorkflowFailureAction : WorkflowFailureAction
    {
        /// <inheritdoc />
        public override string Name => Resources.ShowOnScreenNotification;

        /// <inheritdoc />
        public override void Execute(WorkFlowExecutionResult result)
        {
            #region Process Errors

            var wf = result.WorkFlow;
            WorkFlowAction failedAction = wf.LastFailedAction;

            var errorHeader = string.Format(WorkflowsRes.ActionFailedErrorFormat, wf.Name, failedAction.Name);
            var notifications = new List<MTError>();

            // When LastException is null, ProcessException returns at once, so the list stays
            // empty and nothing is appended.
            ProcessException(wf.LastException, (ex, trace) =>
            {
                MTError notification = new MTError(errorHeader, ex, "", trace);
                notifications.Add(notification);
            });

            #endregion

            #region Report Errors
            
            // The task is not waited on, so Execute can return before the errors reach the log.
            UITaskFactoryHelper.UIFactory.StartNew(() =>
            {
                var mw = System.Windows.Application.Current.MainWindow as MainWindow;

                foreach (var notification in notifications)
                {
                    mw.AppendLogError(notification);
                }
            });

            #endregion
        }
        /// <inheritdoc />
        public override WorkFlowAction Clone()
        {
            return new NotificationWorkflowFailureAction();
        }
    }
}
