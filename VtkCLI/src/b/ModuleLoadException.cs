/*
 * Two serializable exception types report a C++ module that failed to load. The derived type keeps
 * two exceptions: the usual inner exception, and a nested exception raised while the first was
 * being handled. Its ToString lays out the type, message, inner exception and nested exception
 * between start and end markers. Serialization stores the nested exception under the
 * "NestedException" key, and the protected constructor reads it back from there.
 */
using System;
using System.Runtime.Serialization;

namespace b
{
    [global::System.Serializable]
    internal class ModuleLoadException : global::System.Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }

    [global::System.Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// ToString fills the placeholders in this order: type, message, inner exception text,
        /// nested exception text. A missing part leaves its marked section empty, but the section
        /// is still printed.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception _nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This key must match the one written in GetObjectData, or the nested exception is
            // lost when the object is deserialized.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));

            GC.KeepAlive(this);
        }//ModuleLoadExceptionHandlerException

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(
            message, innerException)
        {
            NestedException = nestedException;
        }//ModuleLoadExceptionHandlerException

        public Exception NestedException
        {
            get => _nestedException;
            set => _nestedException = value;
        }//NestedException

        public override string ToString()
        {
            // A null message, inner exception or nested exception becomes an empty string, so
            // every section of the format still appears.
            object[] args = new object[4]
            {
                GetType(),
                Message != null ? Message : string.Empty,
                InnerException != null ? InnerException.ToString() : string.Empty,
                NestedException != null ? NestedException.ToString() : string.Empty
            };

            string r = string.Format(formatString, args);

            GC.KeepAlive(this);

            return r;
        }//ToString

        [global::System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));

            GC.KeepAlive(this);
        }//GetObjectData
    }//ModuleLoadExceptionHandlerException
}
