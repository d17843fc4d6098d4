/*
 * Turns filter selections into integer keys and collects the integers stored under such keys.
 * GetFilterKeys takes one bit mask per filter dimension and returns one key for each combination
 * of selected bits. GetValues flattens the bags stored under a list of int keys into a single
 * list. Neither method throws: null input gives an empty list, and any exception is caught so the
 * method returns whatever it added before the exception.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using DataRecoveryParser.Models.Filter;

#endregion

namespace DataRecoveryParser.Helper.Filter
{
    public static class FilterHelper
    {
        /// <summary>
        /// Duplicates are kept: a key listed twice, or an integer held in several bags, appears
        /// more than once, and the order inside each bag is not fixed. Keys missing from the
        /// dictionary and null bags are skipped.
        /// </summary>
        public static List<int> GetValues(this SafeDictionary<int, ConcurrentBag<int>> concurrentDictionary, List<int> keys)
        {
            List<int> values = new List<int>();

            try
            {
                if (concurrentDictionary == null || keys == null)
                {
                    return values;
                }

                foreach (int key in keys)
                {
                    if (concurrentDictionary.TryGetValue(key, out ConcurrentBag<int> concurrentBag) && concurrentBag != null)
                    {
                        values.AddRange(concurrentBag);
                    }
                }
            }
            catch (Exception)
            {
            }

            return values;
        }

        public static List<int> GetFilterKeys(FilterFileStatusType fileStatus, FilterFileType fileType, FilterFileSizeType fileSize, FilterModifyTimeType timeType, FilterTagsType tagsType)
        {
            List<int> keys = new List<int>();

            try
            {
                // Each loop walks the bit positions Begin to End of one enum and skips any bit the
                // caller's mask does not set. Mask bits outside that range add nothing, and a
                // dimension with no selected bit, such as None, makes the result empty.
                for (int index = (int)FilterFileStatusType.Begin; index <= (int)FilterFileStatusType.End; index++)
                {
                    int indexValue = 1 << index;

                    if ((indexValue & (int)fileStatus) != indexValue)
                    {
                        continue;
                    }

                    for (int i = (int)FilterFileType.Begin; i <= (int)FilterFileType.End; i++)
                    {
                        int iValue = 1 << i;

                        if ((iValue & (int)fileType) != iValue)
                        {
                            continue;
                        }

                        for (int j = (int)FilterFileSizeType.Begin; j <= (int)FilterFileSizeType.End; j++)
                        {
                            int jValue = 1 << j;

                            if ((jValue & (int)fileSize) != jValue)
                            {
                                continue;
                            }

                            for (int k = (int)FilterModifyTimeType.Begin; k <= (int)FilterModifyTimeType.End; k++)
                            {
                                int kValue = 1 << k;

                                if ((kValue & (int)timeType) != kValue)
                                {
                                    continue;
                                }

                                for (int n = (int)FilterTagsType.Begin; n <= (int)FilterTagsType.End; n++)
                                {
                                    int nValue = 1 << n;

                                    if ((nValue & (int)tagsType) != nValue)
                                    {
                                        continue;
                                    }

                                    // The five ranges cover disjoint bits (0-1, 2-11, 12-16,
                                    // 17-22, 23-26), so the sum equals the OR and each key is
                                    // unique. For example, LostFiles, Photo, Size0_1M, Today and
                                    // Artists give 1+4+4096+131072+8388608 = 8523781. All masks
                                    // give 2*10*5*6*4 = 2400 keys.
                                    keys.Add(indexValue + iValue + jValue + kValue + nValue);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return keys;
        }
    }
}
