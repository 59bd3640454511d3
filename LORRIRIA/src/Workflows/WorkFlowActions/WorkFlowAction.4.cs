using MTCommon;
using System;
using System.Runtime.Serialization;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class WorkFlowAction : NotifyPropertyChangedBase, IComparable, ISerializable
    {
        #region Properties
        public abstract string Name { get; }
        #endregion //Properties

        #region Methods
        /// <summary>
        /// A null object sorts before this action. Otherwise actions are ordered by their Name, and
        /// a non-WorkFlowAction argument throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            WorkFlowAction otherAction = (WorkFlowAction)obj;
            return string.Compare(this.Name, otherAction.Name);
        }

        /// <summary>
        /// Validates the instance of the action to make sure it is valid.
        /// </summary>
        /// <returns>True if the action is valid, false otherwise.</returns>
        public virtual bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Runs the action implementation.
        /// </summary>
        /// <param name="result">The result of the workflow execution.</param>
        public abstract void Execute(WorkFlowExecutionResult result);
        #endregion //Methods

        #region Cloning

        public abstract WorkFlowAction Clone();

        #endregion //Cloning

        /// <summary>
        /// Has no base data to add; subclasses with state override this and add their own values.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {

        }
    }
}
