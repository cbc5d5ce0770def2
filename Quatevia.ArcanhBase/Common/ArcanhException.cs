/*
 * Exception type that writes its message and context to the fatal log as soon as it is built, and
 * keeps the context as the window title. The wrapping constructors fold the inner exception's
 * message and stack trace into their own message.
 */
using System;

namespace Quatevia.ArcanhBase.Common
{
    public class ArcanhException : Exception
    {
        /// <summary>
        /// Set from the Context argument by every constructor.
        /// </summary>
        public string TitreFenetre = "";
        public bool AfficherStackTrace = true;

        /// <summary>
        /// Logs two fatal lines: the message, then the context.
        /// </summary>
        public ArcanhException(string message, string Context)
            : base(message)
        {
            TitreFenetre = Context;
            LogManager.fatal("EXCEPTION : " + message);
            LogManager.fatal("CONTEXT : " + Context);
        }

        public ArcanhException(Exception innerException, string Context)
            : base(innerException.Message + "\n\n" +  innerException.StackTrace, innerException)
        {
            TitreFenetre = Context;
            LogManager.fatal("ERREUR : " + innerException.Message);
            LogManager.fatal("Context : " + Context);
            if(innerException!=null)
            LogManager.fatal("Stack_trace : " + innerException.StackTrace);
        }

        /// <summary>
        /// The message reads "Context - messagePerso", a blank line, the inner message, a blank
        /// line, then the inner stack trace.
        /// </summary>
        public ArcanhException(Exception innerException, string messagePerso, string Context)
            : base(Context + " - " + messagePerso + "\n\n" + innerException.Message + "\n\n" + innerException.StackTrace, innerException)
        {
            TitreFenetre = Context;
            LogManager.fatal("ERREUR : " + innerException.Message);
            LogManager.fatal("Context : " + Context);
            if (innerException != null)
                LogManager.fatal("Stack_trace : " + innerException.StackTrace);
        }

    }

    
}
