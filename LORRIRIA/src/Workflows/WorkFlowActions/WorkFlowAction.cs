using System;
using System.Runtime.Serialization;
using MTCommon;
using VelleNix.Helpers;
namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class WorkFlowAction : NotifyPropertyChangedBase, IComparable, System.Runtime.Serialization.ISerializable
    {
        protected WorkFlowAction() { }

        protected WorkFlowAction(SerializationInfo info, StreamingContext context) { }

        /// <summary>
        /// Name for this Action
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Executes the action with the result
        /// </summary>
        /// <param name="result"></param>
        public abstract void Execute(WorkFlowExecutionResult result);

        /// <summary>
        /// Returns a clone of this action
        /// </summary>
        /// <returns></returns>
        public abstract WorkFlowAction Clone();

        public int CompareTo(object obj)
        {
            // A null argument sorts before this action, as IComparable expects.
            if (null == obj)
            {
                return 1;
            }

            // A non-null argument that is not a WorkFlowAction throws InvalidCastException here.
            WorkFlowAction action = (WorkFlowAction)obj;

            // Sorting is by display name only, so actions with equal names compare as equal.
            return string.Compare(Name, action.Name);
        }

        /// <summary>
        /// Determines if the action is valid (by default, returns true)
        /// Actions designed to send emails should return false if all email fields are not set up
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValid()
        {
            return true;
        }

        #region Serialization
        /// <summary>
        /// Writes nothing by default. Subclasses override this to add the state they need
        /// serialized.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {

        }

        #endregion
    }
}
