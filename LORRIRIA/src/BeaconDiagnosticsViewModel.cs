/*
 * A WPF view model for a wireless diagnostics screen, built around a MiWiManager. It copies the
 * manager's NetworkBeacons into an observable Beacons collection of BeaconViewModel and keeps that
 * collection in step with the manager. Its commands send broadcast or addressed messages, pings,
 * traces, kills and resets through the manager. Pinger, TraceRouter and MultiPinger report back
 * through completion handlers, which format results into ConsoleLines through the application
 * dispatcher. Commands that read SelectedBeacon are enabled only while a beacon is selected.
 * ContinuousTransmit runs a background thread that keeps broadcasting until the flag is cleared.
 */
using VelleNix;
using VelleNix.Communications;
using VelleNix.Communications.MiWi;
using MTCommon;
using ObdaLio.Helpers;
using LORRIRIA.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;

internal sealed class BeaconDiagnosticsViewModel : NotifyPropertyChangedBase
{
	internal BeaconDiagnosticsViewModel(MiWiManager manager)
	{
		this.ConsoleLines = new ObservableCollection<string>();
		this.Manager = manager;
		((DeviceProviderBase)this.Manager).LoggerAttached += new LoggerConnectionChangedEventHandler(this.Manager_LoggerUpdate);
		((DeviceProviderBase)this.Manager).LoggerRemoved += new LoggerConnectionChangedEventHandler(this.Manager_LoggerUpdate);
		IEnumerable<RFC1000Beacon> networkBeacons = manager.NetworkBeacons;
		// This is the starting snapshot; after this, NetworkBeacons_ListChanged reconciles Beacons
		// against the manager's list.
		this.Beacons = new ObservableCollection<BeaconViewModel>(from b in networkBeacons select new BeaconViewModel(b));
		manager.NetworkBeacons.ListChanged += new ListChangedEventHandler(this.NetworkBeacons_ListChanged);
		this.GetBeaconsCommand = new RelayCommand(new Action<object>(this.DoGetBeacons), null);
		// BeaconSelected is the can-execute check for every command whose action reads
		// SelectedBeacon.Beacon, so those commands stay disabled while nothing is selected.
		this.PingBeaconCommand = new RelayCommand(new Action<object>(this.DoPing), new Predicate<object>(this.BeaconSelected));
		this.BuzzCommand = new RelayCommand(new Action<object>(this.DoBuzz), new Predicate<object>(this.BeaconSelected));
		this.KillAllCommand = new RelayCommand(new Action<object>(this.DoKillAll), null);
		this.KillCommand = new RelayCommand(new Action<object>(this.DoKill), new Predicate<object>(this.BeaconSelected));
		this.GetBeaconCommand = new RelayCommand(new Action<object>(this.DoGetBeacon), new Predicate<object>(this.BeaconSelected));
		this.TraceCommand = new RelayCommand(new Action<object>(this.DoTrace), new Predicate<object>(this.BeaconSelected));
		this.LocalPingCommand = new RelayCommand(new Action<object>(this.DoLocalPing), new Predicate<object>(this.BeaconSelected));
		this.MultiPingCommand = new RelayCommand(new Action<object>(this.DoMultiPing), new Predicate<object>(this.BeaconSelected));
		// Commands built with a null predicate do not depend on the selection.
		this.ResetRoutesCommand = new RelayCommand(delegate(object g)
		{
			this.Manager.ResetRoutes();
		}, null);
		this.ClearConsoleCommand = new RelayCommand(delegate(object i)
		{
			this.ConsoleLines.Clear();
		}, null);
		this.CopyConsoleCommand = new RelayCommand(new Action<object>(this.DoCopyConsole), null);
		this.ResetMeCommand = new RelayCommand(new Action<object>(this.DoResetMe), null);
		this.GetMRFDumpCommand = new RelayCommand(new Action<object>(this.DoGetMRFDump), null);
		this.SetOutputPowerCommand = new RelayCommand(new Action<object>(this.DoSetOutputPower), null);
	}

