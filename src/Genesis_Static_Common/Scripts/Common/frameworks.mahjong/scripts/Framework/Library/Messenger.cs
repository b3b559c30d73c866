/*
 * Provides static event buses that map an event key to a multicast delegate: tMessenger keyed by
 * string with zero, one or two arguments, and tMessageSystem keyed by a type parameter with one
 * argument. Adding combines a handler into the key's delegate, and removing takes it out and drops
 * the key once none remain. Invoking calls every handler in the order added, or does nothing when
 * the key has none. Each closed generic type has its own static table, so handlers added through
 * tMessenger<int> are never reached by tMessenger<string>, even for the same event name.
 */
namespace nMessenger
{
    using System;
    using System.Collections.Generic;

 public static class tMessenger
    {
        private static Dictionary<string, System.Delegate> mEventTable = new Dictionary<string, System.Delegate>();

        public static void fAddListener(string eventType, dCallback handler)
        {
            if (!mEventTable.ContainsKey(eventType))
            {
                // A null entry gives Combine a base, and combining null with a handler yields just
                // that handler.
                mEventTable.Add(eventType, null);
            }
            // Adding the same handler twice registers it twice, and invoke then calls it twice.
            mEventTable[eventType] = (dCallback) System.Delegate.Combine((dCallback) mEventTable[eventType], handler);
        }

        public static void fRemoveListener(string eventType, dCallback handler)
        {
            if (mEventTable.ContainsKey(eventType))
            {
                // Remove takes out one registration, the last one added; unknown keys are ignored.
                mEventTable[eventType] = (dCallback) System.Delegate.Remove((dCallback) mEventTable[eventType], handler);
                // An empty delegate becomes null, so the key is dropped and the table keeps only
                // events that have listeners.
                if (mEventTable[eventType] == null)
                {
                    mEventTable.Remove(eventType);
                }
            }
        }

        public static void fInvoke(string eventType)
        {
            System.Delegate delegate2;
            if (mEventTable.TryGetValue(eventType, out delegate2))
            {
                // If the stored delegate has another type, the as cast gives null and nothing is
                // called.
                dCallback callback = delegate2 as dCallback;
                if (callback != null)
                {
                    // The local delegate is fixed, so handlers added or removed during this call
                    // take effect on the next invoke; an exception in one handler stops the ones
                    // after it.
                    callback();
                }
            }
        }
    }

    public static  class tMessageSystem<T, U>
    {
        /// <summary>
        /// Keys are of type T, so a null key makes the Dictionary throw; each T, U pair has its own
        /// table.
        /// </summary>
        private static Dictionary<T, System.Delegate> mEventTable = new Dictionary<T, System.Delegate>();

        public static void fAddListener(T eventType, dCallback<U> handler)
        {
            if (!mEventTable.ContainsKey(eventType))
            {
                mEventTable.Add(eventType, null);
            }
            mEventTable[eventType] = (dCallback<U>) System.Delegate.Combine((dCallback<U>) mEventTable[eventType], handler);
        }

        public static void fRemoveListener(T eventType, dCallback<U> handler)
        {
            if (mEventTable.ContainsKey(eventType))
            {
                mEventTable[eventType] = (dCallback<U>) System.Delegate.Remove((dCallback<U>) mEventTable[eventType], handler);
                if (mEventTable[eventType] == null)
                {
                    mEventTable.Remove(eventType);
                }
            }
        }

        public static void fInvoke(T eventType, U param1)
        {
            System.Delegate delegate2;
            if (mEventTable.TryGetValue(eventType, out delegate2))
            {
                dCallback<U> callback = delegate2 as dCallback<U>;
                if (callback != null)
                {
                    callback(param1);
                }
            }
        }
    }

        /// <summary>
        /// Same scheme, with string keys and one argument of type T.
        /// </summary>
        public static class tMessenger<T>
    {
        private static Dictionary<string, System.Delegate> mEventTable = new Dictionary<string, System.Delegate>();

        public static void fAddListener(string eventType, dCallback<T> handler)
        {
            if (!mEventTable.ContainsKey(eventType))
            {
                mEventTable.Add(eventType, null);
            }
            mEventTable[eventType] = (dCallback<T>) System.Delegate.Combine((dCallback<T>) mEventTable[eventType], handler);
        }

        public static void fRemoveListener(string eventType, dCallback<T> handler)
        {
            if (mEventTable.ContainsKey(eventType))
            {
                mEventTable[eventType] = (dCallback<T>) System.Delegate.Remove((dCallback<T>) mEventTable[eventType], handler);
                if (mEventTable[eventType] == null)
                {
                    mEventTable.Remove(eventType);
                }
            }
        }

        public static void fInvoke(string eventType, T param1)
        {
            System.Delegate delegate2;
            if (mEventTable.TryGetValue(eventType, out delegate2))
            {
                dCallback<T> callback = delegate2 as dCallback<T>;
                if (callback != null)
                {
                    callback(param1);
                }
            }
        }
    }

    /// <summary>
    /// Same scheme, with string keys and two arguments.
    /// </summary>
    public static class tMessenger<T, U>
    {
        private static Dictionary<string, System.Delegate> mEventTable = new Dictionary<string, System.Delegate>();

        public static void fAddListener(string eventType, dCallback<T, U> handler)
        {
            if (!mEventTable.ContainsKey(eventType))
            {
                mEventTable.Add(eventType, null);
            }
            mEventTable[eventType] = (dCallback<T, U>) System.Delegate.Combine((dCallback<T, U>) mEventTable[eventType], handler);
        }

        public static void fRemoveListener(string eventType, dCallback<T, U> handler)
        {
            if (mEventTable.ContainsKey(eventType))
            {
                mEventTable[eventType] = (dCallback<T, U>) System.Delegate.Remove((dCallback<T, U>) mEventTable[eventType], handler);
                if (mEventTable[eventType] == null)
                {
                    mEventTable.Remove(eventType);
                }
            }
        }

        public static void fInvoke(string eventType, T param1, U param2)
        {
            System.Delegate delegate2;
            if (mEventTable.TryGetValue(eventType, out delegate2))
            {
                dCallback<T, U> callback = delegate2 as dCallback<T, U>;
                if (callback != null)
                {
                    callback(param1, param2);
                }
            }
        }
    }
}
