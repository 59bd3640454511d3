using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// A view state's values as the graph plots them: each value normalised by the gain and offset
	/// the normaliser keeps for the view's unit family. Registers the view with the normaliser on
	/// creation and deregisters it on Dispose; new view points are passed on as added items.
	/// </summary>
	public sealed class DatasetNormalisedView : IList<double>, INotifyCollectionChanged, IDisposable
	{
		private readonly GraphDatasetNormaliser _normaliser;

		public DatasetNormalisedView(ViewStateBase unitView, GraphDatasetNormaliser normaliser)
		{
			UnitView = unitView;
			_normaliser = normaliser;
			_normaliser.GetGainOffset(this);
			UnitView.ViewPointsChanged += UnitView_ViewPointsChanged;
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public ViewStateBase UnitView { get; private set; }

		/// <summary>
		/// Set by the normaliser whenever it recalculates this view's unit family.
		/// </summary>
		public GraphDatasetNormaliser.GainOffset GainOffset { get; set; }

		/// <summary>
		/// Registers the view again, e.g. after its unit changed family.
		/// </summary>
		public void UpdateGainOffset()
		{
			_normaliser.GetGainOffset(this);
		}

		public double this[int index]
		{
			get { return GainOffset.Normalise(UnitView.Values[index].Value); }
			set { throw new NotSupportedException(); }
		}

		public int Count
		{
			get { return UnitView.Values.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		private void UnitView_ViewPointsChanged(object sender, ViewPointsChangedEventArgs e)
		{
			NotifyCollectionChangedEventHandler handler = CollectionChanged;
			if (handler == null)
				return;

			if (e.AddedPoints != null && e.AddedPoints.Count > 0)
			{
				// Points are added at the end of the view.
				var added = e.AddedPoints.Select(p => GainOffset.Normalise(p.Value)).ToList();
				handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, Count - added.Count));
			}
			else
			{
				handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		public void Dispose()
		{
			UnitView.ViewPointsChanged -= UnitView_ViewPointsChanged;
			_normaliser.DeRegisterDataGraph(this);
		}

		public int IndexOf(double item)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i] == item)
					return i;
			}
			return -1;
		}

		public bool Contains(double item)
		{
			return IndexOf(item) >= 0;
		}

		public void CopyTo(double[] array, int arrayIndex)
		{
			for (int i = 0; i < Count; i++)
				array[arrayIndex + i] = this[i];
		}

		public IEnumerator<double> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Insert(int index, double item) { throw new NotSupportedException(); }

		public void RemoveAt(int index) { throw new NotSupportedException(); }

		public void Add(double item) { throw new NotSupportedException(); }

		public void Clear() { throw new NotSupportedException(); }

		public bool Remove(double item) { throw new NotSupportedException(); }
	}
}
