/*
 * View model for converting thermocouple readings with the TCMillivolts converter. Its properties
 * raise change notifications only when a value actually changes. The constructor fills TCTypes and
 * SelectedTCType, then builds ConvertCommand. When the command runs, it reads MVVals and
 * AmbientVals as newline-separated numbers, pairs them by position, converts each pair with the
 * selected type, and publishes the formatted results in OutVals. TypeComparer is a separate helper
 * that reports the single value shared by every item in a sequence, or null.
 */
using VelleNix.Configuration;
using VelleNix.Units;
using ObdaLio.Helpers;
using MTCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;


namespace LORRIRIA.Helper_Classes
{
    public class TCConverterVM : NotifyPropertyChangedBase
    {
        #region Fields
        private ThermocoupleTypes _SelectedTCType;
        private const string PropNameSelectedTCType = "SelectedTCType";

        private Collection<ThermocoupleTypes> _TCTypes;
        private const string PropNameTCTypes = "TCTypes";

        private string _MVVals;
        private const string PropNameMVVals = "MVVals";

        private string _AmbientVals;
        private const string PropNameAmbientVals = "AmbientVals";

        private string _OutVals;
        private const string PropNameOutVals = "OutVals";
        #endregion

        #region Properties
        public ThermocoupleTypes SelectedTCType
        {
            get { return _SelectedTCType; }
            set
            {
                // The equality guard stops the setter from raising a notification when the value
                // is assigned again unchanged; the other setters below follow the same pattern.
                if (_SelectedTCType == value) return;

                _SelectedTCType = value;
                OnPropertyChanged(PropNameSelectedTCType);
            }
        }

        public Collection<ThermocoupleTypes> TCTypes
        {
            get { return _TCTypes; }
            set
            {
                if (_TCTypes == value) return;

                _TCTypes = value;
                OnPropertyChanged(PropNameTCTypes);
            }
        }

        public string MVVals
        {
            get { return _MVVals; }
            set
            {
                if (_MVVals == value) return;

                _MVVals = value;
                OnPropertyChanged(PropNameMVVals);
            }
        }

        public string AmbientVals
        {
            get { return _AmbientVals; }
            set
            {
                if (_AmbientVals == value) return;

                _AmbientVals = value;
                OnPropertyChanged(PropNameAmbientVals);
            }
        }

        public string OutVals
        {
            get { return _OutVals; }
            set
            {
                if (_OutVals == value) return;

                _OutVals = value;
                OnPropertyChanged(PropNameOutVals);
            }
        }

        public RelayCommand ConvertCommand { get; private set; }
        #endregion

        #region Constructor
        public TCConverterVM()
        {
            // Lists every ThermocoupleTypes member in the order Enum.GetValues returns them, which
            // is the order of their underlying values.
            TCTypes = new Collection<ThermocoupleTypes>(Enum.GetValues(typeof(ThermocoupleTypes)).OfType<ThermocoupleTypes>().ToArray());

            // First throws if the enum has no members; otherwise the first listed type is the
            // default selection.
            SelectedTCType = TCTypes.First();

            ConvertCommand = new RelayCommand(val =>
            {
                double[] mvvalues;
                try
                {
                    // Splitting on both '\r' and '\n' with RemoveEmptyEntries handles "\r\n" line
                    // endings and blank lines, so "1.5\r\n2.0\r\n" gives [1.5, 2.0]. double.Parse
                    // uses the current culture. Bad text or a null input throws and is caught
                    // below.
                    var ambientvalues = AmbientVals.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(a => double.Parse(a)).ToArray();
                    mvvalues = MVVals.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(a => double.Parse(a)).ToArray();
                    // Values are matched by index, so both lists must be the same length; on a
                    // mismatch a message is shown and OutVals keeps its old text.
                    if (mvvalues.Length != ambientvalues.Length)
                    {
                        MessageBox.Show(Letters.BR);
                        return;
                    }

                    var sb = new StringBuilder();
                    var converter = TCMillivolts.Instance;
                    var temperature = TemperatureC.Instance;
                    for (int i = 0; i < mvvalues.Length; ++i)
                    {
                        // The parameter array carries the selected type, this row's ambient value
                        // and the Celsius scale for the conversion; each result is appended using
                        // Letters.BS as the format.
                        sb.AppendFormat(Letters.BS, converter.Convert(mvvalues[i], temperature, new object[] { SelectedTCType, ambientvalues[i], TemperatureC.Instance }));
                    }

                    // OutVals is replaced only after every row converts, so an exception partway
                    // through leaves the previous output in place.
                    OutVals = sb.ToString();
                }
                catch (Exception e)
                {
                    // Any failure from parsing or conversion is reported by its message instead of
                    // being thrown out of the command.
                    MessageBox.Show(e.Message);
                }
            });
        }
        #endregion
    }

    public class TypeComparer<T> where T : class
    {
        public T Value { get; private set; }

        /// <summary>
        ///   Recalculates <see cref="Value"/> from <paramref name="values"/> and determines whether it has changed.
        /// </summary>
        /// <param name="values">An enumerable of the objects to recalculate the value from.</param>
        /// <returns>True if the value has changed; false otherwise.</returns>
        public bool Recalculate(IEnumerable<T> values)
        {
            T oldSource = Value;
            Value = GetValue(values);
            // Because T is constrained to class, != compares references here, so an equal but
            // distinct object counts as a change.
            return (oldSource != Value);
        }

        /// <summary>
        ///   Gets the value which is common for each of the values in <paramref name="values"/>.
        /// </summary>
        /// <param name="values">An enumerable of the objects to retrieve the value from.</param>
        /// <returns>The value common in <paramref name="values"/>, if it was able to be calculated; null otherwise.</returns>
        private static T GetValue(IEnumerable<T> values)
        {
            T previousValue = null;
            T value = null;

            // The first element becomes the reference, and each later element must Equals it. For
            // ["a","a"] the result is "a"; for ["a","b"] it is null. An empty sequence also
            // returns null.
            foreach (T obj in values)
            {
                if (previousValue == null)
                    previousValue = obj;
                value = previousValue;
                if (!value.Equals(obj))
                    return null;
            }

            return value;
        }
    }
}
