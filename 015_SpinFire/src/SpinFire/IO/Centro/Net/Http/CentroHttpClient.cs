/*
 * Shares one HTTP client per validated server address and counts how often each client has been
 * opened. Open reuses a client from a static dictionary or creates one, and raises its count.
 * Close lowers the count and disposes the client on the last call. Both run under a named mutex,
 * so the dictionary and the counts change for one caller at a time. GetAuthenticationToken puts
 * the fetched token on the shared default headers.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Collections.Generic;

using Newtonsoft.Json;

using SpinFire.Core.Diagnostics;
using SpinFire.IO.Centro.Models;
using SpinFire.IO.Utilities;

namespace SpinFire.IO.Centro.Net.Http
{
    public sealed class CentroHttpClient : HttpClient
    {
        /// <summary>
        /// If the mutex isn't acquired within 2000 ms, Open returns null with empty error data, and
        /// Close does nothing, so the open count stays unchanged.
        /// </summary>
        private static readonly Int32 mutexWaitInMilliseconds = 2000;
        private static readonly String clientMutexKey = "SpinFireClientOperationMutex";
        /// <summary>
        /// Static initializers run in order, and this field is still null here, so OpenMutex goes
        /// on to open or create the mutex. Any failure surfaces as a TypeInitializationException on
        /// first use of the class.
        /// </summary>
        static Mutex clientOperationMutex = OpenMutex();
        private static Dictionary<Uri, CentroHttpClient> sClients = new Dictionary<Uri, CentroHttpClient>();
        private Int32 mNumOpens = 0;

        public enum ConnectionResult
        {
            Success,
            CouldNotConnect,
            CouldNotAuthenticate,
            Canceled,
            Cancelled = Canceled,
            AuthenticationError = CouldNotAuthenticate,
            ConnectionError = CouldNotConnect,
            Error = CouldNotConnect
        }

        /// <summary>
        /// Opens the mutex used for accessing and changing the httpClients state. 
        /// </summary>
        /// <returns> the opened mutex. </returns>
        internal static Mutex OpenMutex()
        {
            if (clientOperationMutex != null)
            {
                return clientOperationMutex;
            }
            try
            {
                // When no mutex of this name exists yet, the handler below creates one with a rule
                // granting the Everyone SID full control, so processes running under other
                // accounts can open it too.
                clientOperationMutex = Mutex.OpenExisting(clientMutexKey);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                MutexSecurity security = new MutexSecurity();
                security.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow));
                clientOperationMutex = new Mutex(false, clientMutexKey, out Boolean existingMutexCreated, security);
            }
            catch (Exception e)
            {
                throw new Exception("Cannot create or open the client operation mutex.", e);
            }
            return clientOperationMutex;
        }

        internal static CentroHttpClient Open(String serverAddress, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            CentroHttpClient centroHttpClient = null;
            if (clientOperationMutex?.WaitOne(mutexWaitInMilliseconds) ?? false)
            {
                try
                {
                    // When validation fails, the raw address is still used and the result name
                    // goes into errorData, so the caller can receive both a client and an error. A
                    // malformed raw address makes new Uri throw, which lands in the catch and
                    // returns null.
                    ArangoHostValidationManager.Result validationResult = ArangoHostValidationManager.Validate(serverAddress, out string validatedServerAddress);
                    Uri validatedUri;
                    if (validationResult != ArangoHostValidationManager.Result.Success)
                    {
                        validatedUri = new Uri(serverAddress);
                        errorData = new ErrorData(validationResult.ToString(), "");
                    }
                    else
                    {
                        validatedUri = new Uri(validatedServerAddress);
                    }
                    // Clients are keyed by their BaseAddress Uri, so Open calls with equal
                    // addresses share one instance and one open count.
                    sClients.TryGetValue(validatedUri, out centroHttpClient);
                    if(centroHttpClient == null)
                    {
                        centroHttpClient = new CentroHttpClient(validatedUri);
                        sClients[centroHttpClient.BaseAddress] = centroHttpClient;
                    }
                    centroHttpClient.mNumOpens++;
                    return centroHttpClient;
                }
                catch (Exception e)
                {
                    errorData = e;
                }
                finally
                {
                    clientOperationMutex?.ReleaseMutex();
                }
            }
            return centroHttpClient;
        }

        public void Close() 
        {
            if (clientOperationMutex?.WaitOne(mutexWaitInMilliseconds) ?? false)
            {
                try
                {
                    // Only the last Close tears the client down. For example, after two opens the
                    // first Close takes the count from 2 to 1 and returns.
                    if (--mNumOpens > 0) { return; }
                    // The entry is removed before disposal, so a later Open builds a fresh client
                    // instead of handing out the disposed one.
                    sClients.Remove(BaseAddress);
                    CancelPendingRequests();
                    Dispose();
                }
                finally
                {
                    clientOperationMutex?.ReleaseMutex();
                }
            }
        }

        public bool GetAuthenticationToken(String userName, SecureString password, out ErrorData errorData, 
                                                out ConnectionResult connectionResult,
                                                    CancellationTokenSource cancellationTokenSource = null)
        {
            errorData = default(ErrorData);

            try
            {
                CancellationToken cancellationToken = cancellationTokenSource?.Token ?? CancellationToken.None;

                // form content, with the password taken from the SecureString object
                Dictionary<string, string> content = new Dictionary<string, string> {
                                   { "username", userName },
                                   { "password", SecureStringUtilities.SecureStringToString(password)},
                                   { "grant_type", "password" }
                };

                HttpResponseMessage response = PostAsync(new Uri("token", UriKind.Relative 
                                                    ), new FormUrlEncodedContent(content), cancellationToken).GetAwaiter().GetResult();

                if (response.IsSuccessStatusCode)
                {
                    var data = response.Content.ReadAsStringAsync().Result;
                    var tokenModel = JsonConvert.DeserializeObject<TokenModel>(data);
                    DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenModel.Type, tokenModel.Token);
                    connectionResult = ConnectionResult.Success;
                    return true;
                }
                String actualResponse = response.Content.ReadAsStringAsync().Result;
                // A failure body that parses into an ErrorModel counts as an authentication
                // failure. Anything else falls through and is reported as a connection failure
                // carrying the reason phrase and status code, such as "Not Found (404)".
                if (JSONUtilities.IsValidJSON(actualResponse))
                {
                    ErrorModel serverErrorData = JsonConvert.DeserializeObject<ErrorModel>(actualResponse);

                    if (serverErrorData != null)
                    {
                        errorData = new ErrorData(serverErrorData.ToString(), serverErrorData.StackTrace);
                        connectionResult = ConnectionResult.CouldNotAuthenticate;
                        return false;
                    }
                }
                errorData = new ErrorData(String.Format("{0} ({1})", response.ReasonPhrase, (Int32)response.StatusCode), "");
            }
            catch (HttpRequestException hre)
            {
                errorData = hre.InnerException;
            }
            catch (Exception e)
            {
                errorData = e;
            }
            connectionResult = ConnectionResult.CouldNotConnect;
            return false;
        }

        /// <summary>
        /// The constructor is private, so Open is the only way to get an instance; every request
        /// from it asks for JSON.
        /// </summary>
        private CentroHttpClient(Uri serverAddress) 
        {
            DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            BaseAddress = serverAddress;
        }
    }
}
