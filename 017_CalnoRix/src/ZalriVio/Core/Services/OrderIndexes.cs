/*
 * Defines integer ordering slots in a base range starting at 0 and an extended range starting at
 * 10, with several names resolving to the same value.
 */
namespace ZalriVio.Core.Services
{
    static class OrderIndexes
    {
        /// <summary>
        /// These fields are computed once, when the type is initialized, from the properties:
        /// ExtendedSecond is 12, so this is 13, ExtendedNext is 11 and BaseNext is 1.
        /// </summary>
        public static int ExtendedThird = ExtendedSecond + 1;
        public static int ExtendedNext = ExtendedBase + 1;
        public static int BaseNext = Base + 1;

        public static int Base
        {
            get
            {
                return 0;
            }
        }

        public static int ExtendedBase
        {
            get
            {
                return 10;
            }
        }

        public static int ExtendedFirst
        {
            get
            {
                return ExtendedBase + 1;
            }
        }

        public static int ExtendedSecond
        {
            get
            {
                return ExtendedFirst + 1;
            }
        }

        /// <summary>
        /// ChainFirst is ExtendedBase + 1 = 11, so the chain values 11, 12 and 13 equal
        /// ExtendedFirst, ExtendedSecond and ExtendedThird.
        /// </summary>
        public static int ChainSecond
        {
            get
            {
                return ChainFirst + 1;
            }
        }

        public static int ChainThird
        {
            get
            {
                return ChainSecond + 1;
            }
        }

        public static int DefaultBase
        {
            get
            {
                return Base;
            }
        }

        public static int ChainFirst
        {
            get
            {
                return ExtendedBase + 1;
            }
        }

        /// <summary>
        /// Also 11, the same as ExtendedFirst and ChainFirst.
        /// </summary>
        public static int AlternateFirst
        {
            get
            {
                return ExtendedBase + 1;
            }
        }

        public static int SecondaryBase
        {
            get
            {
                return Base;
            }
        }

        /// <summary>
        /// SecondaryBase equals Base, so this is 1, the same as BaseNext.
        /// </summary>
        public static int SecondaryFirst
        {
            get
            {
                return SecondaryBase + 1;
            }
        }
    }
}
