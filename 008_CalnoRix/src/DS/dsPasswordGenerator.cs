/*
 * Builds random passwords one character at a time from a cryptographic random source, and checks
 * how many character kinds a given string mixes. GenerateRandomPassword loops for the configured
 * length. For complexities 0 to 3 it asks random for a character whose kind is not yet in the
 * password so far. For 4 to 6 it draws every character from a single kind through GenSpecificChar.
 * Every draw goes through nextRandom, and any character in the not-allowed list is redrawn; the
 * IsComplex overloads only classify characters with characterType and need no prior generation.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CalnoRix.DS {
    public class dsPasswordGenerator {
        
        /// <summary>
        /// Values 0 to 3 also bound the character kinds drawn: complexity n allows e_CharacterType
        /// values 0 through n, so the member order of both enums must match.
        /// </summary>
        public enum e_PasswordComplexity {
            LOWER_CASE_ONLY = 0,
            LOWER_CASE_AND_DIGITS = 1,
            LOWER_CASE_DIGITS_AND_UPPER_CASE = 2,
            LOWER_CASE_DIGITS_UPPER_CASE_AND_SYMBOLS = 3,
            DIGITS_ONLY = 4,
            UPPER_CASE_ONLY = 5,
            SYMBOLS_ONLY = 6
        }

        /// <summary>
        /// Numbered to line up with the first four complexities; INVALID marks a character that
        /// none of the Char tests in characterType accept.
        /// </summary>
        private enum e_CharacterType { LOWER_CASE = 0, DIGIT = 1, UPPER_CASE = 2, SYMBOL = 3, INVALID = 4 }

        /// <summary>
        /// Shared by every draw in nextRandom for the life of the instance.
        /// </summary>
        private readonly RandomNumberGenerator m_RandomGenerator = RandomNumberGenerator.Create();

        private const int m_iPasswordLength = 8;

        private int m_iPasswordComplexity = 3;
        
        /// <summary>
        /// Despite the name, this is the exact number of characters GenerateRandomPassword
        /// produces; the constructors replace zero or negative values with 8.
        /// </summary>
        private int m_iMinPaswordLength = 8;

        /// <summary>
        /// Compared one character at a time as one-letter strings; an empty array filters nothing
        /// and a null array turns the check off.
        /// </summary>
        private string[] m_arrNotAllowedSigns = new string[0];

        public dsPasswordGenerator() { }

        public dsPasswordGenerator(int iMinLength, e_PasswordComplexity eComplexity) {

            if (iMinLength <= 0) m_iMinPaswordLength = 8;
            else m_iMinPaswordLength = iMinLength;

            m_iPasswordComplexity = (int)eComplexity;

        }

        public dsPasswordGenerator(int iMinLength, e_PasswordComplexity eComplexity,string[] arrNotAllowedSigns) {

            if (iMinLength <= 0) m_iMinPaswordLength = 8;
            else m_iMinPaswordLength = iMinLength;

            m_iPasswordComplexity = (int)eComplexity;
            // The caller's array is kept by reference, so later changes to it affect later
            // passwords.
            m_arrNotAllowedSigns = arrNotAllowedSigns;
        }

        
        public string GenerateRandomPassword() {

            // Appending to null yields just the appended text, and random treats null as a
            // password with no kinds used yet.
            string sReturn = null;

            for (int j = 0; j < m_iMinPaswordLength; j++) {

                // With complexity 1 the first character is lower case or a digit and the second is
                // redrawn until it is the other kind, so every password of two or more characters
                // holds both.
                if (m_iPasswordComplexity <= (int)e_PasswordComplexity.LOWER_CASE_DIGITS_UPPER_CASE_AND_SYMBOLS) {

                    char cCh; int index;

                    // do not include characters from not allowed list   
                    do {
                        cCh = random(sReturn);
                        // Redraws until the character is absent from the list.
                        if (m_arrNotAllowedSigns == null) { break; }
                        else {
                            index = Array.IndexOf<string>(m_arrNotAllowedSigns, cCh.ToString());
                        }

                    } while (index != -1);

                    sReturn += cCh.ToString();

                } else {
                    switch((e_PasswordComplexity)m_iPasswordComplexity) {
                        case e_PasswordComplexity.DIGITS_ONLY:
                            sReturn += GenSpecificChar(e_CharacterType.DIGIT);
                            break;

                        case e_PasswordComplexity.UPPER_CASE_ONLY:
                            sReturn += GenSpecificChar(e_CharacterType.UPPER_CASE);
                            break;

                        case e_PasswordComplexity.SYMBOLS_ONLY:
                            sReturn += GenSpecificChar(e_CharacterType.SYMBOL);
                            break;

                    }
                }
            }


            return sReturn;
        }


        //--
        private string GenSpecificChar(e_CharacterType eSpecificType) {
            // Same exclusion loop as the mixed path, but the caller fixes the kind.
            char cCh; int index;

            // do not include characters from not allowed list   
            do {
                cCh = generateChar(eSpecificType);
                if (m_arrNotAllowedSigns == null) { break; } else {
                    index = Array.IndexOf<string>(m_arrNotAllowedSigns, cCh.ToString());
                }

            } while (index != -1);

            return cCh.ToString();
        }

        //--
        public bool IsComplex(string sPassword, int iNumberOfCharacterTypes) {
            // Five slots so each e_CharacterType value, INVALID included, can be recorded once; a
            // space, for example, counts as a kind of its own.
            int[] arrFoundCharacterTypes = new int[] { -1, -1, -1, -1, -1 };
            int iFoundCharacterTypesCount = 0;
            // Capped at 4 so the count can still be reached when INVALID is not present.
            if (iNumberOfCharacterTypes > 4) iNumberOfCharacterTypes = 4;

            foreach (char cToCheck in sPassword) {
                e_CharacterType eCharType = characterType(cToCheck);
                if (Array.IndexOf<int>(arrFoundCharacterTypes, (int)eCharType) == -1) {
                    arrFoundCharacterTypes[iFoundCharacterTypesCount] = (int)eCharType;
                    iFoundCharacterTypesCount++;
                }

                // Returns as soon as enough distinct kinds are seen, e.g. "ab1" with 2 returns
                // true at '1'; an empty string or too few kinds falls through to false.
                if (iFoundCharacterTypesCount == iNumberOfCharacterTypes) return true;

            }
            return false;
        }

        //--
        public bool IsComplex(string sPassword, int iMinLength,int iNumberOfCharacterTypes) {

            // Length is checked before kinds, so a short password fails without being scanned.
            if (sPassword.Length < iMinLength) return false;

            return IsComplex(sPassword,iNumberOfCharacterTypes);
        }


        //--
        private char random(string sUsedCharacters) {
            // get Array of already existing character types
            int[] arrUsedCharacterTypes = returnArrayCharacterTypesFoundAsInt(sUsedCharacters);
            
            // get "new" unique characterType
            e_CharacterType eCharacterType = getUniqueCharacterType(arrUsedCharacterTypes);

            return generateChar(eCharacterType);
        }

        //--
        private int nextRandom(int iMinValue, int iMaxValue) {
            // An empty or reversed range yields iMinValue without reading random bytes.
            if (iMaxValue <= iMinValue) return iMinValue;

            uint uRange = (uint)(iMaxValue - iMinValue);
            // uLimit is the largest multiple of uRange that fits in a uint, so values at or above
            // it are redrawn and the modulo below stays uniform. For range 10, uint.MaxValue % 10
            // is 5, uLimit is 4294967290, and the top five values are rejected.
            uint uLimit = uint.MaxValue - (uint.MaxValue % uRange);
            byte[] arrBytes = new byte[4];
            uint uValue;

            do {
                m_RandomGenerator.GetBytes(arrBytes);
                uValue = BitConverter.ToUInt32(arrBytes, 0);
            } while (uValue >= uLimit);

            return iMinValue + (int)(uValue % uRange);
        }

        //--
        private e_CharacterType getUniqueCharacterType(int[] arrCurrentCharacterTypes) {
            int iCharacterTypeToReturn;
            
            // Retries only while fewer than complexity + 1 distinct kinds are in the array; once
            // all are present, the first draw is accepted even if it repeats a kind.
            do {
                // get random character type
                iCharacterTypeToReturn = nextRandom(0, (int)m_iPasswordComplexity + 1);
                
                // return type if it is new
                if (arrCurrentCharacterTypes == null) break;
                if (Array.IndexOf<int>(arrCurrentCharacterTypes, iCharacterTypeToReturn) == -1) break;

                // if not new, generate another character type

            } while (arrCurrentCharacterTypes.GetUpperBound(0) < (int)m_iPasswordComplexity);

            return (e_CharacterType)iCharacterTypeToReturn;
        }

        //--
        private int[] returnArrayCharacterTypesFoundAsInt(string sString) {
            int[] arrCharacters = new int[0];
            
            // Null or empty input gives an empty array, which getUniqueCharacterType treats as no
            // kinds used.
            if(sString == null || sString == "") return arrCharacters;

            int iFoundCharactersCount = 0;

            foreach (char cToCheck in sString) {
                if (Array.IndexOf<int>(arrCharacters, (int)characterType(cToCheck)) == -1) {
                    // Grows by one per new kind, keeping kinds in first-seen order.
                    Array.Resize<int>(ref arrCharacters, iFoundCharactersCount + 1);
                    arrCharacters[iFoundCharactersCount] = (int)characterType(cToCheck);
                    iFoundCharactersCount++;
                }
            }

            return arrCharacters;
        }

        //--
        private char generateChar(e_CharacterType eCharacterType) {
            string sToReturn = null;

            // ASCII ranges with exclusive upper bounds: 33 to 47 are '!' to '/', 48 to 57 are '0'
            // to '9', 97 to 122 are 'a' to 'z', and 65 to 90 are 'A' to 'Z'.
            switch (eCharacterType) {
                case e_CharacterType.SYMBOL:
                    sToReturn = new string((char)nextRandom(33, 48), 1);
                    break;

                case e_CharacterType.DIGIT:
                    sToReturn = new string((char)nextRandom(48, 58), 1);
                    break;

                case e_CharacterType.LOWER_CASE:
                    sToReturn = new string((char)nextRandom(97, 123), 1);
                    break;

                case e_CharacterType.UPPER_CASE:
                    sToReturn = new string((char)nextRandom(65, 91), 1);
                    break;
            }

            return Convert.ToChar(sToReturn);
        }

        //--
        private bool check(e_CharacterType eCharacterType, char cToCheck) {
            // Uses the same Char predicates as characterType, answering false for INVALID.
            switch (eCharacterType) {
                case e_CharacterType.DIGIT:
                    return Char.IsDigit(cToCheck);

                case e_CharacterType.LOWER_CASE:
                    return Char.IsLower(cToCheck);

                case e_CharacterType.SYMBOL:
                    return Char.IsSymbol(cToCheck);

                case e_CharacterType.UPPER_CASE:
                    return Char.IsUpper(cToCheck);

                default:
                    return false;
            }
        }

        //--
        private e_CharacterType characterType(char cToCheck) {
            // Digits are tested first, and a character that passes none of the four tests is
            // INVALID.
            if (Char.IsDigit(cToCheck)) { return e_CharacterType.DIGIT; }
            else if (Char.IsLower(cToCheck)) return e_CharacterType.LOWER_CASE;
            else if (Char.IsUpper(cToCheck)) return e_CharacterType.UPPER_CASE;
            else if (Char.IsSymbol(cToCheck)) return e_CharacterType.SYMBOL;
            else return e_CharacterType.INVALID;
        }

    }
}
