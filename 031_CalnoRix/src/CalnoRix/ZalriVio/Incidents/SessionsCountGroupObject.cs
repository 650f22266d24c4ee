/*
 * Puts a session count into a numbered bucket, labels the bucket as a range and sorts by bucket
 * number. Counts up to 2 and from 3 to 5 form the first two buckets. After that each bucket spans
 * five counts, up to 200, and everything above 200 shares bucket 41.
 */
using System;

namespace CalnoRix.ZalriVio.Incidents
{
    /// <summary>
    /// Groups sessions counts by 5 (the first groups are smaller)
    /// </summary>
    public class SessionsCountGroupObject : IComparable
    {
        private int _SessionsCountIndex;

        /// <summary>
        /// Leaves the index at 0, so an object built this way shows as "0 - 2".
        /// </summary>
        public SessionsCountGroupObject()
        {  
        }

        public SessionsCountGroupObject(int sessionsCount)
        {
            this.SessionsCountIndex = GetSessionCountIndex(sessionsCount);
        }
        /// <summary>
        ///    0        1        2        3         4         5       
        /// 0 - 2    3 - 5    6 - 10   11 - 15   16 - 20   21 - 25   
        /// 
        ///   40       41
        /// 196-200   > 200
        /// </summary>
        public int SessionsCountIndex
        {
            get { return _SessionsCountIndex; }
            set { _SessionsCountIndex = value; }
        }

        public override string ToString()
        {
            if (SessionsCountIndex == 0)
            {
                return "0 - 2";
            }
            if (SessionsCountIndex == 1)
            {
                return "3 - 5";
            }
            if (SessionsCountIndex >= 41)
            {
                return "> 200";
            }
            // For index 3, F is 11 and L is 15, giving "11 - 15"; for index 2 the label is "6 -
            // 10".
            int F = ((SessionsCountIndex - 1) * 5) + 1;
            int L = SessionsCountIndex * 5;
            return string.Format("{0} - {1}", F, L);
        }

        /// <summary>
        /// Null sorts before this object. A non-null argument must be a SessionsCountGroupObject,
        /// or the cast yields null and the comparison throws.
        /// </summary>
        public int CompareTo(object  obj)
        {
            if (obj == null)
            {
                return 1;
            }
            SessionsCountGroupObject iSourceObj = obj as SessionsCountGroupObject;
            return this.SessionsCountIndex.CompareTo(iSourceObj.SessionsCountIndex);
        }

        /// <summary>
        /// Zero and negative counts fall into bucket 0. For 6 to 200 the index is the count divided
        /// by five, rounded up: 6 and 10 give 2, 11 gives 3, 200 gives 40, and 201 gives 41.
        /// </summary>
        private static int GetSessionCountIndex(int sessionCount)
        {
            if (sessionCount <= 2)
            {
                return 0;
            }
            if (sessionCount <= 5)
            {
                return 1;
            }
            if (sessionCount > 200)
            {
                return 41;
            }
            int retVal = (sessionCount / 5); 
            if (sessionCount % 5 > 0)
                retVal ++;
            return retVal; 
        }
    }
}
