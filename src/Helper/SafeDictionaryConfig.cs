/*
 * Holds one process-wide flag in a long that is read and written through Interlocked, so every
 * thread sees whole updates.
 */
using System.Threading;

namespace DataRecoveryParser.Helper
{
    public static class SafeDictionaryConfig
    {
        private static long _valueReadOnly = 0;

        public static bool ValueReadOnly
        {
            get => Interlocked.Read(ref _valueReadOnly) == 1;
            set => Interlocked.Exchange(ref _valueReadOnly, value ? 1 : 0);
        }
    }
}
