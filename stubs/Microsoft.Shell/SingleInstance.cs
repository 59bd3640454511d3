// Stand-in for Microsoft.Shell.SingleInstance<T> / ISingleInstanceApp (the WPF single-instance sample).
// A named mutex marks the first start; a later start hands its command line to the first over a named
// pipe and ends, and the first passes it to SignalExternalCommandLineArgs on its dispatcher.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Shell
{
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    public static class SingleInstance<TApplication>
        where TApplication : Application, ISingleInstanceApp
    {
        private const string Delimiter = ":";
        private const string ChannelNameSuffix = "SingeInstanceIPCChannel";

        private static Mutex singleInstanceMutex;
        private static string channelName;
        private static Thread listener;
        private static volatile bool stopping;

        public static IList<string> CommandLineArgs { get; private set; }

        /// <summary>
        /// True for the first start (which then listens for later starts), false for a later start,
        /// whose arguments have been handed to the first.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            CommandLineArgs = Environment.GetCommandLineArgs();

            string applicationIdentifier = uniqueName + Environment.UserName;
            channelName = string.Concat(applicationIdentifier, Delimiter, ChannelNameSuffix);

            bool firstInstance;
            singleInstanceMutex = new Mutex(true, applicationIdentifier, out firstInstance);
            if (firstInstance)
            {
                stopping = false;
                listener = new Thread(Listen) { IsBackground = true, Name = channelName };
                listener.Start();
            }
            else
            {
                SignalFirstInstance(channelName, CommandLineArgs);
            }

            return firstInstance;
        }

        public static void Cleanup()
        {
            stopping = true;
            if (listener != null)
            {
                // Wakes the listener from its wait so the thread ends.
                try
                {
                    using (var client = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
                    {
                        client.Connect(100);
                    }
                }
                catch (Exception)
                {
                }
                listener = null;
            }

            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
        }

        private static void SignalFirstInstance(string channel, IList<string> args)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", channel, PipeDirection.Out))
                {
                    client.Connect(5000);
                    using (var writer = new StreamWriter(client, Encoding.UTF8))
                    {
                        foreach (string arg in args)
                        {
                            writer.WriteLine(arg);
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                // The first instance is not listening; the arguments are lost.
            }
            catch (IOException)
            {
            }
        }

        private static void Listen()
        {
            while (!stopping)
            {
                var args = new List<string>();
                try
                {
                    using (var server = new NamedPipeServerStream(channelName, PipeDirection.In))
                    {
                        server.WaitForConnection();
                        using (var reader = new StreamReader(server, Encoding.UTF8))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                args.Add(line);
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    continue;
                }

                if (stopping || args.Count == 0)
                {
                    continue;
                }

                Application application = Application.Current;
                if (application == null)
                {
                    continue;
                }
                application.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new Action(() => ((TApplication)application).SignalExternalCommandLineArgs(args)));
            }
        }
    }

    /// <summary>Window message ids (the sample's NativeMethods enum), named by the program's message hook.</summary>
    public enum WM
    {
        NULL = 0x0000,
        CLOSE = 0x0010,
        QUIT = 0x0012,
        SHOWWINDOW = 0x0018,
        ACTIVATEAPP = 0x001C,
        COPYDATA = 0x004A,
        SYSCOMMAND = 0x0112,
        USER = 0x0400,
        APP = 0x8000,
    }
}