	public MiWiManager Manager { get; private set; }

	public ObservableCollection<BeaconViewModel> Beacons { get; private set; }

	public ICommand GetBeaconsCommand { get; private set; }

	public ICommand PingBeaconCommand { get; private set; }

	public ICommand BuzzCommand { get; private set; }

	public ICommand KillAllCommand { get; private set; }

	public ICommand KillCommand { get; private set; }

	public ICommand GetBeaconCommand { get; private set; }

	public ICommand TraceCommand { get; private set; }

	public ICommand LocalPingCommand { get; private set; }

	public ICommand MultiPingCommand { get; private set; }

	public ICommand ResetRoutesCommand { get; private set; }

	public ICommand ClearConsoleCommand { get; private set; }

	public ICommand CopyConsoleCommand { get; private set; }

	public ICommand ResetMeCommand { get; private set; }

	public ICommand GetMRFDumpCommand { get; private set; }

	public ICommand SetOutputPowerCommand { get; private set; }

	/// <summary>
	/// The value is only stored here; it reaches the radio when SetOutputPowerCommand runs
	/// DoSetOutputPower.
	/// </summary>
	public byte OutputPower
	{
		get
		{
			return this._OutputPower;
		}
		set
		{
			// Returning on an equal value means PropertyChanged is raised only for a real change.
			if (value == this._OutputPower)
			{
				return;
			}
			this._OutputPower = value;
			base.OnPropertyChanged("OutputPower");
		}
	}

	public BeaconViewModel SelectedBeacon
	{
		get
		{
			return this._SelectedBeacon;
		}
		set
		{
			if (value == this._SelectedBeacon)
			{
				return;
			}
			this._SelectedBeacon = value;
			base.OnPropertyChanged("SelectedBeacon");
		}
	}

	public bool ContinuousTransmit
	{
		get
		{
			return this._ContinuousTransmit;
		}
		set
		{
			if (value == this._ContinuousTransmit)
			{
				return;
			}
			this._ContinuousTransmit = value;
			base.OnPropertyChanged("ContinuousTransmit");
			// True starts a new background thread. False only clears beginTransmit, so the running
			// loop exits after its current send and sleep.
			if (value)
			{
				this.beginTransmit = true;
				this.continuousTransmitThread = new Thread(new ThreadStart(this.DoContinuousTransmit))
				{
					IsBackground = true
				};
				this.continuousTransmitThread.Start();
				return;
			}
			this.beginTransmit = false;
		}
	}

	private void DoContinuousTransmit()
	{
		// Each pass broadcasts 64 bytes of byte.MaxValue and then sleeps 20 ms, so sends are
		// spaced at least 20 ms apart (about 50 per second or fewer).
		while (this.beginTransmit)
		{
			this.Manager.SendMessageByBroadcast(Enumerable.Repeat<byte>(byte.MaxValue, 64));
			Thread.Sleep(20);
		}
	}

	public bool ContinuousTransmitUnmod
	{
		get
		{
			return this._ContinuousTransmitUnmod;
		}
		set
		{
			if (value == this._ContinuousTransmitUnmod)
			{
				return;
			}
			this._ContinuousTransmitUnmod = value;
			base.OnPropertyChanged("ContinuousTransmitUnmod");
			// Unlike ContinuousTransmit, this passes each change straight to the manager; the view
			// model runs no loop for it.
			this.Manager.SetSingleTone(value);
		}
	}

	public bool PreventTX
	{
		get
		{
			return this._PreventTX;
		}
		set
		{
			if (value == this._PreventTX)
			{
				return;
			}
			this._PreventTX = value;
			base.OnPropertyChanged("PreventTX");
			this.Manager.PreventTX(value);
		}
	}

