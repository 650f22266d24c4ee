/*
 * Maps a value or Type to an ObjectTypeCode and tests whether a value counts as numeric. The Type
 * overload compares the type's GUID, as a string, with a fixed set of values, and each value maps
 * to one code.
 */
using System;

namespace CalnoRix.Configuration.Security
{
    static class ObjectTypeResolver
    {
        public static ObjectTypeCode GetTypeCode(object obj)
        {
            // A null value cannot supply a type, so it maps to None.
            if (obj == null)
                return ObjectTypeCode.None;

            return GetTypeCode(obj.GetType());
        }

        public static ObjectTypeCode GetTypeCode(Type obj)
        {
            string oGUID = obj.GUID.ToString();
            switch (oGUID)
            {
                case "206daf34-5ba5-3504-8a19-d57699561886":
                    return ObjectTypeCode.Int16;
                case "a310fadd-7c33-377c-9d6b-599b0317d7f2":
                    return ObjectTypeCode.Int32;
                case "23d4a35b-c997-3401-8372-736025b17744":
                    return ObjectTypeCode.Single;
                case "0f4f147f-4369-3388-8e4b-71e20c96f9ad":
                    return ObjectTypeCode.Double;
                case "296afbff-1b0b-3ff5-9d6c-4e7e599f8b57":
                    return ObjectTypeCode.String;
                case "c3008e12-9b16-36ec-b731-73257f25be7a":
                    return ObjectTypeCode.Boolean;
                case "9b957340-adba-3234-91ea-46a5c9bff530":
                    return ObjectTypeCode.Byte;
                case "ca2bcdb4-3a7e-33e8-80ed-d32475adef33":
                    return ObjectTypeCode.SByte;
                case "0f0928b7-11dd-31dd-a0d5-bb008ae887bf":
                    return ObjectTypeCode.UInt16;
                case "4f854e40-af6d-3d30-860a-e9722c85e9a3":
                    return ObjectTypeCode.UInt32;
                case "ad1cecf5-5fad-3ecf-ad89-2febd6521fa9":
                    return ObjectTypeCode.Int64;
                case "62ad7d6b-52cc-3ed4-a20d-1a32ef6bf1da":
                    return ObjectTypeCode.UInt64;
                case "c48bfdf5-a271-384b-bf13-bd21d931c1bf":
                    return ObjectTypeCode.DateTime;
                case "94942670-4acf-3572-92d1-0916cd777e00":
                    return ObjectTypeCode.TimeSpan;
                case "6ee96102-3657-3d66-867a-26b63aaaaf78":
                    return ObjectTypeCode.Char16;
                // A type whose GUID matches no listed value is reported as Enum when it is an
                // enum, otherwise as Object.
                default:
                    if (obj.IsEnum)
                        return ObjectTypeCode.Enum;
                    break;
            }

            return ObjectTypeCode.Object;
        }


        /// <summary>
        /// Returns true only for the codes in the case labels below, and false for everything else.
        /// A null value gives None and therefore false, as do Boolean, DateTime, TimeSpan, Char16,
        /// Enum and Object.
        /// </summary>
        public static bool IsNumeric(object obj)
        {

            ObjectTypeCode tc = ObjectTypeResolver.GetTypeCode(obj);
            switch (tc)
            {
                case ObjectTypeCode.Int16:
                case ObjectTypeCode.Int32:
                case ObjectTypeCode.Single:
                case ObjectTypeCode.Double:
                case ObjectTypeCode.String:
                case ObjectTypeCode.SByte:
                case ObjectTypeCode.Byte:
                case ObjectTypeCode.UInt16:
                case ObjectTypeCode.UInt32:
                case ObjectTypeCode.Int64:
                case ObjectTypeCode.UInt64:
                    return true;
                default:
                    return false;

            };
        }

    }
}
