/*
 * Adds helpers to a SmartInspect session. The EnterSmartMethod overloads return a
 * YDisposableMethod tied to this session. LogList and LogExceptionWithEmail forward to
 * LogEnumerable and LogException.
 */
using System;
using System.Collections.Generic;
using Gurock.SmartInspect;

namespace SymeNia.SharedObjects.EltarelLoggerCore
{
    public class YSmartSession : Session
    {
        public YDisposableMethod EnterSmartMethod(string methodName)
        {
            return new YDisposableMethod(this, methodName);
        }

        public YSmartSession(SmartInspect parent, string name) : base(parent, name)
        {
        }

        public void LogList<T>(string listName, List<T> list)
        {
            // A List<T> is enumerable, so it is logged item by item under listName.
            LogEnumerable(listName, list);
        }

        /// <summary>
        /// Returns the same kind of object as the one-argument overload, but typed as IDisposable.
        /// </summary>
        public IDisposable EnterSmartMethod(string methodName, Level level)
        {
            return new YDisposableMethod(this, methodName);
        }

        public void LogExceptionWithEmail(string title, Exception exception, string developerEmail)
        {
            LogException(title, exception);
        }
    }
}
