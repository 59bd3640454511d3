/*
 * Provides a base for value lines computed over several chart channels. When a report is attached,
 * any pending views in _tempChannels are matched to the report's providers and added to the list.
 * Each add or remove rewires change handlers and refreshes precision and visibility. If a visible
 * channel exists, it also takes the unit, plotter and brush from the first one and signals a
 * recalculation. Detaching unhooks the handlers and empties the list. For serialization, each
 * channel's view is stored through the serializer in the streaming context, and the returned ids
 * are written out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

#pragma warning disable 1591

namespace LORRIRIA.Reports.Graph
{
	public abstract class MultiChannelCalculatedValueLine : CalculatedValueLine
	{
		private readonly ObservableCollection<DataGraphProvider> _channels = new ObservableCollection<DataGraphProvider>();
		/// <summary>
		/// These are views waiting to be matched to report providers. They are read and then set to
		/// null in ProcessReportAttached.
		/// </summary>
		private IEnumerable<ViewStateBase> _tempChannels;

		protected MultiChannelCalculatedValueLine()
		{ }

		public ObservableCollection<DataGraphProvider> Channels
		{
			get
			{
				return _channels;
			}
		}

		protected IEnumerable<DataGraphProvider> VisibleChannels
		{
			get
			{
				return Channels.Where(a => a.Visible);
			}
		}

		private void Channels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				// Added providers get three handlers, and removed ones lose the same three, so the
				// subscriptions track list membership.
				foreach (DataGraphProvider provider in e.NewItems)
				{
					provider.PropertyChanged += provider_PropertyChanged;

					provider.View.ViewPointsChanged += channel_ViewPointsChanged;
					provider.View.PropertyChanged += channel_PropertyChanged;
				}
			}

			if (e.OldItems != null)
			{
				foreach (DataGraphProvider provider in e.OldItems)
				{
					provider.PropertyChanged -= provider_PropertyChanged;

					provider.View.ViewPointsChanged -= channel_ViewPointsChanged;
					provider.View.PropertyChanged -= channel_PropertyChanged;
				}
			}


			UpdatePrecisionResolution();
			UpdateCanBeVisible();

			if (CanBeVisible)
			{
				// First cannot throw here, because UpdateCanBeVisible has just set CanBeVisible
				// only when a visible channel exists.
				DataGraphProvider firstAvailable = _channels.First(a => a.Visible);

				Unit = firstAvailable.View.Unit;
				Plotter = Report.GetPlotterFromBaseUnit(firstAvailable.View.ViewBaseUnit, firstAvailable.View.Unit);

				DefaultBrush = firstAvailable.LineBrush;

				OnCalculationChanged();
			}
		}

		protected override int GetPrecision()
		{
			IEnumerable<DataGraphProvider> visibleChannels = VisibleChannels;
			if (visibleChannels.Count().Equals(0))
			{
				// With no visible channel, the precision falls back to 2.
				return 2;
			}
			return visibleChannels.Max(a => a.View.Precision);
		}

		protected override double GetCalculatedValue()
		{
			// Visible channels with no values are left out. For example, of two visible channels
			// where one is empty, only one reaches the subclass.
			IEnumerable<DataGraphProvider> visibleChannelsWithData = VisibleChannels.Where(a => a.View.Values.Any());
			if (visibleChannelsWithData.Count().Equals(0))
			{
				return double.NaN;
			}
			return GetCalculatedValueInternal(visibleChannelsWithData);
		}

		protected abstract double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData);

		protected override void UpdateCanBeVisible()
		{
			DataGraphProvider firstRelevant = _channels.FirstOrDefault(a => a.Visible);
			CanBeVisible = firstRelevant != null;
			if (CanBeVisible)
			{
				DefaultBrush = firstRelevant.LineBrush;
			}
		}

		protected override void ProcessReportAttached()
		{
			base.ProcessReportAttached();

			// The handler is hooked before the pending channels are added, so each Add subscribes
			// and triggers a recalculation.
			Channels.CollectionChanged += Channels_CollectionChanged;

			if (_tempChannels != null)
			{
				foreach (ViewStateBase channel in _tempChannels)
				{
					var tempChannel = channel;
					DataGraphProvider actualChannel = Report.Providers.FirstOrDefault(a => a.View == tempChannel);
					if (actualChannel != null)
					{
						Channels.Add(actualChannel);
					}
				}
				// This is cleared so that a later attach does not add the same channels again.
				_tempChannels = null;
			}
		}

		protected override void ProcessReportDetached()
		{
			base.ProcessReportDetached();

			foreach (DataGraphProvider provider in Channels)
			{
				provider.PropertyChanged -= provider_PropertyChanged;

				provider.View.ViewPointsChanged -= channel_ViewPointsChanged;
				provider.View.PropertyChanged -= channel_PropertyChanged;
			}

			// Clear raises a Reset event with no OldItems, which is why the handlers were removed
			// by hand above. The handler still runs here and turns CanBeVisible off.
			Channels.Clear();
			Channels.CollectionChanged -= Channels_CollectionChanged;
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			//Serialize Channels ID to Provide Ref While Deserialization
			var serializer = context.Context as ISerializerDestination;
			// The ids come from the ISerializerDestination in the context, and it is the view, not
			// the provider, that gets stored.
			IEnumerable<long> storedIdsDSVS = Channels.Select(a => serializer.StoreObject(a.View));
			info.AddValue("Channels", storedIdsDSVS.ToArray());
		}
	}
}
