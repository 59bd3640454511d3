/*
 * Pairs an alarm condition with a list of MetAlarmCondition results that starts empty and is
 * filled by callers through DeviceResults.
 */
using System.Collections.Generic;
using System.Text;

namespace LORRIRIA
{
    public class AlarmConditionParametersPair
    {
        private readonly Alarming.AlarmCondition _condition;
        private readonly IList<MetAlarmCondition> _deviceResults;

        public AlarmConditionParametersPair(Alarming.AlarmCondition condition)
        {
            this._condition = condition;
            this._deviceResults = new List<MetAlarmCondition>();
        }
    
        public Alarming.AlarmCondition Condition
        {
            get { return _condition; }
        }

        public IList<MetAlarmCondition> DeviceResults
        {
            get { return _deviceResults; }
        }

        /// <summary>
        /// A condition with two results yields three lines: the condition's text, then each result
        /// prefixed with " | ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(_condition.ToString());
            foreach (var deviceResult in _deviceResults)
            {
                builder.AppendLine(@" | " + deviceResult.ToString());
            }
            return builder.ToString();
        }
    }
}
