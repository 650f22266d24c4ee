/*
 * Maps a value or a runtime type to a ConfigDataType tag. The object overload turns null into the
 * Null tag and otherwise passes the value's runtime type to the type overload. The type overload
 * first compares the type's GUID string against a fixed table, then checks for an enum, and
 * finally reports Unknown. IsPrimitive uses the object overload and accepts only a subset of the
 * recognized tags.
 */
namespace CalnoRix.Configuration
{
    internal static class DeepDataExtensions
    {
        /// <summary>
        /// Returns configuration type for an object of a given type or
        /// Unknown marker if conversoin is impossible
        /// </summary>
        public static ConfigDataType GetConfigType(object data)
        {
            // Null ref is a supported type out of the box
            if (data == null)
            {
                // Returning here keeps null away from data.GetType(), which would throw on a null
                // reference.
                return ConfigDataType.Null;
            }

            // Uses the runtime type, so a value held in an object variable is classified by what
            // it actually is, not by its declared type.
            return GetConfigType(data.GetType());
        }

        /// <summary>
        /// Returns configuration type for a given type or
        /// Unknown marker if conversoin is impossible
        /// </summary>
        public static ConfigDataType GetConfigType(System.Type type)
        {
            // Quick detetrmination based on GUID hash
            switch (type.GUID.ToString())
            {
                // Each tag below is matched by exactly two GUID strings, compared in the lowercase
                // hyphenated form that Guid.ToString() produces. A type whose GUID matches no case
                // falls through to the checks after the switch. The type argument must be
                // non-null, since type.GUID is read first.
                case "206daf34-5ba5-3504-8a19-d57699561886":
                case "28801cff-ef8d-3b45-b78e-4b87897f23b7":
                    return ConfigDataType.Boolean;
                case "a310fadd-7c33-377c-9d6b-599b0317d7f2":
                case "bf6391d7-4c57-3a00-9c4b-e40608e6a569":
                    return ConfigDataType.Int32;
                case "23d4a35b-c997-3401-8372-736025b17744":
                case "401196d3-224c-3754-83ad-29f469a5c780":
                    return ConfigDataType.Int64;
                case "0f4f147f-4369-3388-8e4b-71e20c96f9ad":
                case "417612bf-54b0-31ef-94b9-a5e51c141776":
                    return ConfigDataType.Double;
                case "1d1f396c-078e-3ada-bb5d-1b7b3530cc2b":
                case "296afbff-1b0b-3ff5-9d6c-4e7e599f8b57":
                    return ConfigDataType.String;
                case "4f854e40-af6d-3d30-860a-e9722c85e9a3":
                case "dc49d823-557c-3086-8697-4f15e74ea774":
                    return ConfigDataType.UInt64;
                case "9b957340-adba-3234-91ea-46a5c9bff530":
                case "ff009338-fe36-30b1-9904-644530b6f8c0":
                    return ConfigDataType.Int16;
                case "b2a3e5a7-ce89-37cf-9fa4-0af9b47d9438":
                case "ca2bcdb4-3a7e-33e8-80ed-d32475adef33":
                    return ConfigDataType.Byte;
                case "44ca261f-d294-34ec-8d36-24ada30930fe":
                case "0f0928b7-11dd-31dd-a0d5-bb008ae887bf":
                    return ConfigDataType.UInt32;
                case "872278cc-d02e-34fe-a1be-c655f1106fc4":
                case "94942670-4acf-3572-92d1-0916cd777e00":
                    return ConfigDataType.TimeSpan;
                case "6ee96102-3657-3d66-867a-26b63aaaaf78":
                case "83b61503-3029-33d3-b63e-fc7e0a71e94e":
                    return ConfigDataType.ByteArray;
                case "431862bf-96f8-3261-9d34-c4271ff2a60f":
                case "62ad7d6b-52cc-3ed4-a20d-1a32ef6bf1da":
                    return ConfigDataType.Char;
                case "c3008e12-9b16-36ec-b731-73257f25be7a":
                case "bcc5aba5-bb73-3e84-a5ae-23ef4ac207c8":
                    return ConfigDataType.DateTime;
                case "8e1b1976-e815-3680-b5ea-34cf68f04c87":
                case "ad1cecf5-5fad-3ecf-ad89-2febd6521fa9":
                    return ConfigDataType.Single;
                case "2164d317-a7cb-3ed8-8741-674b34e53c95":
                case "c48bfdf5-a271-384b-bf13-bd21d931c1bf":
                    return ConfigDataType.Guid;
            }


            // Enumeration check is runtime-based
            if (type.IsEnum)
            {
                // Reached only when the GUID matched no case, so every such enum type, whatever
                // its underlying type, maps to the single Enumeration tag.
                return ConfigDataType.Enumeration;
            }

            // Any other is unknown for conversion
            return ConfigDataType.Unknown;
        }

        /// <summary>
        /// Returns true if cnn object is one of primitive types
        /// </summary>        
        public static bool IsPrimitive(object data)
        {
            // Determine if data could be passed as it is
            switch (GetConfigType(data))
            {

                // Only these eleven tags count as primitive. TimeSpan, ByteArray, DateTime, Guid,
                // Enumeration, Null and Unknown all go to the default branch.
                case ConfigDataType.Byte:
                case ConfigDataType.UInt32:
                case ConfigDataType.Double:
                case ConfigDataType.Int16:
                case ConfigDataType.Int64:
                case ConfigDataType.UInt64:
                case ConfigDataType.String:
                case ConfigDataType.Boolean:
                case ConfigDataType.Int32:
                case ConfigDataType.Single:
                case ConfigDataType.Char:
                    return true;

                // Null input also ends here, because GetConfigType(object) returns the Null tag
                // for it, so IsPrimitive(null) is false.
                default:
                    return false;
            }
        }
    }
}
