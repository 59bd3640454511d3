/*
 * Provides a calculated value line at the mean kinetic temperature of one temperature channel, and
 * recalculates whenever ActivationEnergy or GasConstant changes. Each reading is converted to
 * kelvin and the terms exp(-ActivationEnergy / (GasConstant · T)) are averaged. Inverting that
 * average gives a temperature, which is converted back to the channel's unit. Both parameters are
 * kept through binary serialization under matching keys.
 */
using VelleNix.Units;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
    [Serializable]
    public sealed class MeanKineticTemperatureValueLine : SingleChannelCalculatedValueLine
    {
        #region Constructors (1) 
        public MeanKineticTemperatureValueLine()
        {
        }

        #endregion Constructors 

        #region Private Constructors (1) 

        /// <summary>
        /// Reads the keys that GetObjectData writes; assigning through the properties raises change
        /// and recalculation notifications only when a stored value differs from the default.
        /// </summary>
        private MeanKineticTemperatureValueLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ActivationEnergy = info.GetDouble("_ActivationEnergy");
            GasConstant = info.GetDouble("_GasConstant");
        }

        #endregion Private Constructors 

        #region Properties (5) 

        public override string Name
        {
            get
            {
                return StatisticsRes.MeanKineticTemperatureName;
            }
        }

        public override string Description
        {
            get
            {
                return StatisticsRes.MeanKineticTemperatureDesc;
            }
        }

        protected override string DefaultDisplayLabel
        {
            get
            {
                return LineManagementRes.MeanKineticTemperatureDefaultLabel;
            }
        }

        public double ActivationEnergy
        {
            get
            {
                return _ActivationEnergy;
            }

            set
            {
                if (value == _ActivationEnergy)
                    return;

                _ActivationEnergy = value;
                OnPropertyChanged("_ActivationEnergy");
                OnCalculationChanged();
            }
        }

        public double GasConstant
        {
            get
            {
                return _GasConstant;
            }

            set
            {
                if (value == _GasConstant)
                    return;

                _GasConstant = value;
                OnPropertyChanged("_GasConstant");
                OnCalculationChanged();
            }
        }

        #endregion Properties 

        /// <summary>
        /// Only the ratio ActivationEnergy / GasConstant enters the formula, and these defaults
        /// make that ratio exactly 10000 K.
        /// </summary>
        private double _ActivationEnergy = 83144.72;

        private double _GasConstant = 8.314472;

        #region Methods (3) 

        // Protected Methods (2) 

        protected override double GetCalculatedValue()
        {
            // A channel that is not a temperature yields NaN, which matches UpdateCanBeVisible
            // hiding the line for such channels.
            ViewStateBase channel = Channel.View;
            if (channel.Unit.Type != UnitType.Temperature)
                return double.NaN;

            double temp;
            double sum = 0.0;
            // With the defaults, readings of 290 K and 310 K give the terms exp(-34.48) and
            // exp(-32.26). Their mean has a natural log of about -32.85, so the result is 10000 /
            // 32.85 ≈ 304.4 K, above the arithmetic mean of 300 K. A single reading returns
            // itself.
            foreach (double curValue in channel.Values.Select(a => a.Value))
            {
                temp = channel.Unit.Convert(curValue, TemperatureK.Instance);
                sum += Math.Exp(-ActivationEnergy / (GasConstant * temp));
            }

            // A zero sum, which happens with no readings or when every term underflows to zero,
            // yields 0 K; the final conversion turns that into the channel's unit, for example
            // -273.15 in Celsius.
            if (sum <= 0.0)
                sum = 0.0;
            else
                sum = (-(ActivationEnergy / GasConstant) / Math.Log(sum / channel.Values.Count, Math.E));

            sum = TemperatureK.Instance.Convert(sum, channel.Unit);
            return sum;
        }

        protected override void UpdateCanBeVisible()
        {
            base.UpdateCanBeVisible();

            // The result from the base can only be narrowed here; this step never switches
            // visibility on.
            if (Channel != null)
            {
                // This will change CanBeVisible to False if the selected channel is NOT a Temperature unit
                this.CanBeVisible &= (Channel.View.Unit.Type == UnitType.Temperature);
            }
        }

        // Public Methods (1) 

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones read in the deserialization constructor.
            base.GetObjectData(info, context);
            info.AddValue("_ActivationEnergy", ActivationEnergy);
            info.AddValue("_GasConstant", GasConstant);
        }
        #endregion Methods 
    }
}
