using log4net;
using NvidiaGPUDataCollector.Queries;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Threading.Tasks;

namespace NvidiaGPUTester.ConnectionProvider
{
    /// <summary>
    /// SSHConnection class handles the SSH connection to a remote server.
    /// </summary>
    public class SSHConnectionProvider : IConnectionProvider
    {
        /// <summary>
        /// Settings are fixed at construction, so a different host or user needs a new provider
        /// instance.
        /// </summary>
        private readonly string host;
        private readonly int port;
        private readonly string username;
        private readonly string password;
        /// <summary>
        /// Replaced on every Connect and set to null after a timeout. Any method that uses it can
        /// meet null.
        /// </summary>
        private SshClient client;
        private static readonly ILog logger = LogManager.GetLogger("SshConnectionProvider");
        private bool _isConnected;

        /// <summary>
        /// The constructor for the SSHConnection class.
        /// </summary>
        /// <param name="host">The remote host to where we want to connect</param>
        /// <param name="port">The port to use for the connection</param>
        /// <param name="username">The username to use for the connection</param>
        /// <param name="password">The password to use for the connection</param>
        /// <exception cref="ArgumentException"></exception>
        public SSHConnectionProvider(string host, int port, string username, string password)
        {
            // Basic validation of the parameters.
            if (string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                // Port is not checked, so an out-of-range value only fails later, inside Connect.
                throw new ArgumentException($"Host, username or password is empty.");
            }

            this.host = host;
            this.port = port;
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Set only from this class, after a successful connect. A dropped session is not reflected
        /// until Connect or Disconnect runs again.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            private set { _isConnected = value; }
        }

        /// <summary>
        /// Asynchronously connects to the server using the provided credentials.
        /// </summary>
        public async Task<ConnectionProviderResponse> Connect()
        {
            logger.Info($"Connecting to {this.host}:{this.port} with user {this.username}");
            var response = new ConnectionProviderResponse();
            try
            {
                // A reconnect drops the old session first. The old client is disconnected but not
                // disposed before the reference is replaced.
                if (IsConnected)
                {
                    logger.Info("Already connected, disconnecting first.");
                    this.client.Disconnect();
                }

                logger.Debug("Creating SSH client.");
                var passwordMethod = new PasswordAuthenticationMethod(this.username, this.password);

                // The server can use either keyboard-interactive or password authentication
                var keybInteractive = new KeyboardInteractiveAuthenticationMethod(this.username);
                // The handler answers every keyboard-interactive prompt with the password, so
                // servers that disable plain password auth still accept the login.
                keybInteractive.AuthenticationPrompt += KeybInteractive_AuthenticationPrompt;

                var connectionInfo = new ConnectionInfo(this.host, this.port, this.username, passwordMethod, keybInteractive);

                this.client = new SshClient(connectionInfo);

                // The connection is created async but has a 15s timeout
                using (var connectCts = new System.Threading.CancellationTokenSource())
                {
                    var connectTask = Task.Run(() => this.client.Connect());
                    var delayTask = Task.Delay(TimeSpan.FromSeconds(15), connectCts.Token);

                    // Whichever task finishes first wins. A failing connect finishes first and
                    // rethrows at the await below, where the catch blocks classify it.
                    var completed = await Task.WhenAny(connectTask, delayTask);
                    if (completed == delayTask)
                    {
                        logger.Error($"Connection timeout after 15 seconds to {this.host}:{this.port}");
                        // This stops only the delay timer. The underlying Connect call keeps
                        // running on its thread.
                        connectCts.Cancel();

                        // Try to clean up the client if it's still around
                        try
                        {
                            this.client?.Dispose();
                        }
                        catch (Exception e)
                        {
                            logger.Debug($"Error disposing client during timeout: {e.Message}");
                        }
                        this.client = null;

                        // Don't wait for the connectTask; if it faults later we log and swallow.
                        connectTask.ContinueWith(t =>
                        {
                            if (t.IsFaulted)
                            {
                                logger.Debug($"Connection task faulted after timeout cancellation: {t.Exception?.GetBaseException()?.Message}");
                            }
                        }, TaskContinuationOptions.OnlyOnFaulted);

                        // Mark as not connected and provide a friendly error message
                        this.IsConnected = false;
                        response.ErrorMessage = "Connection timeout after 15 seconds";
                        response.IsSuccess = false;
                        return response;
                    }

                    await connectTask;
                }

                // If we reach here, the connect task completed successfully
                logger.Info("Connected to ESXi host.");
                // Connect can return without throwing and still leave the client disconnected, so
                // state is set from the client's own flag.
                if (this.client.IsConnected)
                {
                    logger.Info("SSH connection established.");
                    this.IsConnected = true;
                    response.IsSuccess = true;
                }
                else
                {
                    logger.Error("Failed to establish SSH connection.");
                    response.ErrorMessage = "Connection to ESXi failed.";
                    response.IsSuccess = false;
                }

                return response;
            }
            catch (SshAuthenticationException sshErr)
            {
                logger.Error($"Authentication failed: {sshErr.Message}");
                this.IsConnected = false;
                response.ErrorMessage = $"Authentication failed: {sshErr.Message}";
                response.IsSuccess = false;
                return response;
            }
            catch (SshOperationTimeoutException timeoutErr)
            {
                logger.Error($"Connection timed out: {timeoutErr.Message}");
                this.IsConnected = false;
                response.ErrorMessage = $"Connection timed out: {timeoutErr.Message}";
                response.IsSuccess = false;
                return response;
            }
            catch (Exception e)
            {
                logger.Error($"Error: {e.Message}");
                this.IsConnected = false;
                response.ErrorMessage = $"Error: {e.Message}";
                response.IsSuccess = false;
                return response;
            }
        }

