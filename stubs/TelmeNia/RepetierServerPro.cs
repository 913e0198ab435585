// A replacement for the TelmeNia client library, which no package registry serves. It holds only
// what RepetierConnectionTest calls: one real request to the server's API tells whether it answers.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TelmeNia
{
    public class RepetierServerPro
    {
        #region Event arguments
        public class ConnectionChangedEventArgs : EventArgs
        {
            public ConnectionChangedEventArgs(bool? connected) => Connected = connected;
            public bool? Connected { get; }
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(Exception exception) => Exception = exception;
            public Exception Exception { get; }
        }

        public event EventHandler<ConnectionChangedEventArgs> OnConnectionChanged;
        public event EventHandler<ErrorEventArgs> OnError;
        #endregion

        #region Fields
        readonly string _serverAddress;
        readonly string _port;
        readonly string _apiKey;
        readonly bool _isSecure;
        bool? _connected;
        Exception _lastError;
        #endregion

        #region Constructors
        public RepetierServerPro(string serverAddress, string port, string apiKey, bool isSecure)
        {
            _serverAddress = serverAddress;
            _port = port;
            _apiKey = apiKey;
            _isSecure = isSecure;
        }
        #endregion

        #region Properties
        string BaseAddress => $"{(_isSecure ? "https" : "http")}://{_serverAddress}:{_port}";
        #endregion

        #region Methods
        public async Task ConnectAsync()
        {
            try
            {
                // Parsing the port here lets a port that is not a number fail like any other error.
                Uri uri = new($"{BaseAddress}/printer/api/?a=listPrinter&apikey={Uri.EscapeDataString(_apiKey)}");
                using HttpClient client = new();
                using HttpResponseMessage response = await client.GetAsync(uri);
                response.EnsureSuccessStatusCode();
                _connected = true;
                _lastError = null;
            }
            catch (Exception exc)
            {
                _connected = false;
                _lastError = exc;
                OnError?.Invoke(this, new ErrorEventArgs(exc));
            }
            OnConnectionChanged?.Invoke(this, new ConnectionChangedEventArgs(_connected));
        }

        public override string ToString()
        {
            string text = $"{BaseAddress}: {(_connected == true ? "connected" : "not connected")}";
            return _lastError != null ? $"{text} ({_lastError.Message})" : text;
        }
        #endregion
    }
}
