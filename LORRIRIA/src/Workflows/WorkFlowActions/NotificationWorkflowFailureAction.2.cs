/*
 * Shows a failed workflow on screen. It takes the workflow's last failed action and last
 * exception, turns each underlying exception into an error entry under a shared header, and
 * appends the entries to the main window's log on the UI thread. ProcessException in the base
 * class does the splitting and builds the messages. The lambda only collects entries, so the list
 * is complete before the UI task reads it.
 */
using VelleNix;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.UsageStatistics;
using System;
using System.Collections.Generic;
using System.Windows;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public class NotificationWorkflowFailureAction : WorkflowFailureAction
    {
        #region Properties

        public override string Name
        {
            get
            {
                return Resources.ShowOnScreenNotification;
            }
        }

        #endregion //Properties

        public override void Execute(WorkFlowExecutionResult result)
        {
            WorkFlow workflow = result.WorkFlow;

            WorkFlowAction errAction = workflow.LastFailedAction;
            // The header names both the workflow and the action that failed, and every entry built
            // below reuses it.
            string errorHeader = string.Format(WorkflowsRes.ActionFailedErrorFormat, workflow.Name, errAction.Name);

            var notifications = new List<MTError>();
            Action<Exception, string> processor = (ex, str) =>
            {
                var notification = new MTError(errorHeader, ex, string.Empty, str);
                notifications.Add(notification);
            };

            ProcessException(workflow.LastException, processor);

            // The UI task is started but not waited on, so Execute can return before the entries
            // are appended.
            UITaskFactoryHelper.UIFactory.StartNew(() =>
                {
                    var primaryWin = Application.Current.MainWindow as MainWindow;
                    foreach (var notif in notifications)
                    {
                        primaryWin.AppendLogError(notif);
                    }
                });
        }

        #region Cloning

        public override WorkFlowAction Clone()
        {
            return new NotificationWorkflowFailureAction();
        }

        #endregion //Cloning
    }
}
