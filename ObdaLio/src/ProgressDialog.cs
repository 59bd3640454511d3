using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ObdaLio
{
    /// <summary>
    /// A modal window that runs work on a worker thread and shows its progress. The dialog closes
    /// itself when the work ends: DialogResult is true when the work finished, false when it threw
    /// (Error holds the exception) or was cancelled.
    /// </summary>
    public class ProgressDialog : IconlessWindow
    {
        private readonly ProgressBar _progressBar;
        private readonly TextBlock _percentText;
        private readonly Button _cancelButton;
        private readonly bool _showPercent;
        private BackgroundWorker _worker;
        private DoWorkEventArgs _workArgs;
        private bool _completed;

        /// <param name="message">The text shown above the progress bar.</param>
        /// <param name="showPercent">Whether the percentage is shown under a determinate bar.</param>
        public ProgressDialog(string message, bool showPercent)
        {
            _showPercent = showPercent;
            Width = 350;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
            _progressBar = new ProgressBar { Height = 18, Minimum = 0, Maximum = 100 };
            panel.Children.Add(_progressBar);
            _percentText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Visibility = showPercent ? Visibility.Visible : Visibility.Collapsed };
            panel.Children.Add(_percentText);
            _cancelButton = new Button { Content = "Cancel", MinWidth = 75, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right, Visibility = Visibility.Collapsed };
            _cancelButton.Click += (s, e) => Cancel();
            panel.Children.Add(_cancelButton);
            Content = panel;
        }

        /// <summary> The exception the work threw, or null. </summary>
        public Exception Error { get; private set; }

        public bool IsIndeterminate
        {
            get { return _progressBar.IsIndeterminate; }
            set
            {
                _progressBar.IsIndeterminate = value;
                _percentText.Visibility = _showPercent && !value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows the cancel button; the work sees a cancel through IsCanceled, the worker's
        /// CancellationPending or its DoWorkEventArgs.Cancel.
        /// </summary>
        public bool SupportsCancellation
        {
            get { return _cancelButton.Visibility == Visibility.Visible; }
            set { _cancelButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string CancelText
        {
            get { return _cancelButton.Content as string; }
            set { _cancelButton.Content = value; }
        }

        /// <summary>
        /// Sets the bar to a percentage (0 to 100); callable from the worker thread.
        /// </summary>
        public void UpdateProgress(double percent)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _progressBar.Value = Math.Max(0, Math.Min(100, percent));
                _percentText.Text = (_progressBar.Value / 100).ToString("P0", CultureInfo.CurrentCulture);
            }));
        }

        /// <summary>
        /// True once the user asked to cancel; the work checks it and stops.
        /// </summary>
        public bool IsCanceled()
        {
            return _worker != null && _worker.CancellationPending;
        }

        /// <summary>
        /// Runs the work on a worker thread while the dialog is shown modally, and returns true
        /// when the work finished without error or cancel. The argument reaches the work as
        /// DoWorkEventArgs.Argument.
        /// </summary>
        public bool RunWorkerThreadShowDialog(DoWorkEventHandler work, object argument = null)
        {
            if (work == null)
                throw new ArgumentNullException("work");
            Error = null;
            _completed = false;
            _worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
            _worker.DoWork += (s, e) =>
            {
                _workArgs = e;
                work(s, e);
            };
            _worker.ProgressChanged += (s, e) => UpdateProgress(e.ProgressPercentage);
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Loaded += (s, e) => _worker.RunWorkerAsync(argument);
            return ShowDialog() == true;
        }

        private void Cancel()
        {
            if (_worker != null && _worker.IsBusy)
            {
                _cancelButton.IsEnabled = false;
                _worker.CancelAsync();
                if (_workArgs != null)
                    _workArgs.Cancel = true;
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _completed = true;
            Error = e.Error;
            DialogResult = e.Error == null && !e.Cancelled && !_worker.CancellationPending;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing from the title bar while the work runs counts as a cancel; the dialog stays
            // until the work returns.
            if (!_completed && _worker != null && _worker.IsBusy)
            {
                e.Cancel = true;
                if (SupportsCancellation)
                    Cancel();
            }
            base.OnClosing(e);
        }
    }
}
