/*
 * Backs a window that converts thermocouple millivolt readings into Celsius temperatures. The
 * window class only loads its markup, while TCConverterVM holds the thermocouple type choices, the
 * two multi-line inputs and the output text. Its ConvertCommand parses both inputs line by line
 * and pairs them by position. It then writes one converted value per line into OutVals, which
 * raises a property change for binding.
 */
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon;
using ObdaLio.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using VelleNix.Helpers;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Interaction logic for TCConverterHelper.xaml
    /// </summary>
    public partial class TCConverterHelper : Window
    {
        public TCConverterHelper()
        {
            InitializeComponent();
        }
    }

    public class TCConverterVM : NotifyPropertyChangedBase
    {
        public TCConverterVM()
        {
            // Every value of the ThermocoupleTypes enum becomes a choice, and the first one is
            // selected so that a type is set from the start.
            TCTypes = new Collection<ThermocoupleTypes>(Enum.GetValues(typeof(ThermocoupleTypes)).OfType<ThermocoupleTypes>().ToArray());
            SelectedTCType = TCTypes.First();
            ConvertCommand = new RelayCommand(val =>
            {
                try
                {
                    // Splitting on both '\r' and '\n' with RemoveEmptyEntries handles Windows line
                    // endings and drops blank lines, so "25\r\n\r\n30" gives two values.
                    // double.Parse uses the current culture, and a bad line or a null input throws
                    // an exception that the catch below reports.
                    double[] ambientVals = AmbientVals.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(a => double.Parse(a)).ToArray();
                    double[] mVVals = MVVals.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(a => double.Parse(a)).ToArray();

                    // Values pair up by index, so the counts must match; on a mismatch OutVals is
                    // left unchanged.
                    if (ambientVals.Length != mVVals.Length)
                    {
                        MessageBox.Show("Error: The number of Ambient and mV values must be the same.");
                        return;
                    }

                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < ambientVals.Length; i++)
                    {
                        // Each mV value is converted to TemperatureC, with extra arguments holding
                        // the selected type, that row's ambient value and the TemperatureC
                        // instance.
                        double converted = ((VelleNix.Units.TCMillivolts)VelleNix.Units.TCMillivolts.Instance).Convert(mVVals[i], VelleNix.Units.TemperatureC.Instance, new object[] { SelectedTCType, ambientVals[i], VelleNix.Units.TemperatureC.Instance });

                        // Results come out one per line in input order, so two input rows give two
                        // output lines.
                        sb.AppendFormat("{0}" + Environment.NewLine, converted);
                    }
                    OutVals = sb.ToString();
                }
                catch (Exception ex)
                {
                    // Any failure aborts the whole batch, and OutVals keeps its previous text.
                    MessageBox.Show(ex.Message);
                }
            });
        }

        private ThermocoupleTypes _SelectedTCType;
        /// <summary>
        /// Each setter here skips the change notification when the new value equals the current
        /// one.
        /// </summary>
        public ThermocoupleTypes SelectedTCType { get { return _SelectedTCType; } set { if (_SelectedTCType == value) return; _SelectedTCType = value; OnPropertyChanged("SelectedTCType"); } }
        private const string PropNameSelectedTCType = "SelectedTCType";

        private Collection<ThermocoupleTypes> _TCTypes;
        public Collection<ThermocoupleTypes> TCTypes { get { return _TCTypes; } set { if (_TCTypes == value) return; _TCTypes = value; OnPropertyChanged("TCTypes"); } }
        private const string PropNameTCTypes = "TCTypes";

        private string _MVVals;
        public string MVVals { get { return _MVVals; } set { if (_MVVals == value) return; _MVVals = value; OnPropertyChanged("MVVals"); } }
        private const string PropNameMVVals = "MVVals";

        private string _AmbientVals;
        public string AmbientVals { get { return _AmbientVals; } set { if (_AmbientVals == value) return; _AmbientVals = value; OnPropertyChanged("AmbientVals"); } }
        private const string PropNameAmbientVals = "AmbientVals";

        private string _OutVals;
        public string OutVals { get { return _OutVals; } set { if (_OutVals == value) return; _OutVals = value; OnPropertyChanged("OutVals"); } }
        private const string PropNameOutVals = "OutVals";

        public RelayCommand ConvertCommand { get; private set; }
    }
}
