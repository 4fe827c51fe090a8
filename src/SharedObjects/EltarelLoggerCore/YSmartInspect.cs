/*
 * Extends SmartInspect so that callers get YSmartSession objects instead of plain sessions. Each
 * session request first registers the name with AddSession, then builds a new YSmartSession over
 * that session's parent under the same name. Password and Path are write-only and are stored as
 * the SmartInspect variables "key" and "path".
 */
using System;
using Gurock.SmartInspect;

namespace SymeNia.SharedObjects.EltarelLoggerCore
{
    public class YSmartInspect : SmartInspect
    {
        public YSmartInspect(string appName) : base(appName)
        {
        }

        /// <summary>
        /// Builds a new wrapper object on every read, so two reads never return the same instance.
        /// </summary>
        public Session MainSession => new YSmartSession(AddSession("Main Session").Parent, "Main Session");

        public string Password
        {
            set => SetVariable("key", value);
        }

        public string Path
        {
            set => SetVariable("path", value);
        }

        public YSmartSession GetSmartSession(string sessionName)
        {
            // Passes the instance's current Level to the two-argument overload.
            return GetSmartSession(sessionName, Level);
        }

        public YSmartSession GetSmartSession(string sessionName, Level level)
        {
            try
            {
                var session = AddSession(sessionName);

                return new YSmartSession(session.Parent, sessionName);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                // If AddSession throws, the message goes to the console and the session is built
                // on this instance directly.
                return new YSmartSession(this, sessionName);
            }
        }
    }
}
