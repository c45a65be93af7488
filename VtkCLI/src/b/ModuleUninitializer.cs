/*
 * A single process-wide stack holds EventHandler callbacks that run when the current AppDomain
 * unloads or the process exits. The static constructor creates the shared lock and the only
 * instance, and that instance's private constructor subscribes SingletonDomainUnload to both
 * events. AddHandler pushes handlers under the lock, and SingletonDomainUnload runs them under the
 * same lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace b
{
    internal class ModuleUninitializer : Stack
    {
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the following try as a constrained execution region, so the finally block that
            // releases the lock is prepared ahead of time.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // lockTaken is set only once the lock is held, so the finally block calls
                // Monitor.Exit only when Monitor.Enter succeeded.
                Monitor.Enter(@lock, ref lockTaken);
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler eventHandler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += eventHandler;
            AppDomain.CurrentDomain.ProcessExit += eventHandler;
        }

        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Stack enumeration starts from the most recent push, so handlers run in reverse
                // order of registration: pushing A and then B runs B first, then A.
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        EventHandler eventHandler = (EventHandler)enumerator.Current;
                        // Handlers are never popped, so if both events are raised each handler
                        // runs again. An exception thrown here skips the remaining handlers, while
                        // the finally blocks still dispose the enumerator and release the lock.
                        eventHandler(source, arguments);
                    }//while
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }//finally
        }
    }
}
