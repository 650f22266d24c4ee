using System;
using  System.Linq;
using System.Collections.Generic;


namespace A
{
    class BTJ
    {
        private HashSet<string> _sLookup;
        private HashSet<string> _zLookup;
        public BTJ()
        {
            // Static fields are initialised before any instance constructor runs, so S and Z are
            // always filled here even though they are declared below. The sets copy the arrays
            // once: later writes into the public arrays are not seen by an existing instance.
            _sLookup = new HashSet<string>(S, StringComparer.InvariantCultureIgnoreCase);
            _zLookup = new HashSet<string>(Z, StringComparer.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Matched case-insensitively through _zLookup, so the casing of entries here does not
        /// matter.
        /// </summary>
        public static readonly string[] Z = new[]
        {
            "5c2aef21-680b-4a4d-9d55-9c608568e265",
            "b40e5da6-bc63-4de7-a8ec-52d85484ca85",
            "39dcdd9e-14b9-476c-b03c-f7f02791c427",
            "e452e8d9-8d73-4cb4-a10c-6a86a399c527",
            "a471a3ba-4390-49b7-a522-088c5b9245d6",
            "6c7b266b-edce-4d03-97e4-e0a15e4379cd",
            "48a7173c-f1dc-4ada-814f-93ddbf0318cf",
            "129fc8e5-0d0d-47c3-9aa0-131120b6a67d",
            "57ddaa7c-ffbc-430b-b22b-9d6a0c1d2ee5"
        };

        /// <summary>
        /// Mixes upper- and lower-case entries. They still match any casing because the set ignores
        /// case.
        /// </summary>
        public static readonly string[] S = new[]
        {
            "7968A467-582B-4FD2-919E-90E4967F9091",
            "EA288821-FBBB-465D-91FE-3557F50182D2",
            "DAB1E784-2A6E-4FA0-82FA-316237445B4C",
            "E67DC0D3-ED09-4E80-852D-705DDCEF6B6B",
            "7dc89daa-18f0-4bb7-a943-9fb62b22d034",
            "5406adc5-beb5-466d-8f27-5c66848be2d3",
            "5ee8a81d-a46d-4feb-b445-499215c6adff",
            "e978deb1-e425-4a1e-9efc-592a3dfa56df",
            "89db61ca-b533-4ffe-af41-42f79dd452fe",
            "dd8a2070-9d4d-4c97-b4b1-3933c42a31ab",
            "7442072a-b354-45f2-9c08-ab8da928f0f4",
            "8d6897cf-e889-40d4-9323-ebb3b9c3db13",
            "75CBD7CF-3960-4437-A4A4-4655E206D284",
            "73480c42-7c32-4dc3-b85a-e3dc4cffb745",
            "D43F8FB2-71DD-46F3-9C11-85E02884D865",
            "a4329c14-5560-4d08-953b-1581b263f3b3",
            "66e72716-ee35-4c4e-bf0b-a0bf36eb855f",
            "6ea010be-f248-462b-bcbe-c29939b6712e",
            "b666d2f3-4d5f-4237-aae9-022e377eaf9b",
            "f63e9578-2776-44da-9722-6aba459139a2",
            "88483ddd-fb9c-4bff-8c3b-c0d86a690128",
            "5f6c33f9-9e70-4c79-b4c2-11c80dbaabb0",
            "d0df2a64-b954-43a8-bd15-1db3235ea9f7",
            "5bb416a5-9d20-452c-af18-136e6441820a",
            "547C51C1-3BF0-4C63-917D-C6E81465ECE9",
            "b121975e-5c08-4b44-86c2-507acb2cda68",
            "85fcc52d-879e-4883-a646-35361568ba58"
        };

        /// <summary>
        /// Checks S only. An identifier listed only in Z returns false here.
        /// </summary>
        public bool G(string id)
        {
            return _sLookup.Contains(id);
        }

        /// <summary>
        /// Checks Z only. This is the counterpart of G.
        /// </summary>
        public bool Q(string id) => _zLookup.Contains(id);
    }
}
