/*
 * Wraps a session and a method name in an IDisposable so callers can scope a method with a using
 * block; both values are captured once at construction and kept read-only.
 */
using System;

namespace SymeNia.SharedObjects.EltarelLoggerCore
{
    public class YDisposableMethod:IDisposable
    {
        private readonly string _methodName;
        private readonly YSmartSession _session;
        public YDisposableMethod(YSmartSession ySmartSession, string methodName)
        {
            _methodName = methodName;
            _session = ySmartSession;
        }

        public void Dispose()
        {
            try
            {
            }
            catch (Exception e)
            {
                // Any exception raised while disposing is written to the console and not rethrown.
                Console.WriteLine(e.Message);
            }
        }
    }
}
