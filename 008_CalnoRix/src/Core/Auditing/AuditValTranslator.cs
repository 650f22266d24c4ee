/*
 * Turns raw audited values into text or flags for display. AuditValTranslator keeps an untyped
 * config object and routes the two-argument GetVal to the one-argument one, so each subclass
 * overrides only GetVal(val). The enum translators accept enum values, integers or numeric strings
 * and return the member name or its Description text. On failure they log and return the input's
 * string form. The yes/no, inverted-bool and time translators work on the value's string or
 * DateTime form.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using log4net;

namespace CalnoRix.Core.Auditing
{
    public abstract class AuditValTranslator : IAuditValTRanlator
    {
        protected object _config;
        public AuditValTranslator(object config)
        {
            _config = config;
        }

        public abstract object GetVal(object val);

        /// <summary>
        /// Overrides can use the object that owns the value; by default the owner is ignored.
        /// </summary>
        public virtual object GetVal(object val, object instance)
        {
            return GetVal(val);
        }
    }

    public class EnumValTranslator<T> : AuditValTranslator
         where T : struct, IConvertible
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public EnumValTranslator(object conf) : base(conf)
        {
        }

        public EnumValTranslator() : base(null)
        {
        }

        public override object GetVal(object val)
        {
            try
            {
                // Enum.ToObject takes only integral or enum values, so a numeric string such as
                // "2" becomes int 2 first; a non-numeric string throws and reaches the catch.
                if (int.TryParse(val.ToString(), out int number))
                {
                    val = number;
                }
                // A number with no matching member, such as 99, comes back as "99".
                return Enum.ToObject(typeof(T), val)
                           .ToString();
            }
            catch (Exception ex)
            {
                _logger.Error($"Error translating value: ${val} of enum type: ${typeof(T)} with exception: ${ex}");
                return val.ToString();
            }
        }
    }

    public class YesNoTranslator : AuditValTranslator
    {
        public YesNoTranslator(object configuration) : base(configuration)
        {
        }

        public override object GetVal(object val)
        {
            // bool.Parse accepts "True" or "false" in any case; any other text throws to the
            // caller, since there is no catch here.
            return bool.Parse(val.ToString())
                       .ConvertToYesNo();
        }
    }

    public class InvertBoolTranslator : AuditValTranslator
    {
        public InvertBoolTranslator(object configuration) : base(configuration)
        {
        }

        public override object GetVal(object value)
        {
            // Null counts as false and yields true; "True" yields false.
            return value == null || !bool.Parse(value.ToString());
        }
    }

    public class DateTimeTranslator : AuditValTranslator
    {
        public DateTimeTranslator(object configuration) : base(configuration)
        {
        }

        public override object GetVal(object val)
        {
            try
            {
                // Only the time of day is kept, so the date part is dropped from the result.
                DateTime date = Convert.ToDateTime(val);
                return date.ToLongTimeString();
            }
            catch
            {
                // Unconvertible input yields the current time instead of an error.
                return DateTime.Now.ToLongTimeString();
            }
        }
    }

    public class EnumDescriptionTranslator<T> : AuditValTranslator
    where T : struct, IConvertible
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public EnumDescriptionTranslator(object conf) : base(conf)
        {
        }

        public EnumDescriptionTranslator() : base(null)
        {
        }

        public override object GetVal(object val)
        {
            try
            {
                if (int.TryParse(val.ToString(), out int number))
                {
                    val = number;
                }
                var enumType = typeof(T);
                var enumVal = Enum.ToObject(enumType, val);
                // A number with no matching member gives a numeric name, GetField returns null,
                // the attribute lookup throws, and the catch returns val.ToString().
                var memebrInfo = enumType.GetField(enumVal.ToString());
                var data = Attribute.GetCustomAttribute(memebrInfo, typeof(DescriptionAttribute)) as DescriptionAttribute;
                var desc = data?.Description;

                // Members without a Description attribute fall back to their name.
                if (desc == null)
                    desc = enumVal.ToString();
                return desc;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error translating value: ${val} of enum type: ${typeof(T)} with exception: ${ex}");
                return val.ToString();
            }
        }
    }
}
