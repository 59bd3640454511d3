/*
 * Keeps one GainOffset per unit base and maps each registered DatasetNormalisedView's data into a
 * 0..1 scale. The scale is computed from the combined range of all views that share that base.
 * _cachedUnits records the unit each view had when it last registered. When a view switches unit,
 * the old base's normaliser is recomputed, or dropped if no view uses it any more. Changed is
 * raised after every recompute. GetGainOffset registers or refreshes a view, GraphRangeChanged
 * recomputes after data changes, and DeRegisterDataGraph removes a view.
 */
using VelleNix;
using VelleNix.Units;
using MTCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.Graph
{

	public class GraphDatasetNormaliser
	{
		private EventHandler<GraphRangeChangedEventArgs> _Changed;
		private MTGraph _parent;
		private Dictionary<DatasetNormalisedView, Unit> _cachedUnits = new Dictionary<DatasetNormalisedView, Unit>();

		public event EventHandler<GraphRangeChangedEventArgs> Changed
		{
			add
			{
				this._Changed += value;
			}
			remove
			{
				this._Changed -= value;
			}
		}
		
		/// <summary>
		/// Throws KeyNotFoundException for a base that has no normaliser.
		/// </summary>
		public GainOffset this[UnitBase unitKey]
		{
			get
			{
				return gainOffsetDict[unitKey];
			}
		}

		/// <summary>
		/// Lookups go through Base, so units that share a base share one normaliser.
		/// </summary>
		public bool ContainsUnit(Unit key)
		{
			return gainOffsetDict.ContainsKey(key.Base);
		}

		public bool TryGetUnit(Unit key, out GainOffset gainOffset)
		{
			return gainOffsetDict.TryGetValue(key.Base, out gainOffset);
		}

		private Dictionary<UnitBase, GainOffset> gainOffsetDict = new Dictionary<UnitBase, GainOffset>();

		public GraphDatasetNormaliser(MTGraph parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Worked example: with Minimum 10 and ValRange 20, Gain is 0.05 and Offset is -10.
		/// Normalise(30) gives (30 - 10) * 0.05 = 1, and Denormalise(1) gives 20 + 10 = 30.
		/// </summary>
		public class GainOffset
		{
			private const double GAINMAX = 1.0;
			private double _Offset;
			private double _Gain;
			private double _Resolution;

			public GainOffset(double gain, double offset)
			{
				Gain = gain;
				Offset = offset;
			}
			/// <summary>
			/// The offset
			/// </summary>
			public double Offset { get { return _Offset; } private set { _Offset = value; } }
			/// <summary>
			/// The gain
			/// </summary>
			public double Gain { get { return _Gain; } private set { _Gain = value; } }
			/// <summary>
			/// The resolution
			/// </summary>
			public double Resolution { get { return _Resolution; } private set { _Resolution = value; } }

			/// <summary>
			/// Calculates the normalisation coeffs.
			/// </summary>
			/// <param name="range">The range.</param>
			/// <param name="minResolution">The resolution.</param>
			public void CalculateNormalisationCoeffs(Range range, double minResolution)
			{
				Resolution = minResolution;
				// A zero range keeps gain 1 to avoid dividing by zero, so values are only shifted
				// so the minimum lands on 0.
				if (range.ValRange == 0)
				{
					Gain = 1;
					Offset = -range.Minimum;
				}
				else
				{
					Gain = (1) / range.ValRange * GAINMAX;
					Offset = -range.Minimum;
				}
			}

			public double Denormalise(double inVal)
			{
				return ((inVal / Gain) - Offset);
			}

			public double Normalise(double inVal)
			{
				return ((inVal + _Offset) * _Gain);
			}
		}
		/// <summary>
		/// Registers the view before recomputing, so its range counts and it receives the shared
		/// GainOffset. If its unit is unchanged, the old base is the current base and is recomputed
		/// a second time.
		/// </summary>
		public void GetGainOffset(DatasetNormalisedView provider)
		{
			//First see if we have a normaliser already added to the dictionary for this unit

			if (!gainOffsetDict.ContainsKey(provider.UnitView.Unit.Base))
			{
				//We have not so create an empty normaliser
				gainOffsetDict.Add(provider.UnitView.Unit.Base, new GainOffset(1, 0));
			}

			if (!_cachedUnits.ContainsKey(provider))
			{
				_cachedUnits.Add(provider, provider.UnitView.Unit);
			}
			UpdateGainOffset(provider.UnitView.Unit, provider);
			if (_cachedUnits.ContainsKey(provider))
			{
				Unit oldUnit = _cachedUnits[provider];
				_cachedUnits[provider] = provider.UnitView.Unit;
				// Checks the cached units after this view's entry has been replaced, so only the
				// other views can keep the old base alive.
				if (!_cachedUnits.Any(a => a.Value.Base == oldUnit.Base))
				{
					gainOffsetDict.Remove(oldUnit.Base);
				}
				else
				{
					UpdateGainOffset(oldUnit, null);
				}
			}
		}
		private void OnChanged(Unit unit)
		{
			// Copying the delegate first means an unsubscribe between the null check and the call
			// cannot leave a null handler.
			EventHandler<GraphRangeChangedEventArgs> handler = this._Changed;
			if (handler != null)
			{
				handler(this, new GraphRangeChangedEventArgs(unit));
			}
		}
		public void DeRegisterDataGraph(DatasetNormalisedView provider)
		{
			Unit unit;
			_cachedUnits.TryGetValue(provider, out unit);
			_cachedUnits.Remove(provider);
			// A view that was never registered has no cached unit and is ignored.
			if (unit == null)
			{
				return;
			}
			if (!_cachedUnits.Any(a => a.Value.Base == unit.Base))
			{
				gainOffsetDict.Remove(unit.Base);
			}
			else
			{
				if (unit != null)
				{
					UpdateGainOffset(unit, null);
				}
			}
		}

		private void UpdateGainOffset(Unit unit, DatasetNormalisedView provider)
		{
			Console.WriteLine("UpdateGainOffset for: " + unit);

			GainOffset gainOffset;
			gainOffsetDict.TryGetValue(unit.Base, out gainOffset);

			//If found then get the range/resolution and update the normaliser
			if (gainOffset != null)
			{
				// Both Min and Max throw on an empty sequence, and this check guarantees that at
				// least one view currently uses the base.
				if (_cachedUnits.Keys.Any(a => a.UnitView.Unit.Base == unit.Base))
				{
					gainOffsetDict[unit.Base].CalculateNormalisationCoeffs(GetChildRanges(unit), GetChildMinResolution(unit));
					if (provider != null)
					{
						// A null provider means the coefficients are only recomputed and
						// broadcast, without being assigned to any view.
						provider.GainOffset = gainOffsetDict[unit.Base];
					}
					//Broadcast the new normalisation values
					OnChanged(unit);
				}
			}
		}

		public void GraphRangeChanged(DatasetNormalisedView sender)
		{
			VelleNix.DebugOut.WriteLine("GraphDatasetNormaliser", "GraphRangeChanged for: " + sender.UnitView.Unit);
			UpdateGainOffset(sender.UnitView.Unit, null);
		}

		/// <summary>
		/// Returns the minimum resolution of data that matches the unit type
		/// </summary>
		/// <param name="unit">The unit.</param>
		/// <returns></returns>
		private double GetChildMinResolution(Unit unit)
		{
			return _cachedUnits.Keys.Where(a => a.UnitView.Unit.Base == unit.Base).Min(a => a.UnitView.Resolution);
		}

		/// <summary>
		/// Gets the Min resolution from all units.
		/// </summary>
		/// <returns></returns>
		public double GetMinResolution()
		{
			// Min on an empty key collection would throw, so no views yields 0.
			if (_cachedUnits.Keys.Count > 0)
			{
				return _cachedUnits.Keys.Min(GetMin);
			}
			else
			{
				return 0;
			}

		}

		private double GetMin(DatasetNormalisedView view)
		{
			if (view.GainOffset != null)
			{
				// Gain times the raw resolution gives the resolution on the normalised scale. A
				// view without a GainOffset contributes 0, which then becomes the minimum.
				return view.GainOffset.Gain * view.GainOffset.Resolution;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// The combined range is the union of the views' ranges: views spanning 0..5 and 2..8 give
		/// Range(0, 8).
		/// </summary>
		private Range GetChildRanges(Unit unit)
		{
			var children = _cachedUnits.Keys.Where(a => a.UnitView.Unit.Base == unit.Base);
			double min = children.Min(a => a.UnitView.Range.Minimum);
			double max = children.Max(a => a.UnitView.Range.Maximum);

			return new Range(min, max);
		}


	}
}
