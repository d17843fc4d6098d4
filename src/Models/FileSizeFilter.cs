/*
 * Defines the size-range and date-range filter options. Each holds one enum value naming its
 * range, and date options also carry an adjustable custom range. Both extend FilterStatusBase, so
 * they share its count, tri-state check and snapshot fields.
 */
using System;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// 文件大小筛选
    /// </summary>
    public class FileSizeFilter : FilterStatusBase
    {
        private FileSizeType _name;

        public FileSizeType Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }
    }

    /// <summary>
    /// 日期筛选
    /// </summary>
    public class DateTimeFilter : FilterStatusBase
    {
        private DateTimeType _name;
        /// <summary>
        /// The default custom range covers the whole day on which the instance was created, from
        /// 00:00:00 to 23:59:59.
        /// </summary>
        private DateTime _startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
        private DateTime _endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);


        public DateTimeType Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 自定义筛选的开始时间
        /// </summary>
        public DateTime StartTime
        {
            get => _startTime;
            set
            {
                if (_startTime != value)
                {
                    _startTime = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 自定义筛选的结束时间
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                // Reading forces the time to 23:59:59 on the stored date and writes that back
                // without a notification. An end set to 10:30 therefore reads as 23:59:59 of that
                // day, so the range includes the whole end day.
                _endTime = new DateTime(_endTime.Year, _endTime.Month, _endTime.Day, 23, 59, 59);
                return _endTime;
            }
            set
            {
                // The comparison uses the raw stored value, so assigning a different time on the
                // same day still raises a change notification.
                if (_endTime != value)
                {
                    _endTime = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
