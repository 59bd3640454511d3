using System;
using System.Collections.Generic;

using LORRIRIA.Helper_Classes;

using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Workflow failure action that sends an notification to the GUI when there is a workflow failure
    /// </summary>
    public class NotificationWorkflowFailureAction : WorkflowFailureAction
    {
        #region Properties
        public override String Name { get { return Resources.ShowOnScreenNotification; } }
        #endregion

        #region Methods
        /// <summary>
        /// Shows an on-screen notification if there has been an error.
        /// </summary>
        /// <param name="result">The <see cref="WorkFlowExecutionResult"/> that contains information about the <see cref="ITrigger.Result"/>s that occurred.</param>
        public override void Execute(WorkFlowExecutionResult result)
        {
            var workFlow = result.WorkFlow;
            var failedAction = workFlow.LastFailedAction;

            var errorHeader = string.Format(WorkflowsRes.ActionFailedErrorFormat, workFlow.Name, failedAction.Name);

            // Setup notification to be sent.
            var notifications = new List<MTError>();
            // One notification is created per message ProcessException reports, and all of them
            // share the header naming the workflow and the failed action.
            ProcessException(workFlow.LastException,
                (ex, s) =>
                {
                    var error = new MTError(errorHeader, ex, "", s);
                    notifications.Add(error);
                });

            // Don't block anything.
            UITaskFactoryHelper.UIFactory.StartNew(() =>
            {
                // This runs on the UI scheduler without being awaited, so Execute returns before
                // the errors are shown. If the main window is not a MainWindow, the notifications
                // are dropped.
                var window = System.Windows.Application.Current.MainWindow as MainWindow;

                foreach (var error in notifications)
                {
                    if (window != null)
                    {
                        window.AppendLogError(error);
                    }
                }
            });
            
        }

        /// <summary>
        /// Override method clone to perform a deep clone of the action.
        /// </summary>
        /// <returns>new Instance</returns>
        public override WorkFlowAction Clone()
        {
            // The action holds no state, so a new instance is a full copy.
            return new NotificationWorkflowFailureAction();
        }
        #endregion
    }
}
