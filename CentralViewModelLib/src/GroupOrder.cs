/*
 * Steps through a fixed list of groups of parameter numbers, group by group, returning one number
 * for each read of Next and -1 once every group is used up. The two indices keep the position
 * across reads, so each instance walks the sequence only once.
 */
using System;
using System.Collections.Generic;
namespace CentralViewModelLib
{

    public class GroupOrder
    {
        private int _groupIdx;
        /// <summary>
        /// Starts at -1 so the first read of Next raises it to 0 and returns the first entry, 11.
        /// </summary>
        private int _paramIdx = -1;
        private List<List<int>> _params;

        public GroupOrder()
        {
            _params = new List<List<int>>()
            {
                new List<int>()  {   11, 12, 13, 14, 15, 16, 111, 112, 113, 114, 115, 116,   18},
                    new List<int>()  {   21, 22, 23, 24, 25, 26, 121, 122, 123, 124, 125, 126,   28},
                    new List<int>()  {  941, 942, 943, 944, 945, 948, 949, 950, 951, 952, 953, 954, 955},
                    new List<int>()  {   71, 72, 73, 74, 75, 76, 171, 172, 173, 174, 175, 176, 78, 981, 982, 983, 986, 987},
                    new List<int>()  {  900, 901,903,904,911,912,913,914,915,916,917,920,921,925,961,962,963,964,965},
                    new List<int>()  {   81, 82, 83, 84, 85, 86, 87, 181, 182, 183, 184, 185, 186, 88},
                    new List<int>()  {  991},
                    new List<int>()  {  966,967, 992},
                    new List<int>()  {  880,881,882,883,884,885,886},
                    new List<int>()  {  890, 891, 892, 893, 894, 895,896,897},
                    new List<int>()  {  968,969,970},
                    new List<int>()  {  871,875,876, 877, 971, 974, 975, 976, 977},
                    new List<int>()  {  933,934,935},
            };
        }


        public int Next
        {
            get
            {
                int ret = -1;
                if (_groupIdx > -1 && _groupIdx < _params.Count)
                {
                    // Past a group's end, moves to the next group's first entry. For example,
                    // after 18 (index 12 of 13) the next read returns 21.
                    if (++_paramIdx >= _params[_groupIdx].Count)
                    {
                        _groupIdx++;
                        _paramIdx = 0;
                    }

                    // After the last group, _groupIdx equals _params.Count, so every later read
                    // returns -1.
                    if (_groupIdx < _params.Count && _paramIdx > -1 && _paramIdx < _params[_groupIdx].Count)
                    {
                        ret = _params[_groupIdx][_paramIdx];
                    }
                }
                return ret;
            }
        }

    }

}
