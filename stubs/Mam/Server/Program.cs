// Stand-in for the media-asset server: serves the sample data folder over .NET Remoting and encodes nothing (no encoder is rebuilt: download items stay in state Preparing).
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace MamServerHost
{
    public static class Program
    {
        // Usage: mono MamServer.exe   (settings in MamServer.exe.config; Ctrl+C stops it)
        public static int Main(string[] args)
        {
            string host = Setting("Host", "127.0.0.1");
            int port = int.Parse(Setting("Port", "8095"));
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Setting("DataFolder", "data"));

            ServerData data;
            try
            {
                data = ServerData.Load(folder);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Cannot read the data folder {0}: {1}", folder, ex.Message);
                return 1;
            }

            string baseUrl = Serve(host, port, data);
            Console.WriteLine("MamServer serving {0}MamServer and {0}FileStore", baseUrl);
            Console.WriteLine("Data: {0} ({1} users, {2} materials). Ctrl+C stops it.", folder, data.Users.Count, data.Materials.Count);
            // Sleep rather than read stdin, so a background start with no stdin keeps running.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        // Registers the channel and publishes the server and its file store; gives the base URL.
        public static string Serve(string host, int port, ServerData data)
        {
            Hashtable props = new Hashtable();
            props["bindTo"] = host;
            props["port"] = port;
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), serverProvider), false);

            string baseUrl = string.Format("tcp://{0}:{1}/", host, port);
            RemotingServices.Marshal(new MamServerImpl(data, baseUrl + "FileStore"), "MamServer");
            RemotingServices.Marshal(new FileStore(data), "FileStore");
            return baseUrl;
        }

        private static string Setting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
