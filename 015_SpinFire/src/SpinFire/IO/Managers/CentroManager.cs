/*
 * Wraps an authenticated HTTP client for a remote catalog service: it looks up parts, resources,
 * projects, comments and version histories, and downloads resource files to disk. Each public
 * command builds a relative API URI and passes it to one shared request path. GET requests go
 * through GetContentWithRetryAsync, which throttles on a process-wide connection counter and
 * re-authenticates on 401. Its content is then deserialized from JSON by GetItemFromStreamAsync or
 * GetListFromStreamAsync, or written to a file by GetFileFromStreamAsync. POST and DELETE use
 * their own retry loops, and every failure is returned as an OperationResult carrying ErrorData
 * rather than thrown. Authentication is serialized across all instances through a static counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Centro;
using SpinFire.IO.Centro.Converters;
using SpinFire.IO.Centro.Models;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Net.Http;
using SpinFire.IO.Centro.Results;
using System.IO;
using SpinFire.IO.Results;
using SpinFire.IO.Utilities;
using static SpinFire.IO.Centro.Net.Http.CentroHttpClient;
using ZetaLongPaths;


namespace SpinFire.IO.Managers
{
    /// <summary>
    /// Owns its CentroHttpClient: Dispose, Logout and ReleaseHttpClient close it and set it to
    /// null, after which requests return InitializationErrorData.
    /// </summary>
    public class CentroManager : IDisposable
    {
        #region Private variables

        /// <summary>
        /// Set by the first Dispose(bool) so that later calls do nothing.
        /// </summary>
        private bool _disposed;
        private string _username;
        /// <summary>
        /// Write-only through the Password property; it is read by Authenticate and by Equals,
        /// which compares it as plain text.
        /// </summary>
        private SecureString _password;

        #endregion

        #region IDisposable override

        /// <summary>
        /// Releases only the managed HTTP client; the disposing flag is false only when called from
        /// a finalizer, which then skips the release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                ReleaseHttpClient();
            }
            _disposed = true;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Message used for every canceled or throttle-aborted GET in GetContentWithRetryAsync.
        /// </summary>
        protected const string OperationCanceledError = "The operation was canceled.";

        /// <summary>
        /// Upper bound on _connectionCount before GetContentWithRetryAsync starts waiting; the
        /// count is shared by every instance.
        /// </summary>
        protected const byte MaxConnections = 10;
        /// <summary>
        /// Total attempts, not extra retries: the loops send at most 3 requests before giving up.
        /// </summary>
        protected const byte NumberOfRetries = 3;
        protected const string CentroIdFileName = "CentroId";

        /// <summary>
        /// Prefix that turns a resource version key into a version id; for example, key "abc" gives
        /// id "ResourceFileInfo/abc".
        /// </summary>
        public const string ResourceVersionIdPrefix = "ResourceFileInfo/";
        public const string GetMethod = "GET";
        public const string PutMethod = "PUT";
        public const string PostMethod = "POST";
        public const string DeleteMethod = "DELETE";

        /// <summary>
        /// Milliseconds a throttled GET sleeps between checks of the connection count.
        /// </summary>
        private const int _authenticationRetryDelay = 300;
        /// <summary>
        /// 5 * 60 * 1000 = 300000 ms, so five minutes, used as the cancel-after time for the
        /// authentication done by CheckConnection.
        /// </summary>
        private const int _tooManyAuthenticationRequestsTimeout = 5 * 60 * 1000;
        /// <summary>
        /// Milliseconds the DNS lookup in GetCentroConnectionIdAsync may take before the raw host
        /// is used instead.
        /// </summary>
        private const int _getHostEntryTimeout = 2000;


        #endregion

        #region Static Fields

        // prevent over calling authentication
        // that could result in too many requests
        private static int _authenticationRequestsCount = 0;
        /// <summary>
        /// Number of requests in flight across all instances; it is incremented in
        /// GetContentWithRetryAsync and PostWithRetryAsync and decremented in the matching finally
        /// blocks.
        /// </summary>
        protected static int _connectionCount = 0;

        #endregion

        #region Fields

        /// <summary>
        /// Cached result of GetCentroConnectionIdAsync; InitCentroConnection clears it so that a
        /// new address gets a new id.
        /// </summary>
        protected string _connectionId;
        protected bool _keepLoggedIn = false;

        #endregion

        #region Properties

        /// <summary>
        /// Null until InitCentroConnection opens a client and again after ReleaseHttpClient; every
        /// request method checks this before sending.
        /// </summary>
        protected CentroHttpClient CentroHttpClient { get; private set; }
        public bool HasHttpClient => CentroHttpClient != null;

        public Uri URL => CentroHttpClient?.BaseAddress;
        /// <summary>
        /// Holds the error from opening the client, or the reason the connection was later dropped;
        /// request methods return it when there is no client.
        /// </summary>
        public ErrorData InitializationErrorData { get; set; }

        public string Username
        {
            get => _username;
            set => _username = value;
        }

        public SecureString Password
        {
            set => _password = value;
        }


        #endregion

        #region Private methods

        /// <summary>
        /// gets host name by host or url
        /// replaces host with host name if needed
        /// https://stackoverflow.com/a/20947687
        /// </summary>
        /// <param name="address"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        static async Task<string> GetHostNameOrUseCurrent(string address, int timeout)
        {
            // The DNS lookup races a delay; if the delay wins, the address is returned unchanged
            // while the lookup keeps running in the background.
            try
            {
                Task<IPHostEntry> dnsTask = Dns.GetHostEntryAsync(address);
                if (await Task.WhenAny(dnsTask, Task.Delay(timeout)) == dnsTask)
                {
                    return (await dnsTask).HostName;
                }
                else
                {
                    return address;
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                // A failed lookup also falls back to the address as given, so the caller always
                // gets a usable string; other exception types propagate.
                return address;
            }
        }

        /// <summary>
        /// Guards against file names that escape the destination. With folder "C:\out" and name
        /// "..\x.txt", the full path "C:\x.txt" does not start with "C:\out\" and is rejected.
        /// </summary>
        private static bool IsPathInsideFolder(string filePath, string folder)
        {
            // Adding exactly one trailing separator stops a sibling such as "C:\out2\f" from
            // matching the folder "C:\out".
            var fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies the stream into memory in 16 KB chunks until Read returns 0; the input stream is
        /// not disposed here.
        /// </summary>
        static byte[] ReadStreamAllBytes(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Deserializes a single JSON object from a GET response. Request, HTTP and parse failures
        /// are all turned into an OperationResult with default(T).
        /// </summary>
        private async Task<OperationResult<T>> GetItemFromStreamAsync<T>(Uri requestUri, Dictionary<string, string> parameterValuesByKey, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                // GetContentWithRetryAsync increments _connectionCount; the finally below
                // decrements it, so the pair stays balanced even when that method returns early.
                var result = await GetContentWithRetryAsync(requestUri, parameterValuesByKey, cancellationTokenSource).ConfigureAwait(false);
                if (result.IsSuccess)
                {
                    using (var stream = await result.ReturnValue.ReadAsStreamAsync())
                    using (var streamReader = new StreamReader(stream))
                    using (var jsonReader = new JsonTextReader(streamReader))
                        return new OperationResult<T>(new JsonSerializer().Deserialize<T>(jsonReader), new ErrorData());
                }
                else
                {
                    return new OperationResult<T>(default(T), result.ErrorData);
                }
            }
            catch (HttpRequestException hrex)
            {
                // Uses the inner exception of the HTTP failure as the error, converted by
                // ErrorData's explicit conversion.
                return new OperationResult<T>(default(T), (ErrorData)hrex.InnerException);
            }
            catch (Exception ex)
            {
                return new OperationResult<T>(default(T), (ErrorData)ex);
            }
            finally
            {
                Interlocked.Decrement(ref _connectionCount);
            }
        }

        /// <summary>
        /// Sends the dictionary as a JSON body and retries up to three times. A 401 triggers a
        /// re-authentication before the next attempt, and a failed re-authentication ends the loop
        /// at once.
        /// </summary>
        private async Task<OperationResult<T>> PostWithRetryAsync<T>(Uri postUri, Dictionary<string, string> parameterValuesByKey, CancellationTokenSource cancellationTokenSource)
        {
            // Without a client the call returns the initialization error and never touches the
            // connection counter.
            if (CentroHttpClient == null)
            {
                return new OperationResult<T>(default(T), InitializationErrorData);
            }

            HttpResponseMessage response = null;
            int retry = NumberOfRetries;
            try
            {
                // Serializes the body with the same settings on every attempt, including
                // UnixDateTimeConverter; the JSON is built once and reused for each retry.
                var serializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
                serializerSettings.Converters.Add(new UnixDateTimeConverter());
                // A null dictionary is sent as an empty JSON object rather than failing.
                if (parameterValuesByKey == null)
                {
                    parameterValuesByKey = new Dictionary<string, string>();
                }
                string jsonContent = JsonConvert.SerializeObject(parameterValuesByKey, serializerSettings);
                // The increment comes after serialization, inside the try, so the finally
                // decrement always has a matching increment.
                Interlocked.Increment(ref _connectionCount);

                do
                {
                    // A fresh StringContent is made for each attempt because the content is
                    // disposed after each request.
                    using (var content = new StringContent(jsonContent, Encoding.UTF8, "application/json"))
                    {
                        response = await CentroHttpClient.PostAsync(postUri, content, cancellationTokenSource.Token).ConfigureAwait(false);
                        if (response.IsSuccessStatusCode)
                        {
                            using (var stream = await response.Content.ReadAsStreamAsync())
                            using (var streamReader = new StreamReader(stream))
                            using (var jsonReader = new JsonTextReader(streamReader))
                                return new OperationResult<T>(new JsonSerializer().Deserialize<T>(jsonReader), new ErrorData());
                        }
                        // Non-401 failures fall through and are retried as well; only a refused
                        // re-authentication stops early.
                        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized
                            && !Authenticate(out ErrorData authenticationError, cancellationTokenSource))
                        {
                            return new OperationResult<T>(default(T), authenticationError);
                        }
                    }
                }
                while (--retry > 0);
            }
            catch (Exception ex)
            {
                return new OperationResult<T>(default(T), (ErrorData)ex);
            }
            finally
            {
                Interlocked.Decrement(ref _connectionCount);
            }
            // Reached after the third failed attempt; the error is built from the last response.
            return await GetFailedResultFromResponseAsync<T>(response);
        }


        #endregion

        #region Protected methods

        protected CentroManager() { }

        /// <summary>
        /// Sends a GET with throttling and up to three attempts, and returns the undisposed
        /// response content. The caller must read that content and must decrement _connectionCount,
        /// which every caller in this class does in its finally block.
        /// </summary>
        protected async Task<OperationResult<HttpContent>> GetContentWithRetryAsync(Uri requestUri, Dictionary<string, string> parameterValuesByKey, CancellationTokenSource cancellationTokenSource)
        {
            // The increment happens before the null-client check, so even that early return relies
            // on the caller's decrement.
            Interlocked.Increment(ref _connectionCount);
            if (CentroHttpClient == null)
            {
                return new OperationResult<HttpContent>(null, InitializationErrorData);
            }

            // Returns the same cancellation ErrorData whatever message is passed.
            var errorHandler = new Func<string, ErrorData>((message) => new ErrorData(OperationCanceledError, ""));

            int retry = NumberOfRetries;
            HttpResponseMessage response = null;
            // The loop waits while more than MaxConnections (10) requests are in flight; the
            // counter was already incremented above, so this caller counts toward the limit. Each
            // pass re-authenticates and then waits 300 ms, outside the count, before checking again.
            for (; _connectionCount > MaxConnections; )
            {
                // Cancellation while throttled surfaces as the OperationCanceledException thrown
                // by the token.
                if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                {
                    var cancellationToken = cancellationTokenSource.Token;
                    cancellationToken.ThrowIfCancellationRequested();
                    return new OperationResult<HttpContent>(null, errorHandler(""));
                }

                try
                {
                    new CancellationTokenSource().CancelAfter(_tooManyAuthenticationRequestsTimeout);
                    if (!(await CheckConnection()))
                    {
                        // A failed re-authentication cancels the caller's token source, so other
                        // work sharing that source stops as well.
                        cancellationTokenSource?.Cancel();
                        return new OperationResult<HttpContent>(null, errorHandler(""));
                    }
                }
                catch (Exception)
                {
                    return new OperationResult<HttpContent>(null, errorHandler(""));
                }
                Interlocked.Decrement(ref _connectionCount);
                await Task.Delay(_authenticationRetryDelay);
                Interlocked.Increment(ref _connectionCount);
            }

            // The parameters are appended once, before the loop, so every attempt sends the same
            // URI.
            requestUri = requestUri.Append(parameterValuesByKey);

            for ( ; ; )
            {
                // A request is sent only when a token source is given; with null, the three passes
                // send nothing and the result is whatever GetFailedResultFromResponseAsync gives
                // for a null response, which is null.
                if (cancellationTokenSource != null)
                {
                    response = await CentroHttpClient.GetAsync(requestUri, HttpCompletionOption.ResponseContentRead, cancellationTokenSource.Token).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        return new OperationResult<HttpContent>(response.Content, new ErrorData());
                    }
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized
                        && !Authenticate(out ErrorData authenticationError, cancellationTokenSource))
                    {
                        return new OperationResult<HttpContent>(null, authenticationError);
                    }
                }
                // Counts attempts: with retry starting at 3, the loop breaks after the third
                // failed response.
                if (--retry <= 0)
                {
                    break;
                }
            }
            return await GetFailedResultFromResponseAsync<HttpContent>(response);
        }
        /// <summary>
        /// Same flow as GetItemFromStreamAsync, but the body must be a JSON array; a failed request
        /// gives a null list instead of an empty one.
        /// </summary>
        protected async Task<OperationResult<List<T>>> GetListFromStreamAsync<T>(Uri requestUri, Dictionary<string, string> parameterValuesByKey, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                var result = await GetContentWithRetryAsync(requestUri, parameterValuesByKey, cancellationTokenSource).ConfigureAwait(false);
                if (result.IsSuccess)
                {
                    using (var stream = await result.ReturnValue.ReadAsStreamAsync())
                    using (var streamReader = new StreamReader(stream))
                    using (var jsonReader = new JsonTextReader(streamReader))
                        return new OperationResult<List<T>>(new JsonSerializer().Deserialize<List<T>>(jsonReader), new ErrorData());
                }
                else
                {
                    return new OperationResult<List<T>>(null, result.ErrorData);
                }
            }
            catch (HttpRequestException hrex)
            {
                return new OperationResult<List<T>>(null, (ErrorData)hrex.InnerException);
            }
            catch (Exception ex)
            {
                return new OperationResult<List<T>>(null, (ErrorData)ex);
            }
            finally
            {
                Interlocked.Decrement(ref _connectionCount);
            }
        }

        /// <summary>
        /// Downloads the response body into filePath, overwriting any existing file. The whole body
        /// is buffered in memory before it is written.
        /// </summary>
        protected async Task<OperationResult<bool>> GetFileFromStreamAsync(Uri requestUri, string filePath, Dictionary<string, string> parameterValuesByKey, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                var result = await GetContentWithRetryAsync(requestUri, parameterValuesByKey, cancellationTokenSource).ConfigureAwait(false);
                if (result.IsSuccess)
                {
                    var fileBytes = ReadStreamAllBytes(await result.ReturnValue.ReadAsStreamAsync());
                    
                    // ZlpIOHelper writes through the long-path helper, so paths longer than the
                    // classic Windows limit still work.
                    ZlpIOHelper.WriteAllBytes(filePath, fileBytes);
                    return new OperationResult<bool>(true, new ErrorData());
                }
                else
                {
                    return new OperationResult<bool>(false, result.ErrorData);
                }
            }
            catch (HttpRequestException hrex)
            {
                return new OperationResult<bool>(false, (ErrorData)hrex.InnerException);
            }
            catch (Exception ex)
            {
                return new OperationResult<bool>(false, (ErrorData)ex);
            }
            finally
            {
                Interlocked.Decrement(ref _connectionCount);
            }
        }

        /// <summary>
        /// DELETE with the same three-attempt, re-authenticate-on-401 rule; it does not count
        /// toward _connectionCount.
        /// </summary>
        protected async Task<OperationResult<bool>> DeleteWithRetryAsync(Uri postUri, CancellationTokenSource cancellationTokenSource)
        {
            if (CentroHttpClient == null)
            {
                return new OperationResult<bool>(false, InitializationErrorData);
            }

            int retry = NumberOfRetries;
            HttpResponseMessage response = null;
            for (; ; )
            {
                try
                {
                    // Any exception from sending, including cancellation, ends the call at once
                    // with no retry.
                    response = await CentroHttpClient.DeleteAsync(postUri, cancellationTokenSource.Token).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    return new OperationResult<bool>(false, (ErrorData)ex);
                }
                if (response.IsSuccessStatusCode)
                {
                    return new OperationResult<bool>(true, new ErrorData());
                }
                // When the 401 re-authentication succeeds, the loop sends the DELETE again.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized
                    && !Authenticate(out ErrorData authenticationError, cancellationTokenSource))
                {
                    return new OperationResult<bool>(false, authenticationError);
                }
                if (--retry <= 0)
                {
                    break;
                }
            }
            return await GetFailedResultFromResponseAsync<bool>(response);
        }

        /// <summary>
        /// Turns a failed response into an error result. It returns null, not a result object, when
        /// there is no response or no content.
        /// </summary>
        protected static async Task<OperationResult<T>> GetFailedResultFromResponseAsync<T>(HttpResponseMessage response)
        {
            if (response?.Content == null)
            {
                return null;
            }
            var jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            ErrorModel error;
            // A JSON body is taken to be the server's error model; anything else is wrapped by
            // hand.
            if (SpinFire.IO.Utilities.JSONUtilities.IsValidJSON(jsonResult))
            { 
                error = JsonConvert.DeserializeObject<ErrorModel>(jsonResult);
            }
            else
            {
                // For a 500 response with an HTML body, this gives ErrorCode 500, the reason
                // phrase as Error, and the HTML kept as StackTrace.
                error = new ErrorModel()
                {
                    ErrorCode = (int)response.StatusCode,
                    Error = response.ReasonPhrase,
                    StackTrace = jsonResult
                };
            }
            return new OperationResult<T>(default(T), new ErrorData(error.ToString(), error.StackTrace));
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Opens the client at once; if that fails, the instance still exists and its requests
        /// return InitializationErrorData.
        /// </summary>
        public CentroManager(string baseAddress, string userName, SecureString password)
        {
            InitCentroConnection(baseAddress, userName, password);
        }

        public bool Authenticate(out ErrorData errorData, CancellationTokenSource cancellationTokenSource = null)
        {
            return Authenticate(out errorData, out _, cancellationTokenSource);
        }

        /// <summary>
        /// Reports through two out values; connectionResult starts as CouldNotConnect and is
        /// overwritten by the client's own result.
        /// </summary>
        public bool Authenticate(out ErrorData errorData, out ConnectionResult connectionResult, CancellationTokenSource cancellationTokenSource = null)
        {
            errorData = default(ErrorData);
            connectionResult = ConnectionResult.CouldNotConnect;

            if (CentroHttpClient == null)
            {
                errorData = InitializationErrorData;
                return false;
            }

            // Authentication is serialized across all instances: while any other call is
            // authenticating, this one polls every 200 ms, blocking its thread.
            for (; _authenticationRequestsCount > 0;)
            {
                if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                {
                    Interlocked.Decrement(ref _authenticationRequestsCount);
                    var cancellationToken = cancellationTokenSource.Token;
                    cancellationToken.ThrowIfCancellationRequested();
                    connectionResult = ConnectionResult.Canceled;
                    return false;
                }
                Thread.Sleep(200);
            }

            // Marks this call as in progress so that concurrent callers, including the 401
            // handlers in the retry loops, wait instead of requesting tokens in parallel.
            Interlocked.Increment(ref _authenticationRequestsCount);
            bool result = false;
            try
            {
                // The client obtains the token with the stored user name and password; the result
                // and error details come from it.
                result = CentroHttpClient.GetAuthenticationToken(_username, _password, out errorData, out connectionResult, cancellationTokenSource);
            }
            catch (Exception e)
            {
                // An exception becomes ErrorData, and the method returns false.
                errorData = (ErrorData)e;
            }
            finally
            {
                // Always released, so one failing authentication cannot block the others forever.
                Interlocked.Decrement(ref _authenticationRequestsCount);
            }

            return result;
        }

        /// <summary>
        /// Resets the cached connection id and credentials, then opens a new client. Calling it
        /// again replaces the current client reference.
        /// </summary>
        public void InitCentroConnection(string baseAddress, string userName, SecureString password)
        {
            _connectionId = null;
            Username = userName;
            Password = password;
            ErrorData error = default(ErrorData);
            // The address "/" leaves the client null with a default error, so later requests fail
            // with that default InitializationErrorData.
            if (baseAddress != "/")
            {
                CentroHttpClient = SpinFire.IO.Centro.Net.Http.CentroHttpClient.Open(baseAddress, out error);
            }
            InitializationErrorData = error;
        }

        /// <summary>
        /// Safe to call repeatedly: the null-conditional close and the null assignment make later
        /// calls no-ops.
        /// </summary>
        public void ReleaseHttpClient()
        {
            CentroHttpClient?.Close();
            CentroHttpClient = null;
        }

        /// <summary>
        /// Builds and caches a connection id, which needs an open client because BaseAddress is
        /// read directly.
        /// </summary>
        public async Task<string> GetCentroConnectionIdAsync()
        {
            if(!string.IsNullOrEmpty(_connectionId))
            {
                return _connectionId;
            }

            string hostName = await GetHostNameOrUseCurrent(CentroHttpClient.BaseAddress.Host, _getHostEntryTimeout);
            // The id is the string hash of the resolved host name plus the URL path, or of the
            // whole URL when no host name came back.
            _connectionId = !string.IsNullOrEmpty(hostName) ? (hostName + URL.AbsolutePath).GetHashCode().ToString() : URL.ToString().GetHashCode().ToString();

            return _connectionId;
        }

        public Task<OperationResult<TenantInfoModel>> GetTenantInfo(CancellationTokenSource cancellationTokenSource)
        {
            return GetItemFromStreamAsync<TenantInfoModel>(new Uri("api/tenantInfo", UriKind.Relative), null, cancellationTokenSource);
        }

        /// <summary>
        /// Turns a public file URI into its metadata endpoint and blocks until the response
        /// arrives. For example, "catalog/resource/123/file" becomes
        /// "api/catalog/resource/123/file", and removing "/file" gives "api/catalog/resource/123".
        /// </summary>
        public OperationResult<ResourceFileInfoModel> CheckCentroFile(Uri publicUri)
        {
            string urlName = publicUri.ToString();
            string apiFolderPrefix = "api/";

            if (!urlName.StartsWith(apiFolderPrefix))
            {
                urlName = apiFolderPrefix + urlName;
            }

            // Replace removes every occurrence of "/file", not only the trailing one.
            return GetResourceVersion(new Uri(urlName.Replace("/file", string.Empty), UriKind.Relative), new CancellationTokenSource()).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public OperationResult<CatalogPartModel> GetPartItemByResourceVersionKey(string resourceVersionKey)
        {
            // Running the async overload on a pool thread keeps its continuations off the caller's
            // synchronization context while the caller blocks on GetResult.
            var result = Task.Run(() => GetPartItemByResourceVersionKey(resourceVersionKey, new CancellationTokenSource()));
            return result.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Chooses the side file that stores the remote id. With key "R1" and file "C:\d\part.stp",
        /// the candidates are "C:\d\R1.CentroId" and "C:\d\part.stp.CentroId".
        /// </summary>
        public static string GetCentroIdFilePath(string resourceKey, string filePath, bool isRead)
        {
            var partKeyIdFilePath = ZlpPathHelper.Combine(ZlpPathHelper.GetDirectoryPathNameFromFilePath(filePath), resourceKey + ".CentroId");
            var filePathForFile = filePath + ".CentroId";

            // When reading, the key-based file wins, then the per-file one; if neither exists, or
            // when writing, the key-based path is returned.
            if (isRead)
            {
                if (ZlpIOHelper.FileExists(partKeyIdFilePath))
                {
                    return partKeyIdFilePath;
                }
                else if (ZlpIOHelper.FileExists(filePathForFile))
                {
                    return filePathForFile;
                }
            }

            return partKeyIdFilePath;
        }

        /// <summary>
        /// Idempotent: a value that already has the prefix is returned unchanged, so
        /// "ResourceFileInfo/abc" stays as it is.
        /// </summary>
        public static string GetResourceVersionId(string resourceVersionKey)
        {
            return resourceVersionKey.StartsWith(ResourceVersionIdPrefix) ? resourceVersionKey : ResourceVersionIdPrefix + resourceVersionKey;
        }

        /// <summary>
        /// Inverse of GetResourceVersionId: "ResourceFileInfo/abc" gives "abc", and a bare key
        /// passes through.
        /// </summary>
        public static string GetResourceVersionKey(string resourceVersionId)
        {
            return resourceVersionId.StartsWith(ResourceVersionIdPrefix) ? resourceVersionId.Substring(ResourceVersionIdPrefix.Length) : resourceVersionId;
        }

        /// <summary>
        /// Uses a throwaway manager that is disposed once the synchronous check has finished.
        /// </summary>
        public static OperationResult<ResourceFileInfoModel> CheckCentroFile(string centroBaseAddress, string centroUserName, SecureString centroPassword, Uri publicUri)
        {
            using (var centroManager = new CentroManager(centroBaseAddress, centroUserName, centroPassword))
            {
                return centroManager.CheckCentroFile(publicUri);
            }
        }

        /// <summary>
        /// Checks access with one temporary manager, then downloads with a second one using the key
        /// from the metadata. Any collected error message turns the result into DownloadFileError.
        /// </summary>
        public static async Task<DownloadResult> DownloadCentroFileAsync(string centroBaseAddress, string centroUserName, SecureString centroPassword, Uri publicUri, string destinationFolder)
        {
            var resource = CheckCentroFile(centroBaseAddress, centroUserName, centroPassword, publicUri);
            if (!resource.IsSuccess || resource.ReturnValue?.Filename == null)
            {
                return new DownloadResult(IOStatus.DownloadFileError, null, null, $"Resource access denied or not found: {publicUri}{Environment.NewLine}{resource.ErrorData.Message}");
            }

            using (var centroManager = new CentroManager(centroBaseAddress, centroUserName, centroPassword))
            {
                List<string> errorMessages = new List<string>();
                var filePath = await DownloadCentroResourceAsync(centroManager, resource.ReturnValue.Key, destinationFolder, errorMessages);
                // DownloadCentroResourceAsync can return a path even after a failed download, so
                // the error list decides the outcome rather than the path alone.
                if (filePath == null || errorMessages.Count > 0)
                {
                    return new DownloadResult(IOStatus.DownloadFileError, string.Empty, string.Join(Environment.NewLine, errorMessages), $"Could not download the resource: {publicUri}");
                }
                return new DownloadResult(IOStatus.NoError, filePath, null, null);
            }
        }

        /// <summary>
        /// Fetches metadata, validates the file name, then downloads into destinationFolder. Errors
        /// are added to errorMessages instead of being thrown, and null is returned only when no
        /// target path was chosen.
        /// </summary>
        public static async Task<string> DownloadCentroResourceAsync(CentroManager centroManager, string resourceId, string destinationFolder, List<string> errorMessages)
        {
            string downloadedFilePath = null;

            try
            {
                var resourceResult = await centroManager.GetResourceVersion(resourceId, new CancellationTokenSource()).ConfigureAwait(false);
                if (!resourceResult.IsSuccess ||
                    resourceResult.ReturnValue?.Filename == null)
                {
                    errorMessages.Add("Resource access denied or not found: " + resourceId + Environment.NewLine + resourceResult.ErrorData.Message);
                    return null;
                }

                // Creates the folder first so that both the path check and the later file write
                // have a real directory.
                if (!Directory.Exists(destinationFolder))
                {
                    Directory.CreateDirectory(destinationFolder);
                }
                var candidateFilePath = Path.Combine(destinationFolder, resourceResult.ReturnValue.Filename);
                // A server-supplied file name with ".." or a rooted path is refused before
                // anything is written.
                if (!IsPathInsideFolder(candidateFilePath, destinationFolder))
                {
                    errorMessages.Add("Invalid resource file name: " + resourceResult.ReturnValue.Filename);
                    return null;
                }
                downloadedFilePath = candidateFilePath;

                var rcsResult = await centroManager.DownloadResourceByVersion(resourceId, downloadedFilePath, new CancellationTokenSource());
                if (!rcsResult.IsSuccess)
                {
                    errorMessages.Add("Resource couldn't be downloaded: " + resourceId + Environment.NewLine + rcsResult.ErrorData.Message);
                }
                else if (!File.Exists(downloadedFilePath))
                {
                    errorMessages.Add("File couldn't be saved: " + downloadedFilePath);
                }
            }
            catch (OperationCanceledException oex)
            {
                errorMessages.Add("Download operation was canceled: " + oex.Message);
            }
            catch (Exception ex)
            {
                errorMessages.Add("An error has occurred while downloading: " + ex.Message);
            }
            return downloadedFilePath;
        }

        /// <summary>
        /// Plain concatenation, so baseAddress must end with "/". For a base "B" and part "P1",
        /// this gives "Bapi/auth/cookie?redirectUrl=Bcomments/CatalogPart/P1#/home?tab=1".
        /// </summary>
        public static string GetCommentsRequestString(string baseAddress, string partKey)
        {
            return baseAddress + "api/auth/cookie?redirectUrl=" + baseAddress + "comments/CatalogPart/" + partKey + "#/home?tab=1";
        }

        #region Centro Commands

        /// <summary>
        /// Keys are inserted into the relative URI as given, without escaping; relative URIs
        /// resolve against the client's base address.
        /// </summary>
        public Task<OperationResult<CatalogPartModel>> GetPartItemByResourceVersionKey(string resourceVersionKey, CancellationTokenSource cancellationTokenSource)
        {
            return GetItemFromStreamAsync<CatalogPartModel>(new Uri("api/catalog/resource/" + resourceVersionKey + "/part/", UriKind.Relative), null, cancellationTokenSource);
        }

        public Task<OperationResult<CatalogPartProjectsAccessModel>> GetProjectsAccess(string partKey, CancellationTokenSource cancellationTokenSource)
        {
            return GetItemFromStreamAsync<CatalogPartProjectsAccessModel>(new Uri("api/catalog/part/" + partKey + "/projects-access", UriKind.Relative), null, cancellationTokenSource);
        }

        public Task<OperationResult<List<ProjectModel>>> GetProjects(string partKey, CancellationTokenSource cancellationTokenSource)
        {
            // Uses the single-item reader with a List type, which deserializes the same JSON array
            // that GetListFromStreamAsync would.
            return GetItemFromStreamAsync<List<ProjectModel>>(new Uri("api/catalog/part/" + partKey + "/projects", UriKind.Relative), null, cancellationTokenSource);
        }

        public Task<OperationResult<List<ProjectModel>>> GetProjects(CancellationTokenSource cancellationTokenSource)
        {
            return GetListFromStreamAsync<ProjectModel>(new Uri("api/catalog/project", UriKind.Relative), new Dictionary<string, string> { { "includeLastPartAddedDate", "true" } }, cancellationTokenSource);
        }

        public Task<OperationResult<CurrentUserPropertiesModel>> GetCurrentUserProperties(CancellationTokenSource cancellationTokenSource)
        {
            return GetItemFromStreamAsync<CurrentUserPropertiesModel>(new Uri("api/user/current/properties", UriKind.Relative), null, cancellationTokenSource);
        }

        public Task<OperationResult<bool>> DownloadResourceByKey(string partKey, string resourceKey, string filePath, CancellationTokenSource cancellationTokenSource)
        {
            // asInlineContent=false is appended as a query parameter on every download.
            return GetFileFromStreamAsync(new Uri("api/catalog/part/" + partKey + "/resource/bykey/" + resourceKey + "/file", UriKind.Relative), filePath, new Dictionary<string, string> { { "asInlineContent", "false" } }, cancellationTokenSource);
        }

        public Task<OperationResult<bool>> DownloadResourceByVersion(string version, string filePath, CancellationTokenSource cancellationTokenSource)
        {
            return GetFileFromStreamAsync(new Uri("api/catalog/resource/" + version + "/file", UriKind.Relative), filePath, new Dictionary<string, string> { { "asInlineContent", "false" } }, cancellationTokenSource);
        }


        public Task<OperationResult<ResourceFileInfoModel>> GetResourceVersion(string resourceKey, CancellationTokenSource cancellationTokenSource)
        {
            return GetResourceVersion(new Uri("api/catalog/resource/" + resourceKey, UriKind.Relative), cancellationTokenSource);
        }

        public Task<OperationResult<ResourceFileInfoModel>> GetResourceVersion(Uri publicResourceUri, CancellationTokenSource cancellationTokenSource)
        {
            return GetItemFromStreamAsync<ResourceFileInfoModel>(publicResourceUri, null, cancellationTokenSource);
        }

        public Task<OperationResult<CommentsCountModel>> GetCommentsCount(string partKey, CancellationTokenSource cancellationTokenSource)
        {
            // The part key goes straight into the query string without URL encoding.
            return GetItemFromStreamAsync<CommentsCountModel>(new Uri("api/comment/partTotalComments?partKey=" + partKey, UriKind.Relative), null, cancellationTokenSource);
        }

        public async Task<OperationResult<List<TopLevelCommentModel>>> GetTopLevelCommentsAsync(string resourceKey, CancellationTokenSource cancellationTokenSource)
        {
            // %2F is the percent-encoded "/", so the target id matches ResourceVersionIdPrefix
            // plus the key.
            return await GetListFromStreamAsync<TopLevelCommentModel>(new Uri($"api/comment/topLevelComments?targetId=ResourceFileInfo%2F{resourceKey}", UriKind.Relative), null, cancellationTokenSource);
        }

        public async Task<OperationResult<AddCommentResultModel>> AddRootCommentAsync(string resourceVersionKey, string message, CancellationTokenSource cancellationTokenSource)
        {
            // A root comment targets the version id, which is the prefix plus the key, for example
            // "ResourceFileInfo/abc".
            string targetId = ResourceVersionIdPrefix + resourceVersionKey;
            return await PostWithRetryAsync<AddCommentResultModel>(
                new Uri($"api/comment/", UriKind.Relative),
                new Dictionary<string, string>
                {
                    { "TargetId", targetId },
                    { "Message", message }
                },
                cancellationTokenSource).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes through DeleteWithRetryAsync, so a 401 is retried after re-authentication.
        /// </summary>
        public async Task<OperationResult<bool>> DeleteCommentAsync(string commentKey, CancellationTokenSource cancellationTokenSource)
        {
            var targetId = new Uri($"api/comment/{commentKey}", UriKind.Relative);
            return await DeleteWithRetryAsync(targetId, cancellationTokenSource);
        }

        /// <summary>
        /// Get the full resource version info, including the resource key
        /// </summary>
        /// <param name="resourceVersionKey"></param>
        /// <param name="cancellationTokenSource"></param>
        /// <returns></returns>
        public Task<OperationResult<DataDocContainerModel<ResourceFileInfoModel>>> GetResourceVersionInfo(string resourceVersionKey, CancellationTokenSource cancellationTokenSource)
        {
            // The version key travels as a query parameter; the returned container's Key is the
            // resource anchor key used by GetVersionHistory.
            return GetItemFromStreamAsync<DataDocContainerModel<ResourceFileInfoModel>>(new Uri("api/catalog/resource/datadoc", UriKind.Relative), new Dictionary<string, string> { { "resourceVersionKey", resourceVersionKey } }, cancellationTokenSource);
        }

        public Task<OperationResult<List<DataDocVersionSummaryModel>>> GetVersionHistory(string resourceAnchorKey, CancellationTokenSource cancellationTokenSource)
        {
            return GetListFromStreamAsync<DataDocVersionSummaryModel>(new Uri($"api/catalog/resource/{resourceAnchorKey}/versions/summary", UriKind.Relative), null, cancellationTokenSource);
        }

        /// <summary>
        /// Runs synchronously despite the Task signature: Authenticate blocks, and the result is
        /// wrapped in a completed task.
        /// </summary>
        public Task<bool> CheckConnection()
        {
            var cancellationTokenSource = new CancellationTokenSource();
            // Bounds the authentication, including any wait behind other callers, to five minutes.
            cancellationTokenSource.CancelAfter(_tooManyAuthenticationRequestsTimeout);

            if (!this.Authenticate(out ErrorData authenticationError, cancellationTokenSource))
            {
                // Stores the failure so that later callers see why the connection is unusable.
                InitializationErrorData = new ErrorData(authenticationError.Message, "");
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Gets the latest or working version of the resource. Returns a DataDocVersionSummaryModel for the resource version that contains all of the metadata.
        /// </summary>
        /// <param name="resourceVersionKey"></param>
        /// <param name="cancellationTokenSource"></param>
        /// <returns>DataDocVersionSummaryModel for the resource version that contains all of the metadata</returns>
        public async Task<OperationResult<DataDocVersionSummaryModel>> GetLatestResourceVersionAsync(string resourceVersionKey, CancellationTokenSource cancellationTokenSource)
        {
            // The HTTP calls use fresh token sources; the caller's token is only checked between
            // the two requests.
            var resourceInfo = await this.GetResourceVersionInfo(resourceVersionKey, new CancellationTokenSource());
            if (!resourceInfo.IsSuccess)
            {
                return new OperationResult<DataDocVersionSummaryModel>(null, resourceInfo.ErrorData);
            }

            var cancellationToken = cancellationTokenSource.Token;
            cancellationToken.ThrowIfCancellationRequested();

            var resourceAnchorKey = resourceInfo.ReturnValue.Key;
            var historyResult = await this.GetVersionHistory(resourceAnchorKey, new CancellationTokenSource());
            if (!historyResult.IsSuccess)
            {
                return new OperationResult<DataDocVersionSummaryModel>(null, historyResult.ErrorData);
            }

            cancellationToken = cancellationTokenSource.Token;
            cancellationToken.ThrowIfCancellationRequested();

            var history = historyResult.ReturnValue;
            // Takes the last entry of the history list as the latest; an empty list gives null
            // with a success result.
            var latestVersion = history.LastOrDefault();
            return new OperationResult<DataDocVersionSummaryModel>(latestVersion, new ErrorData());

        }

        /// <summary>
        /// Gets the full resource version history
        /// </summary>
        /// <param name="resourceVersionKey"></param>
        /// <param name="cancellationTokenSource"></param>
        /// <returns></returns>
        public async Task<OperationResult<List<DataDocVersionSummaryModel>>> GetResourceVersionHistoryAsync(string resourceVersionKey, CancellationTokenSource cancellationTokenSource)
        {
            // Same two-step lookup as GetLatestResourceVersionAsync, but it returns the whole
            // list.
            var resourceInfo = await this.GetResourceVersionInfo(resourceVersionKey, new CancellationTokenSource());
            if (!resourceInfo.IsSuccess)
            {
                return new OperationResult<List<DataDocVersionSummaryModel>>(null, resourceInfo.ErrorData);
            }

            var cancellationToken = cancellationTokenSource.Token;
            cancellationToken.ThrowIfCancellationRequested();

            var resourceAnchorKey = resourceInfo.ReturnValue.Key;
            var historyResult = await this.GetVersionHistory(resourceAnchorKey, new CancellationTokenSource());
            if (!historyResult.IsSuccess)
            {
                return new OperationResult<List<DataDocVersionSummaryModel>>(null, historyResult.ErrorData);
            }

            cancellationToken = cancellationTokenSource.Token;
            cancellationToken.ThrowIfCancellationRequested();

            var history = historyResult.ReturnValue;
            return new OperationResult<List<DataDocVersionSummaryModel>>(history, new ErrorData());
        }

        /// <summary>
        /// Resolves the anchor key for a version key with one datadoc request; no cancellation is
        /// possible.
        /// </summary>
        public async Task<OperationResult<string>> GetResourceKeyAsync(string resourceVersionKey)
        {
            var resourceInfo = await GetResourceVersionInfo(resourceVersionKey, new CancellationTokenSource());
            if (!resourceInfo.IsSuccess)
            {
                return new OperationResult<string>(null, resourceInfo.ErrorData);
            }

            return new OperationResult<string>(resourceInfo.ReturnValue.Key, new ErrorData());
        }

        #endregion

        #endregion

        /// <summary>
        /// Returns null when there is no client; otherwise returns the current Authorization header
        /// as text.
        /// </summary>
        public string GetAuthenticationTokenString()
        {
            return CentroHttpClient?.DefaultRequestHeaders.Authorization.ToString();
        }

        /// <summary>
        /// URL is used as text, so with a base "B/" and part "P1" the link is "B/Catalog#/part/P1".
        /// </summary>
        public string GetPartCentroLink(string partKey)
        {
            return $"{URL}Catalog#/part/{partKey}";
        }

        public override bool Equals(object compareObject)
        {
            var compareCentroManager = compareObject as CentroManager;
            if (compareCentroManager == null)
            {
                return false;
            }

            // Two managers are equal when the URL, the plain-text password and the user name all
            // match.
            return URL.Equals(compareCentroManager.URL) && compareCentroManager._password.ToInsecureString() == this._password.ToInsecureString() && compareCentroManager._username.Equals(this._username);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Optionally saves the configuration through CentroConfigurationUtilities, passing the
        /// URL, the user name, an empty string and _keepLoggedIn. It then drops the client.
        /// </summary>
        public void Logout(out string error, out string errorMessage, bool updateConfiguration = true)
        {
            error = null;
            errorMessage = null;
            if (updateConfiguration)
            {
                CentroConfigurationUtilities.UpdateConfiguration(URL?.OriginalString, _username, string.Empty, _keepLoggedIn, out error, out errorMessage);
            }

            ReleaseHttpClient();
            // After logout, every request method returns this CouldNotAuthenticate error through
            // its null-client check.
            InitializationErrorData = new ErrorData(ConnectionResult.CouldNotAuthenticate.ToString(), "");
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released the client, so finalization is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
