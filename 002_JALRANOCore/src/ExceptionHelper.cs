/*
 * Extension methods that report the message and stack trace of the innermost exception in an
 * InnerException chain instead of the outer wrapper.
 */
using System;

namespace JALRANO.Core
{
    public static class ExceptionHelper
    {
        public static string GetMessage(this Exception exception)
        {
            return exception.GetInnerException().Message;
        }

        public static string GetStackTrace(this Exception exception)
        {
            return exception.GetInnerException().StackTrace;
        }

        /// <summary>
        /// Recurses until an exception has no InnerException; for A wrapping B wrapping C, it
        /// returns C. A null ex throws NullReferenceException.
        /// </summary>
        public static Exception GetInnerException(this Exception ex)
        {
            if (ex.InnerException != null)
            {
                return ex.InnerException.GetInnerException();
            }
            else
            {
                return ex;
            }
        }
    }
}
