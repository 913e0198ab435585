/*
 * Hosts a window that acts as its own binding source, exposing a server address, port, API key,
 * secure flag, a connecting flag and a result text, plus three commands. The connect command
 * builds a TelmeNia.RepetierServerPro from the current field values and subscribes to its
 * connection and error events, which write into Result. It then awaits ConnectAsync and finally
 * shows the server object's string form. The browser command builds a URL from the same fields,
 * and the clear command empties Result. Each command is created once on first read, and whether it
 * is enabled depends on which fields hold text.
 */
using Microsoft.Win32;
using RepetierConnectionTest.Utilities;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace RepetierConnectionTest
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Constructor
        public MainWindow()
        {
            InitializeComponent();
            // Pointing DataContext at the window itself lets the XAML bindings resolve these
            // properties directly.
            DataContext = this;
        }
        #endregion

        #region Properties
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name, so setters can call this with
            // no argument.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        bool isConnecting;
        public bool IsConnecting
        {
            get => isConnecting;
            set
            {
                // Returning early on an equal value avoids raising PropertyChanged when nothing
                // changed, and every setter below follows the same pattern.
                if (isConnecting == value) return;
                isConnecting = value;
                OnPropertyChanged();
            }
        }

        bool secureConnection;
        public bool SecureConnection
        {
            get => secureConnection;
            set
            {
                if (secureConnection == value) return;
                secureConnection = value;
                OnPropertyChanged();
            }
        }

        string serverAddress;
        public string ServerAddress
        {
            get => serverAddress;
            set
            {
                if (serverAddress == value) return;
                serverAddress = value;
                OnPropertyChanged();
            }
        }

        string port;
        /// <summary>
        /// Port is held as text so the binding accepts any input, and only the browser command
        /// parses it.
        /// </summary>
        public string Port
        {
            get => port;
            set
            {
                if (port == value) return;
                port = value;
                OnPropertyChanged();
            }
        }

        string apiKey;
        public string ApiKey
        {
            get => apiKey;
            set
            {
                if (apiKey == value) return;
                apiKey = value;
                OnPropertyChanged();
            }
        }


        string result;
        public string Result
        {
            get => result;
            set
            {
                if (result == value) return;
                result = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands
        ICommand connectCommand;
        public ICommand ConnectCommand
        {
            get
            {
                // The null-coalescing assignment builds the command on the first get and returns
                // that same instance on every later get.
                return connectCommand ??= new RelayCommand(
                     async (object commandParameter) =>
                     {
                         // The flag stays true for the whole attempt and is reset in the finally
                         // block, even when construction or connecting throws.
                         IsConnecting = true;
                         TelmeNia.RepetierServerPro server = null;
                         try
                         {
                             server = new TelmeNia.RepetierServerPro(ServerAddress, Port, ApiKey, SecureConnection);
                             server.OnConnectionChanged += (object sender, TelmeNia.RepetierServerPro.ConnectionChangedEventArgs e) =>
                             {
                                 // A null Connected value and false both show "Offline", and only
                                 // true shows "Connected".
                                 Result = !e.Connected.HasValue || e.Connected == false ? "Offline" : "Connected";
                             };
                             server.OnError += (sender, e) =>
                             {
                                 // Error events that carry no exception leave Result untouched.
                                 if (e.Exception != null)
                                     Result = e.Exception.Message;
                             };
                             await server.ConnectAsync().ConfigureAwait(false);
                         }
                         catch (Exception exc)
                         {
                             // Constructor or connect failures show their message; after a connect
                             // failure the Result assignment after the finally block replaces it.
                             Result = exc.Message;
                         }
                         finally
                         {
                             IsConnecting = false;

                         }
                         // This runs whether or not ConnectAsync threw, so when the constructor
                         // succeeded the final text is always the server's string form.
                         if (server != null) Result = server.ToString();
                     },
                     (object commandParameter) =>
                     {
                         // Connecting needs all three text fields to be non-empty, and
                         // SecureConnection plays no part, so an empty ApiKey alone disables the
                         // command.
                         bool result = true;
                         if (string.IsNullOrEmpty(ServerAddress)) result = false;
                         if (string.IsNullOrEmpty(Port)) result = false;
                         if (string.IsNullOrEmpty(ApiKey)) result = false;
                         return result;
                     });
            }
        }

        ICommand openInBrowserCommand;
        public ICommand OpenInBrowserCommand
        {
            get
            {
                return openInBrowserCommand ??= new RelayCommand(
                     (object commandParameter) =>
                     {
                         // An address that starts with an http or https scheme is opened exactly as
                         // typed, so its scheme and port are used as given and SecureConnection and
                         // Port are ignored.
                         if (!string.IsNullOrEmpty(ServerAddress) && (ServerAddress.StartsWith("http://") || ServerAddress.StartsWith("https://")))
                         {
                             ProcessStartInfo processStartInfo = new(ServerAddress) { UseShellExecute = true, };
                             Process.Start(processStartInfo);
                         }
                         else
                         {
                             string address = "http://" + ServerAddress;
                             if (SecureConnection)
                             {
                                 address = "https://" + ServerAddress;
                             }
                             // A port that does not parse as an integer, such as "abc", is dropped
                             // silently, and "0080" is rewritten as ":80" because the parsed
                             // number is formatted again.
                             if (!string.IsNullOrEmpty(Port) && int.TryParse(Port, out int port))
                             {
                                 address += $":{port}";
                             }
                             // UseShellExecute lets the operating system open the URL with its
                             // default handler instead of treating the URL as an executable path.
                             ProcessStartInfo processStartInfo = new(address) { UseShellExecute = true, };
                             Process.Start(processStartInfo);
                         }
                         
                     },
                     (object commandParameter) =>
                     {
                         // Only ServerAddress is required, since an empty Port just leaves the
                         // port off the URL.
                         bool result = true;
                         if (string.IsNullOrEmpty(ServerAddress)) result = false;
                         return result;
                     });
            }
        }

        ICommand clearResultCommand;
        public ICommand ClearResultCommand
        {
            get
            {
                return clearResultCommand ??= new RelayCommand(
                     (object commandParameter) =>
                     {
                         Result = string.Empty;
                     },
                     (object commandParameter) =>
                     {
                         // Clearing is enabled only while Result holds text.
                         return !string.IsNullOrEmpty(Result);
                     });
            }
        }
        #endregion
    }
}
