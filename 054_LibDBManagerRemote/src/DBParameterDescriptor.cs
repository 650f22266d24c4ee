/*
 * Carries a database parameter across the web service as plain serializable values: name, numeric
 * field type, size, direction and a string form of the value. Convert(DbParameter) flattens a
 * SqlParameter on the sending side, and Convert(DBParameterDescriptor) rebuilds a SqlParameter on
 * the receiving side. Field types travel as eDBFieldType values cast to int and are mapped to and
 * from SqlDbType by the two switch methods. Values go through PrimitiveTypeResolver.Serialize and
 * Desrialize, so whether a value survives the trip depends on that pair.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using CalnoRix.Reflection;
using CalnoRix.DataBase;

namespace LibDBManager.Remote
{
    public class DBParameterDescriptor
    {
        #region Ctors

        /// <summary>
        /// XmlSerializer, which the SOAP client uses, needs this public parameterless constructor
        /// and the public read/write properties below.
        /// </summary>
        public DBParameterDescriptor()
        {
        }
        #endregion

        #region Public properties

        public string Name { get; set; }
      
        /// <summary>
        /// Holds an eDBFieldType value cast to int, not a SqlDbType value.
        /// </summary>
        public int FieldType { get; set; }
        
        /// <summary>
        /// Copied from SqlParameter.Size and handed back unchanged to the SqlParameter constructor.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Holds a System.Data.ParameterDirection cast to int; for example, ReturnValue travels as
        /// 6 and Output as 2.
        /// </summary>
        public int ParamenterDirection { get; set; }

        public string SerializedValue { get; set; }

        #endregion

        #region SharedMethods

        /// <summary>
        /// Each listed member maps to the SqlDbType of the same name; any other eDBFieldType value
        /// falls back to VarChar.
        /// </summary>
        public static SqlDbType Convert(eDBFieldType eDBType)
        {
            switch (eDBType)
            {
                case eDBFieldType.Bit:
                    return SqlDbType.Bit;

                case eDBFieldType.Char:
                    return SqlDbType.Char;

                case eDBFieldType.DateTime:
                    return SqlDbType.DateTime;

                case eDBFieldType.Decimal:
                    return SqlDbType.Decimal;

                case eDBFieldType.Int:
                    return SqlDbType.Int;

                case eDBFieldType.SmallInt:
                    return SqlDbType.SmallInt;

                case eDBFieldType.TinyInt:
                    return SqlDbType.TinyInt;

                case eDBFieldType.VarChar:
                    return SqlDbType.VarChar;

                case eDBFieldType.Variant:
                    return SqlDbType.Variant;

                case eDBFieldType.BigInt:
                    return SqlDbType.BigInt;

                case eDBFieldType.UniqueIdentifier:
                    return SqlDbType.UniqueIdentifier;

                case eDBFieldType.Image:
                    return SqlDbType.Image;

                case eDBFieldType.Xml:
                    return SqlDbType.Xml;

                case eDBFieldType.VarBinary:
                    return SqlDbType.VarBinary;

                default:
                    return SqlDbType.VarChar;
            }
        }

        /// <summary>
        /// SqlDbType members that are not listed fall back to VarChar. For example, NVarChar
        /// becomes eDBFieldType.VarChar here and comes back as SqlDbType.VarChar, so the original
        /// type is lost on the round trip.
        /// </summary>
        public static eDBFieldType Convert(System.Data.SqlDbType eDBType)
        {
            switch (eDBType)
            {
                case SqlDbType.Bit:
                    return eDBFieldType.Bit;

                case SqlDbType.Char:
                    return eDBFieldType.Char;

                case SqlDbType.DateTime:
                    return eDBFieldType.DateTime;

                case SqlDbType.Decimal:
                    return eDBFieldType.Decimal;

                case SqlDbType.Int:
                    return eDBFieldType.Int;

                case SqlDbType.SmallInt:
                    return eDBFieldType.SmallInt;

                case SqlDbType.TinyInt:
                    return eDBFieldType.TinyInt;

                case SqlDbType.VarChar:
                    return eDBFieldType.VarChar;

                case SqlDbType.Variant:
                    return eDBFieldType.Variant;

                case SqlDbType.BigInt:
                    return eDBFieldType.BigInt;

                case SqlDbType.UniqueIdentifier:
                    return eDBFieldType.UniqueIdentifier;

                case SqlDbType.Image:
                    return eDBFieldType.Image;

                case SqlDbType.Xml:
                    return eDBFieldType.Xml;

                case SqlDbType.VarBinary:
                    return eDBFieldType.VarBinary;

                default:
                    return eDBFieldType.VarChar;
            }
        }

        public static DBParameterDescriptor Convert(DbParameter dbParam)
        {
            // A null argument or any DbParameter subclass other than SqlParameter ends in the
            // InvalidOperationException below.
            SqlParameter sqlParam = dbParam as SqlParameter;
            if (sqlParam == null)
            {
                throw new InvalidOperationException("Only SQL parameters are supported.");
            }
            DBParameterDescriptor item = new DBParameterDescriptor();
            // Two steps: SqlDbType is mapped to eDBFieldType by the switch above, then cast to int
            // for transport.
            item.FieldType = (int)Convert(sqlParam.SqlDbType);
            item.Name = sqlParam.ParameterName;
            item.ParamenterDirection = (int)sqlParam.Direction;
            item.SerializedValue = PrimitiveTypeResolver.Serialize(sqlParam.Value);
            item.Size = sqlParam.Size;

            return item;
        }

        public static DbParameter Convert(DBParameterDescriptor p)
        {
            // The int is cast back to eDBFieldType before mapping, so a number that matches no
            // listed member produces a VarChar parameter.
            System.Data.SqlDbType eFieldType = DBParameterDescriptor.Convert((eDBFieldType)p.FieldType);
            SqlParameter param = new SqlParameter(p.Name, eFieldType, p.Size);
            param.Direction = (ParameterDirection)p.ParamenterDirection;
            // This must stay the counterpart of the Serialize call used when the descriptor was
            // built.
            param.Value = CalnoRix.Reflection.PrimitiveTypeResolver.Desrialize(p.SerializedValue);
            return param;
        }
        #endregion
    }
}
