/*
 * A data-contract record of one evaluation: score, timestamp, elapsed time, and an error code with
 * text. Each member is a DataMember so DataContractSerializer carries it.
 * ExpressionEvaluator.EvaluateScore sets only Score and Time; the rest keep their defaults there.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.DrateVio.Lib.Evaluation
{
    [DataContract]
    public class EvaluationResultItem
    {
        int _score;
        DateTime _time;
        TimeSpan _elapsedTime;
        /// <summary>
        /// Values in GarvidexExecutionErros are meant as codes here. Zero, the default, is the same as
        /// General.
        /// </summary>
        int _errorCode;
        string _errorDescription;

        public EvaluationResultItem()
        {
        }

        /// <summary>
        /// Stays 0 when no rule matches. Otherwise it holds the Severity of the last matching rule
        /// in ascending priority.
        /// </summary>
        [DataMember]
        public int Score
        {
            get
            {
                return _score;
            }
            set
            {
                _score = value;
            }
        }

        /// <summary>
        /// Set from DateTime.UtcNow by EvaluateScore, so it is in UTC.
        /// </summary>
        [DataMember]
        public DateTime Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }

        /// <summary>
        /// Not set by EvaluateScore, so it stays TimeSpan.Zero until assigned.
        /// </summary>
        [DataMember]
        public TimeSpan ElapsedTime
        {
            get
            {
                return _elapsedTime;
            }
            set
            {
                _elapsedTime = value;
            }
        }

        [DataMember]
        public int ErrorCode
        {
            get
            {
                return _errorCode;
            }
            set
            {
                _errorCode = value;
            }
        }

        [DataMember]
        public string ErrorDescription
        {
            get
            {
                return _errorDescription;
            }
            set
            {
                _errorDescription = value;
            }
        }
    }
}
