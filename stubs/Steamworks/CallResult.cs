// Stand-in for Steamworks.NET's CallResult<T>: the handler set on a call answers at once, with the
// result the stand-in stored when it made the call.
using System.Collections.Generic;

namespace Steamworks
{
    public class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        /// <summary>
        /// Hands the call's result to func right away (the stand-in's calls finish when they are
        /// made). A call the stand-in did not make, or whose result was already handed on, answers
        /// with bIOFailure true.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func)
        {
            object result;
            if (SteamCallResults.Take(hAPICall, out result) && result is T)
            {
                func((T)result, false);
            }
            else
            {
                func(default(T), true);
            }
        }
    }

    /// <summary>
    /// Results of the stand-in's finished calls, kept until a CallResult takes them.
    /// </summary>
    internal static class SteamCallResults
    {
        private static ulong lastCall = 0;
        private static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();

        internal static SteamAPICall_t Complete(object result)
        {
            lastCall++;
            results[lastCall] = result;
            return new SteamAPICall_t { m_SteamAPICall = lastCall };
        }

        internal static bool Take(SteamAPICall_t call, out object result)
        {
            if (results.TryGetValue(call.m_SteamAPICall, out result))
            {
                results.Remove(call.m_SteamAPICall);
                return true;
            }
            return false;
        }
    }
}
