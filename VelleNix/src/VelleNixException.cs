using System;
using System.Runtime.Serialization;

namespace VelleNix
{
    /// <summary>
    /// Abstract base exception class for VelleNix Exceptions
    /// </summary>
    [Serializable]
    public abstract class VelleNixException : Exception, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VelleNixException"/> class.
        /// </summary>
        public VelleNixException() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VelleNixException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public VelleNixException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VelleNixException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of the exception
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null
        /// refernece if no inner eception is specified.</param>
        public VelleNixException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds nothing of its own, so only the base Exception data is serialized. A derived
            // exception that adds state must store it here as well.
            base.GetObjectData(info, context);
        }
    }
}
