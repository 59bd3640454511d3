using MTCommon;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Represents an action performed when a <see cref="WorkFlowTrigger" /> occurs.
    /// </summary>
    public abstract class WorkFlowAction : NotifyPropertyChangedBase, IComparable, ISerializable
    {
        #region Properties
        /// <summary>
        /// Gets the name of this <see cref="WorkFlowAction" />.
        /// </summary>
        public abstract string Name { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Performs this action on the specified devices.
        /// </summary>
        [SuppressMessage("ReSharper", "ParameterOnlyUsedForPreconditionCheck.Local")]
        public abstract void Execute(WorkFlowExecutionResult result);

        /// <summary>
        /// Creates a new deep copy of this <see cref="WorkFlowAction" />.
        /// </summary>
        public abstract WorkFlowAction Clone();
        /// <inheritdoc />
        public int CompareTo(object obj)
        {
            // Null sorts before any action. A non-action argument fails at the cast.
            if (obj == null) return 1;

            var otherAction = (WorkFlowAction)obj;
            // Orders by display name. Names come from localized resources, so the order can change
            // with culture.
            return string.Compare(Name, otherAction.Name);
        }
        /// <summary>
        /// By default every action is valid. Derived actions override this to reject incomplete
        /// settings.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }

        /// <inheritdoc />
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion
    }
}
