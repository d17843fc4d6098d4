/*
 * Accumulates a file count, a running total and a maximum of file sizes, and derives their
 * whole-number average.
 */
namespace DataRecoveryParser.Models
{
    public class ExtFileRecords
    {
        private ulong _fileCount;
        private ulong _totolSize;
        private ulong _maxFileSize;

        public ulong FileCount
        {
            get { return _fileCount; }
            set { _fileCount = value; }
        }

        public ulong TotolSize
        {
            get { return _totolSize; }
            set { _totolSize = value; }
        }

        public ulong MaxFileSize
        {
            get { return _maxFileSize; }
            set { _maxFileSize = value; }
        }

        public ulong AvgSize
        {
            get
            {
                // Zero files yields 0 instead of dividing by zero; otherwise integer division is
                // used, so 3 files totalling 10 give 3.
                return (FileCount == 0) ? FileCount : TotolSize / FileCount;
            }
        }
    }
}
