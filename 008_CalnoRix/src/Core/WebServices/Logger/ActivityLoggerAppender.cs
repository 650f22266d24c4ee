/*
 * Declares an empty class in namespace A with no members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Layout;
using log4net.Util;

namespace CalnoRix.Core.WebServices.Logger
{
    public class ActivityLoggerAppender : log4net.Appender.RollingFileAppender
    {
        private string _activityconvpattern;
        private string _beginPattern;
        private List<string> _patternitemslist;
        private string _logdateTimePattern;
        /// <summary>
        /// Maps each key between braces to its whole token, e.g. "user" to "%property{user}".
        /// </summary>
        private Dictionary<string, string> _patterntempliteList;

        public ActivityLoggerAppender()
        {
        }


        protected override void Append(log4net.Core.LoggingEvent loggingEvent)
        {
            try
            {
                // Parsing runs only while the fields are still null; if Layout is null, they stay
                // null and no layout is rebuilt.
                if (this._activityconvpattern == null)
                {
                    if (this.Layout != null)
                    {
                        PatternLayout pl = this.Layout as PatternLayout;
                        this._activityconvpattern = pl.ConversionPattern;
                        // The leading part runs through the first '}', and the remainder skips one
                        // more character, the space after it.
                        this._beginPattern =
                            this._activityconvpattern.Substring(0, this._activityconvpattern.IndexOf("}") + 1);
                        this._activityconvpattern =
                            this._activityconvpattern.Substring(this._beginPattern.Length + 1);
                        this._patternitemslist = new List<string>();
                        this._patterntempliteList = new Dictionary<string, string>();
                        String[] patternsplit = this._activityconvpattern.Split(new[] {' '});
                        _logdateTimePattern = patternsplit[patternsplit.Length - 1];
                        this._patternitemslist = patternsplit.ToList();
                        // Stops two short, so the last two tokens never become keys; each earlier
                        // token needs braces or Substring throws and the catch ends this append.
                        for (int i = 0; i < _patternitemslist.Count - 2; i++)
                        {
                            string eachpattern = _patternitemslist[i];
                            string patternItem = eachpattern.Substring(eachpattern.IndexOf('{') + 1,
                                eachpattern.IndexOf('}') - eachpattern.IndexOf('{') - 1);
                            _patterntempliteList[patternItem] = eachpattern;
                        }
                    }
                }

                ReadOnlyPropertiesDictionary properties = loggingEvent.GetProperties();

                if (this._activityconvpattern != null)
                {
                    string patternvalue = _beginPattern + @" ";
                    // E.g. keys user and op, user "u1", op empty: pattern becomes "%d{HH:mm}
                    // %property{user}  " plus the last token.
                    foreach (var kvpair in _patterntempliteList)
                    {
                        if (properties.Contains(kvpair.Key))
                        {
                            if (properties[kvpair.Key] != null)
                            {
                                if (!string.IsNullOrEmpty(properties[kvpair.Key].ToString()))
                                {
                                    patternvalue = patternvalue + kvpair.Value + @" ";
                                }
                            }
                        }
                    }

                    patternvalue = patternvalue + @" " + _logdateTimePattern;

                    // Replaced before base.Append so this event is formatted with the rebuilt
                    // pattern.
                    this.Layout = new PatternLayout(
                        patternvalue);
                }

                base.Append(loggingEvent);
            }
            catch (Exception ex)
            {
            }
        }

        protected override bool RequiresLayout
        {
            get { return true; }
        }
    }
}
