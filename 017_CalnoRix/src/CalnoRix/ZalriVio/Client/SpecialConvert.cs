/*
 * Holds an overridable FromString hook whose base version ignores its input.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class SpecialConvert
    {
        #region virtual methods
       
        public virtual void FromString ( string val)
        {
        }

        #endregion
    }
}
