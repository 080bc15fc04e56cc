using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mpl.Run;
namespace CrtImplementationDetails
{
    /// <summary>
    /// The exception that is thrown when a failure occurs while loading a
    /// C++/CLI module.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// The constant string which is appended to the string representation of
        /// a primary exception and an object of type
        /// ModuleLoadExceptionHandlerException to indicate
        /// that a nested exception has occurred.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Initializes a new instance of the
        /// ModuleLoadException class with serialized
        /// data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// ModuleLoadException class with a specified
        /// error message and a reference to the inner exception that is the cause
        /// of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception, or a null
        /// reference if no inner exception is specified.
        /// </param>
        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// ModuleLoadException class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when the module handler of a C/C++ interop
    /// module fails with an exception.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// The format string used to generate the format of the
        /// ModuleLoadExceptionHandlerException
        /// exception's string representation.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n"; 
        /// <summary>
        /// The field that stores the value of the exception thrown by a C/C++
        /// interop module module handler.
        /// </summary>
        private Exception nested;

        /// <summary>
        /// Initializes a new instance of the
        /// ModuleLoadExceptionHandlerException class
        /// with a serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Reads back the value GetObjectData stored under the same key.
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        /// <summary>
        /// Initializes a new instance of the
        /// ModuleLoadExceptionHandlerException class
        /// with a specified error message, a reference to the inner exception that
        /// is the cause of this exception, and a reference to an exception that is
        /// raised in the attempt to handle the original exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception, or a null
        /// reference if no inner exception is specified.
        /// </param>
        /// <param name="nestedException">
        /// The exception raised by the module handler in the attempt to handle the
        /// original exception.
        /// </param>
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        /// <summary>
        /// Gets or sets the exception raised by the module handler in the attempt
        /// to handle the original exception.
        /// </summary>
        public Exception NestedException
        {
            get
            {
                return this.nested;
            }

            set
            {
                this.nested = value;
            }
        }

        /// <summary>
        /// Returns a string that represents the current
        /// ModuleLoadExceptionHandlerException
        /// exception.
        /// </summary>
        /// <returns>
        /// The current ModuleLoadExceptionHandlerException exception.
        /// </returns>
        public override string ToString()
        {
            // Null parts become empty strings, so the format always receives four non-null values.
            object[] args;
            string str;
            string str2;
            string message;
            if (this.InnerException != null)
            {
                str2 = this.InnerException.ToString();
            }
            else
            {
                str2 = string.Empty;
            }
            if (this.NestedException != null)
            {
                str = this.NestedException.ToString();
            }
            else
            {
                str = string.Empty;
            }
            args = new object[4];
            // base.GetType still returns the runtime type, so a subclass shows its own name.
            args[0] = base.GetType();
            if (this.Message != null)
            {
                message = this.Message;
            }
            else
            {
                message = string.Empty;
            }
            args[1] = message;
            if (str2 == null)
            {
                str2 = string.Empty;
            }
            args[2] = str2;
            if (str == null)
            {
                str = string.Empty;
            }
            args[3] = str;
            return string.Format(formatString, args);
        }

        /// <summary>
        /// When overridden in a derived class, sets the
        /// System.Runtime.Serialization.SerializationInfo with information about
        /// the exception.
        /// </summary>
        /// <param name="info">
        /// The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.
        /// </param>
        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The key must match the one read in the serialization constructor.
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}