	private void DoCopyConsole(object a)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// AppendLine puts a line break after every line, including the last one.
		foreach (string value in this.ConsoleLines)
		{
			stringBuilder.AppendLine(value);
		}
		Clipboard.SetText(stringBuilder.ToString());
	}

	private void DoSetOutputPower(object a)
	{
		this.Manager.SetOutputPower(this.OutputPower);
	}

	private void Manager_LoggerUpdate(Device d)
	{
		// Nothing happens when no beacon is selected; other beacon view models are not refreshed
		// here.
		if (this.SelectedBeacon != null)
		{
			this.SelectedBeacon.UpdateConnectedDevices();
		}
	}

	private void NetworkBeacons_ListChanged(object sender, ListChangedEventArgs e)
	{
		// The work is queued on the UI dispatcher because it changes the bound Beacons collection.
		// The whole list is reconciled instead of applying only the change described in e.
		Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
		{
			RFC1000Beacon[] array = this.Manager.NetworkBeacons.ToArray<RFC1000Beacon>();
			for (int i = 0; i < array.Length; i++)
			{
				RFC1000Beacon item = array[i];
				// Matching uses ==, so a beacon that already has a view model keeps it. Example:
				// the manager holds A, B, C and the view holds A, B, D. This pass adds C and the
				// next pass removes D, which leaves A, B, C.
				if (this.Beacons.FirstOrDefault((BeaconViewModel b) => b.Beacon == item) == null)
				{
					this.Beacons.Add(new BeaconViewModel(item));
				}
			}
			// ToArray iterates over a copy so Remove can change Beacons during the loop.
			foreach (BeaconViewModel beaconViewModel in this.Beacons.ToArray<BeaconViewModel>())
			{
				if (!this.Manager.NetworkBeacons.Contains(beaconViewModel.Beacon))
				{
					this.Beacons.Remove(beaconViewModel);
				}
			}
		}), new object[0]);
	}

	private void DoPing(object a)
	{
		// The Pinger is not kept; the result comes back through PingReceiptHander, which takes the
		// Pinger from sender.
		new Pinger(this.SelectedBeacon.Beacon.Address, this.Manager, new EventHandler(this.PingReceiptHander)).Start();
	}

	private bool BeaconSelected(object a)
	{
		return this.SelectedBeacon != null;
	}

	private void PingReceiptHander(object sender, EventArgs e)
	{
		Pinger pinger = sender as Pinger;
		// On success the line shows the recipient and the transit time in milliseconds; otherwise
		// only the recipient goes into the timed-out message.
		if (pinger.Succeeded)
		{
			this.AppendConsoleLine(WirelessDiagRes.PingReceivedFormat, new object[]
			{
				pinger.Recipient,
				pinger.TransitTime.TotalMilliseconds
			});
			return;
		}
		this.AppendConsoleLine(WirelessDiagRes.PingTimedOutFormat, new object[]
		{
			pinger.Recipient
		});
	}

	public byte BuzzTime
	{
		get
		{
			return this._BuzzTime;
		}
		set
		{
			if (value == this._BuzzTime)
			{
				return;
			}
			this._BuzzTime = value;
			base.OnPropertyChanged("BuzzTime");
		}
	}

	private void DoBuzz(object a)
	{
		// BuzzTime starts at 120 and is passed unchanged as a byte.
		this.Manager.BuzzRFC101A(this.SelectedBeacon.Beacon.Address, this.BuzzTime);
	}

	private void DoKill(object a)
	{
		this.Manager.KillRFC1000(this.SelectedBeacon.Beacon.Address);
	}

	private void DoKillAll(object a)
	{
		this.Manager.KillAll();
	}

	private void DoGetBeacons(object a)
	{
		// This is the same two-byte payload as DoGetBeacon, but broadcast instead of sent to one
		// short address.
		this.Manager.SendMessageByBroadcast(new byte[]
		{
			18,
			78
		});
	}

	private void DoGetBeacon(object a)
	{
		this.Manager.SendMessageByShortAddress(this.SelectedBeacon.Beacon.Address, new byte[]
		{
			18,
			78
		});
	}

	private void DoResetMe(object a)
	{
		this.Manager.ResetRFC101A();
	}

	private void DoGetMRFDump(object a)
	{
		this.Manager.GetTXMDump();
	}

	private void DoTrace(object a)
	{
		// The selected beacon's address and the manager's own MyAddress are passed to TraceRouter;
		// TraceEndHander reports the result.
		new TraceRouter(this.SelectedBeacon.Beacon.Address, this.Manager.MyAddress, this.Manager, new EventHandler(this.TraceEndHander)).Start();
	}

	private void TraceEndHander(object sender, EventArgs e)
	{
		TraceRouter traceRouter = sender as TraceRouter;
		if (traceRouter.Succeeded)
		{
			// Hops are numbered from zero, so three hops print "0. …", "1. …", "2. …" after the
			// summary line.
			int num = 0;
			this.AppendConsoleLine(WirelessDiagRes.TracedHopsFormat, new object[]
			{
				traceRouter.StartTarget,
				traceRouter.AddressHops.Count
			});
			using (List<MiWiAddressStruct>.Enumerator enumerator = traceRouter.AddressHops.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MiWiAddressStruct item = enumerator.Current;
					this.AppendConsoleLine("{0}. {1}", new object[]
					{
						num++,
						item
					});
				}
				// Returning inside the using block means the timed-out line is written only when
				// the trace fails.
				return;
			}
		}
		this.AppendConsoleLine(WirelessDiagRes.TracerouteTimedOutFormat, new object[]
		{
			traceRouter.Recipient
		});
	}

	public byte LocalPingTime
	{
		get
		{
			return this._LocalPingTime;
		}
		set
		{
			if (value == this._LocalPingTime)
			{
				return;
			}
			this._LocalPingTime = value;
			base.OnPropertyChanged("LocalPingTime");
		}
	}

	private void DoLocalPing(object a)
	{
		// The payload has three bytes: two fixed bytes followed by LocalPingTime, which is 0 until
		// it is set.
		this.Manager.SendMessageByShortAddress(this.SelectedBeacon.Beacon.Address, new List<byte>
		{
			0,
			120,
			this.LocalPingTime
		});
	}

	public int MultiPingCount
	{
		get
		{
			return this._MultiPingCount;
		}
		set
		{
			if (value == this._MultiPingCount)
			{
				return;
			}
			this._MultiPingCount = value;
			base.OnPropertyChanged("MultiPingCount");
		}
	}

	private void DoMultiPing(object a)
	{
		// MultiPingCount starts at 1000. The whole run reports once, through
		// MultiPingCompleteHandler, as one results string.
		new MultiPinger(this.SelectedBeacon.Beacon.Address, this.Manager, new EventHandler(this.MultiPingCompleteHandler), this.MultiPingCount).Start();
	}

	private void MultiPingCompleteHandler(object sender, EventArgs e)
	{
		MultiPinger multiPinger = sender as MultiPinger;
		this.AppendConsoleLine(multiPinger.GetResultsString());
	}

	private void AppendConsoleLine(string format, params object[] args)
	{
		// string.Format throws FormatException if the format names more placeholders than there
		// are args.
		this.AppendConsoleLine(string.Format(format, args));
	}

	private void AppendConsoleLine(string s)
	{
		// BeginInvoke queues the add on the UI thread, so handlers on any thread can log. Lines
		// appear in the order they were queued.
		Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
		{
			this.ConsoleLines.Add(s);
		}), new object[0]);
	}

	public ObservableCollection<string> ConsoleLines { get; private set; }

	private byte _OutputPower;

	private BeaconViewModel _SelectedBeacon;

	private Thread continuousTransmitThread;

	private bool _ContinuousTransmit;

	/// <summary>
	/// This is the loop condition read by DoContinuousTransmit. It is kept apart from
	/// _ContinuousTransmit, which backs the bound property.
	/// </summary>
	private bool beginTransmit;

	private bool _ContinuousTransmitUnmod;

	private bool _PreventTX;

	private byte _BuzzTime = 120;

	private byte _LocalPingTime;

	private int _MultiPingCount = 1000;
}
