/*
 * log4net pattern layout whose header is the twelve-column CSV title row, ending with a newline,
 * which log4net writes before logged rows.
 */
using System;
using log4net.Layout;

namespace Auditing.DataStorageProviders
{
    public class HeaderPatternLayout : PatternLayout
    {
        public HeaderPatternLayout() : base()
        {
        }
        public override string Header
        {
            get
            {
                return "Date,ActionId,Origin,Status,RequestingComputer,RequestingUser,Credentials,Activity,Details,TargetType,TargetName,Output"+ Environment.NewLine;
            }
        }
    }
}