        /// <summary>
        /// Receives authentication prompt and sends the password.
        /// </summary>
        private void KeybInteractive_AuthenticationPrompt(object sender, AuthenticationPromptEventArgs e)
        {
            // A prompt may carry several questions, and all of them get the same password.
            foreach (var prompt in e.Prompts)
            {
                prompt.Response = password;
            }
        }

        /// <summary>
        /// Disconnects from the server.
        /// </summary>
        public async Task<ConnectionProviderResponse> Disconnect()
        {
            logger.Info("Disconnecting from SSH client.");
            var response = new ConnectionProviderResponse();
            try
            {
                // Disconnect can block, so run it on a background thread to allow timeout handling.
                await Task.Run(() => this.client.Disconnect());
                response.IsSuccess = true;
            }
            catch (Exception ex)
            {
                logger.Error("Error disconnecting: " + ex.Message);
                response.IsSuccess = false;
                response.ErrorMessage = "Error: " + ex.Message;
            }
            finally
            {
                // The finally block always clears the connected state, even when the disconnect
                // fails.
                this.client?.Dispose();
                this.IsConnected = false;
            }

            return response;
        }

        /// <summary>
        /// Executes the specified command asynchronously using SshCommand.
        /// </summary>
        public async Task<ConnectionProviderResponse> ExecuteCommand(INvidiaSmiQueryHandler commandHandler)
        {
            logger.Info($"Executing command: {commandHandler.QueryType}");
            var response = new ConnectionProviderResponse();

            // This uses the cached flag only. A session lost since connecting surfaces as an
            // exception from Execute instead.
            if (!IsConnected)
            {
                logger.Warn("Not connected to the server.");
                response.ErrorMessage = "Not connected to the server.";
                response.IsSuccess = false;
                return response;
            }

            try
            {
                // Use using to manage command itself
                using (var command = this.client.CreateCommand(commandHandler.Query))
                {
                    // Use Task.Run to run synchronous command execution asynchronously
                    string result = await Task.Run(() => command.Execute());

                    logger.Debug($"Command result: {result}");
                    // The handler's return value is discarded. It must store its results itself,
                    // and a parsing exception is reported as a fetch failure.
                    commandHandler.HandleResponse(result);
                    logger.Info("Command executed successfully.");
                    response.IsSuccess = true;
                }
                
                return response;
            }
            catch (Exception ex)
            {
                logger.Error($"Error executing command: {ex.Message}");
                response.ErrorMessage = $"Error fetching data: {ex.Message}";
                response.IsSuccess = false;
                return response;
            }
        }
    }
}
