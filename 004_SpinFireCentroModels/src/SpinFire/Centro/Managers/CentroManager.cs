/*
 * Sends a client's part, resource, checkout, favorite and search requests to a catalog web API and
 * wraps every outcome in an OperationResult, so callers get a value or error data instead of an
 * exception. Public methods build relative URIs from part, resource or search keys and pass them
 * to a few helpers: a form POST, a JSON POST that returns a list, a multipart file upload, and GET
 * helpers that deserialize JSON. The POST helpers make up to three attempts and call Authenticate
 * again when the server answers 401. Shared state is CentroHttpClient, the InitializationErrorData
 * set by the parameterless constructor, and a _connectionCount counter that the file upload uses
 * to hold back new uploads.
 */
namespace SpinFire.Centro.Managers {
    using Core.Diagnostics;
    using IO.Managers;
    using IO.Utilities;
    using IO.Centro.Models.Configuration;
    using Models.Catalog;
    using Models.Search;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using ZetaLongPaths;

    public sealed partial class CentroManager : IO.Managers.CentroManager {
        /// <summary>
        /// Every multipart upload in PostFileWithRetryAsync uses this fixed boundary instead of one
        /// generated per request.
        /// </summary>
        private const string FormBoundary = "FormBoundary-aADHwyejgFhwep";
        #region Fields

        /// <summary>
        /// These endpoints are relative, so HttpClient resolves them against the client's base
        /// address, and each is built once and shared by every call.
        /// </summary>
        private static readonly Uri AdvancedSearchUri = new Uri("api/catalog/part/advanced-search",
            UriKind.Relative);

        private static readonly Uri PopularPartsUri = new Uri("api/catalog/part/popular-parts", UriKind.Relative);

        private static readonly Uri QuickSearchUri = new Uri("api/catalog/part/quick-search",
            UriKind.Relative);

        private static readonly Uri RecentlyAddedPartsUri = new Uri("api/catalog/part/recently-added",
            UriKind.Relative);

        private static readonly Uri UserViewedUri = new Uri("api/catalog/part/user-viewed", UriKind.Relative);

        #endregion

        #region Properties

        /// <summary>
        /// Only the parameterless constructor sets this, copying it from the loaded configuration
        /// settings.
        /// </summary>
        public bool KeepLoggedIn {
            get {
                return _keepLoggedIn;
            }
            set {
                _keepLoggedIn = value;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Uses explicit connection details; settings are not loaded and KeepLoggedIn is not set
        /// from configuration here.
        /// </summary>
        public CentroManager(string url, string userName, System.Security.SecureString password)
            : base(url, userName, password) {

        }
        /// <summary>
        /// InitializationErrorData is cleared first, so a manager whose settings load succeeds
        /// reports no initialization error.
        /// </summary>
        public CentroManager() {
            InitializationErrorData = default(ErrorData);

            // On failure the constructor returns before InitCentroConnection. The recorded error
            // is what PostWithRetryAsync, PostWithRetryReturnListAsync and PostFileWithRetryAsync
            // return when CentroHttpClient is null.
            if (!CentroConfigurationUtilities.LoadSettings(
                out ConfigSettingsModel configSettings, out string errorValue)) {
                InitializationErrorData = new ErrorData("CentroSettingsMissingError", errorValue);
                return;
            }

            KeepLoggedIn = configSettings.KeepLoggedIn;
            // Reached only when the settings loaded, so configSettings is filled in here.
            InitCentroConnection(configSettings.URL, configSettings.UserName,
                SecureString.Decrypt(SecureString.FromString(configSettings.Password)));
        }

        #endregion Constructors

        #region Methods

        #region Assets Related Methods

        /// <summary>
        /// Posts form-encoded parameters and reports only whether the server accepted them; no
        /// response body is read on success.
        /// </summary>
        async private Task<IO.Centro.Results.OperationResult<bool>> PostWithRetryAsync(Uri uri,
          Dictionary<string, string> parameters, CancellationTokenSource cts) {
            // Returns the constructor's error data instead of throwing when there is no client to
            // send with.
            if (CentroHttpClient == null) {
                return new IO.Centro.Results.OperationResult<bool>(false, InitializationErrorData);
            }
            // The do/while with --retries allows three sends: 3 becomes 2 after the first and 1
            // after the second, and the condition fails after the third. A non-success status
            // other than 401 is also retried.
            int retries = 3;
            HttpResponseMessage result;
            do {
                // A null dictionary becomes an empty one, so a request with no parameters still
                // sends an empty form body.
                if (parameters == null) {
                    parameters = new Dictionary<string, string>();
                }

                var postContent = new FormUrlEncodedContent(parameters);
                try {
                    result = await CentroHttpClient.PostAsync(uri, postContent, cts.Token).ConfigureAwait(false);
                }
                catch (Exception exception) {
                    // An exception from the send ends the method at once with that exception; only
                    // non-success responses are retried.
                    return new IO.Centro.Results.OperationResult<bool>(false, exception);
                }
                if (result.IsSuccessStatusCode) {
                    return new IO.Centro.Results.OperationResult<bool>(true);
                }
                // On 401 the loop retries only if Authenticate succeeds; a failed login returns
                // its error data right away, skipping the remaining attempts.
                if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized &&
                    !Authenticate(out ErrorData errorData, cts)) {
                    return new IO.Centro.Results.OperationResult<bool>(false, errorData);
                }
            } while (--retries > 0);

            // Reached after three non-success responses; the failure is built from the last
            // response received.
            return await GetFailedResultFromResponseAsync<bool>(result);
        }

        /// <summary>
        /// Sends objectToPost as a JSON body and deserializes a successful response as
        /// List&lt;T&gt;, with the same three-attempt and re-authenticate rules as
        /// PostWithRetryAsync.
        /// </summary>
        async private Task<IO.Centro.Results.OperationResult<List<T>>> PostWithRetryReturnListAsync<T>(
            Uri uri, object objectToPost, CancellationTokenSource cts) {
            if (CentroHttpClient == null) {
                return new IO.Centro.Results.OperationResult<List<T>>(null, InitializationErrorData);
            }
            HttpResponseMessage result = null;
            int retries = 3;
            Stream jsonResponseStream = null;
            try {
                // With TypeNameHandling.Auto, nested values whose runtime type differs from the
                // declared member type get a $type entry, and dates go through
                // UnixDateTimeConverter. The response is read later with a plain JsonSerializer,
                // which has neither setting.
                var settings = new JsonSerializerSettings {
                    TypeNameHandling = TypeNameHandling.Auto
                };
                settings.Converters.Add(new IO.Centro.Converters.UnixDateTimeConverter());
                var jsonString = JsonConvert.SerializeObject(objectToPost, settings);
                // The body is serialized once, and a fresh content object is built for every
                // attempt.
                HttpContent _httpContent = null;
                // The increment here is paired with the decrement in the finally block, so the
                // count falls back on every exit path, including returns from inside the loop.
                Interlocked.Increment(ref _connectionCount);

                do {
                    _httpContent = new StringContent(jsonString, System.Text.Encoding.UTF8, "application/json");
                    result = await CentroHttpClient.PostAsync(uri, _httpContent, cts.Token).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode) {
                        // After the stream is handed to the reader, the local is set to null. The
                        // using block's reader then closes the stream, and the finally block does
                        // not dispose it a second time.
                        jsonResponseStream = await result.Content.ReadAsStreamAsync();
                        using (var reader = new JsonTextReader(new StreamReader(jsonResponseStream))) {
                            jsonResponseStream = null;
                            return new IO.Centro.Results.OperationResult<List<T>>(
                                new JsonSerializer().Deserialize<List<T>>(reader));
                        }
                    }
                    if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized &&
                        !Authenticate(out ErrorData errorData, cts)) {
                        return new IO.Centro.Results.OperationResult<List<T>>(null, errorData);
                    }
                } while (--retries > 0);
                _httpContent = null;
            }
            catch (Exception exception) {
                // Any exception, from serialization, sending or deserialization, becomes a failed
                // result with a null list.
                return new IO.Centro.Results.OperationResult<List<T>>(null, exception);
            }
            finally {
                jsonResponseStream?.Dispose();
                Interlocked.Decrement(ref _connectionCount);
            }
            // Only reached when all three attempts returned a non-success status without throwing.
            return await GetFailedResultFromResponseAsync<List<T>>(result);
        }

        /// <summary>
        /// Fetches through GetContentWithRetryAsync and deserializes the body as a single T. On
        /// failure it returns default(T) with the error data from the fetch or from the caught
        /// exception.
        /// </summary>
        async private Task<IO.Centro.Results.OperationResult<T>> GetResultFromControllerAsync<T>(
            Uri uri, Dictionary<string, string> dictionaryOfParameters,
             CancellationTokenSource cts) {
            try {
                var response = 
                    await GetContentWithRetryAsync(uri, dictionaryOfParameters,
                    cts).ConfigureAwait(false);

                if (response.IsSuccess) {
                    // The stream and the reader are both disposed when deserialization ends,
                    // before the result is returned.
                    using (var stream = await response.ReturnValue.ReadAsStreamAsync())
                    using (var reader = new JsonTextReader(new StreamReader(stream))) {
                        return new IO.Centro.Results.OperationResult<T>(
                            new JsonSerializer().Deserialize<T>(reader));
                    }
                }
                else {
                    return new IO.Centro.Results.OperationResult<T>(default(T), response.ErrorData);
                }
            }
            catch (HttpRequestException ex) {
                return new IO.Centro.Results.OperationResult<T>(
                    default(T), (ErrorData)ex.InnerException);
            }
            catch (Exception ex) {
                return new IO.Centro.Results.OperationResult<T>(default(T), ex);
            }
            finally {
                // This decrement of _connectionCount runs on every exit path, success or failure.
                Interlocked.Decrement(ref _connectionCount);
            }
        }

        /// <summary>
        /// Passes no query parameters; the list comes back as PartModel rather than the catalog
        /// part model used by the part endpoints.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<List<PartModel>>> GetTopLevelPartsAsync(string projectKey, CancellationTokenSource cts) {
           return await GetListFromStreamAsync<PartModel>(
                new Uri($"api/catalog/project/{projectKey}/topLevelParts",
                UriKind.Relative), null, cts);
        }

        /// <summary>
        /// Returns the full catalog model for one part; GetFavoritePartListAsync calls this to
        /// replace each favorite's list entry.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<IO.Centro.Models.Catalog.CatalogPartModel>> GetPartAsync(string partKey, CancellationTokenSource cts) {
            return await GetResultFromControllerAsync<IO.Centro.Models.Catalog.CatalogPartModel>(
                 new Uri($"api/catalog/part/{partKey}",
                 UriKind.Relative), null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<IO.Centro.Models.Catalog.CatalogPartModel>>> GetChildPartsAsync(
            string partKey, CancellationTokenSource cts) {
            return await GetListFromStreamAsync<IO.Centro.Models.Catalog.CatalogPartModel>(
                  new Uri($"api/catalog/part/{partKey}/children",
                  UriKind.Relative), null, cts);
        }

        /// <summary>
        /// Removes a resource by sending an HTTP DELETE to the part's resource-by-key path.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<bool>> DeletePartResourceAsync(
            string partKey, string assetKey, CancellationTokenSource cts) {
            return await DeleteWithRetryAsync(
              new Uri($"api/catalog/part/{partKey}/resource/bykey/{assetKey}",
              UriKind.Relative), cts);
        }

        /// <summary>
        /// Checkout is a POST to the checkout path. CheckInPartAsync deletes the same path, and
        /// GetSpecificPartCheckOutInformationAsync reads it.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<bool>> CheckOutPartAsync(
            string partKey, string historicalDataDocKey, CancellationTokenSource cts) {
            return await PostWithRetryAsync(
                new Uri($"api/catalog/part/{partKey}/checkout/{historicalDataDocKey}",
                UriKind.Relative), null, cts);
        }

        /// <summary>
        /// The POST carries no form fields; the part and data document keys in the path say what to
        /// purge.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<bool>> PurgePartInformationAsync(
           string partKey, string dataDocKey, CancellationTokenSource cts) {
            return await PostWithRetryAsync(
               new Uri($"api/catalog/part/{partKey}/resource/{dataDocKey}/purge",
               UriKind.Relative), null, cts);
        }

        /// <summary>
        /// Check-in deletes the checkout record at the path that CheckOutPartAsync posted to, keyed
        /// by documentKey.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<bool>> CheckInPartAsync(
            string partKey, string documentKey, CancellationTokenSource cts) {
            return await DeleteWithRetryAsync(
                 new Uri($"api/catalog/part/{partKey}/checkout/{documentKey}",
                 UriKind.Relative), cts);
        }

        /// <summary>
        /// Uploads a new file to an existing resource; the JSON options model and the optional
        /// comment travel as form fields next to the file.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<bool>> TagPartResourceAsync(
            string assetKey, string subDirectory, string versionComment,
            bool preserveSource, CancellationTokenSource cts) {
            var settings = new JsonSerializerSettings {
                TypeNameHandling = TypeNameHandling.Auto
            };
            settings.Converters.Add(new IO.Centro.Converters.UnixDateTimeConverter());
            // The serialized model names the resource by assetKey and carries the preserve-source
            // flag; it is sent as one string field named postFileControllerModel.
            var jsonString = JsonConvert.SerializeObject(new PostFileControllerModel {
                PostFileOptionsModel = new PostFileOptionsModel {
                    PreserveSource = preserveSource
                },
                ResourceName = assetKey
            }, settings);

            var dictionaryOfParameters = new Dictionary<string, string> {
                { "postFileControllerModel", jsonString }
            };
            // A null, empty or whitespace-only comment is left out, so no versionComment field is
            // sent.
            if (!string.IsNullOrWhiteSpace(versionComment)) {
                dictionaryOfParameters.Add("versionComment", versionComment);
            }

            // The subDirectory argument goes in as the file path, so it is what
            // PostFileWithRetryAsync opens and streams.
            return await PostFileWithRetryAsync(
                new Uri($"api/catalog/resource/{assetKey}/file-upload",
                UriKind.Relative), subDirectory, dictionaryOfParameters, cts);
        }

        /// <summary>
        /// Adds a file as a new resource of a part; the options are built the same way as in
        /// TagPartResourceAsync.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<bool>> PostPartResourceAsync(
            string partKey, string newNameForFile, string filePath, string versionComment,
            bool preserveSource, CancellationTokenSource cts) {

            var settings = new JsonSerializerSettings {
                TypeNameHandling = TypeNameHandling.Auto
            };
            settings.Converters.Add(new IO.Centro.Converters.UnixDateTimeConverter());
            var jsonString = JsonConvert.SerializeObject(new PostFileControllerModel {
                PostFileOptionsModel = new PostFileOptionsModel {
                    PreserveSource = preserveSource
                },
                ResourceName = newNameForFile
            }, settings);

            var dictionaryOfParameters = new Dictionary<string, string> {
                { "postFileControllerModel", jsonString }
            };
            if (!string.IsNullOrWhiteSpace(versionComment)) {
                dictionaryOfParameters.Add("versionComment", versionComment);
            }

            // newNameForFile is only written into the JSON model; the multipart file part is named
            // from the last segment of filePath.
            return await PostFileWithRetryAsync(
                new Uri($"api/catalog/part/{partKey}/resource/file",
                UriKind.Relative), filePath, dictionaryOfParameters, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<IO.Centro.Models.Catalog.DataDocContainerModel<IO.Centro.Models.Catalog.ResourceFileInfoModel>>>> GetAllMasterDocumentsForPartAsync(
            string partKey, CancellationTokenSource cts) {
            return await GetListFromStreamAsync<IO.Centro.Models.Catalog.DataDocContainerModel<IO.Centro.Models.Catalog.ResourceFileInfoModel>>(
                   new Uri($"api/catalog/part/{partKey}/resource-container",
                   UriKind.Relative), null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<IO.Centro.Models.Catalog.DataDocAnchorModel>>> GetArchivedDocumentsForPartAsync(
            string partKey, CancellationTokenSource cts) {
            return await GetListFromStreamAsync<IO.Centro.Models.Catalog.DataDocAnchorModel>(
                    new Uri($"api/catalog/part/{partKey}/archivedResources",
                    UriKind.Relative), null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<CheckOutInfoModel>>> GetPartCheckOutInformationAsync(
            string partKey, CancellationTokenSource cts) {
            return await GetListFromStreamAsync<CheckOutInfoModel>(
                  new Uri($"api/catalog/part/{partKey}/checkout",
                  UriKind.Relative), null, cts);
        }

        /// <summary>
        /// Reads one checkout record, where GetPartCheckOutInformationAsync returns every checkout
        /// of the part as a list.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<CheckOutInfoModel>> GetSpecificPartCheckOutInformationAsync(
           string partKey, string checkOutKey, CancellationTokenSource cts) {
            return await GetResultFromControllerAsync<CheckOutInfoModel>(
                 new Uri($"api/catalog/part/{partKey}/checkout/{checkOutKey}",
                 UriKind.Relative), null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<SearchModel>>> GetFavoriteSearchListAsync(
           CancellationTokenSource cts) {
            return await GetListFromStreamAsync<SearchModel>(
                  new Uri("api/catalog/favourite/search",
                  UriKind.Relative), null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<IO.Centro.Models.Catalog.DataDocContainerModel<IO.Centro.Models.Catalog.CustomPropertiesModel>>>> GetCentroPartDataDocs(
            string partKey, CancellationTokenSource cts) {
            return await GetListFromStreamAsync<IO.Centro.Models.Catalog.DataDocContainerModel<IO.Centro.Models.Catalog.CustomPropertiesModel>>(
                  new Uri($"api/catalog/part/{partKey}/document",
                  UriKind.Relative), null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<CADFileInfoContainerModel>> GetCadResourceFileInfoModel(
            string assetKey, CancellationTokenSource cts) {
            return await GetResultFromControllerAsync<CADFileInfoContainerModel>(
               new Uri($"api/catalog/resource/{assetKey}/cadinfo",
               UriKind.Relative), null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<IO.Centro.Models.Catalog.ProjectModel>>> GetFavoriteProjectListAsync(
          CancellationTokenSource cts) {
            return await GetListFromStreamAsync<IO.Centro.Models.Catalog.ProjectModel>(
               new Uri("api/catalog/favourite/project",
               UriKind.Relative), null, cts);
        }

        /// <summary>
        /// Fetches the favorite parts and then fetches each one's full model in turn, so N
        /// favorites take 1 + N requests.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<List<IO.Centro.Models.Catalog.CatalogPartModel>>> GetFavoritePartListAsync(CancellationTokenSource cts) {
            var resultsList = await GetListFromStreamAsync<IO.Centro.Models.Catalog.CatalogPartModel>(
                  new Uri("api/catalog/favourite/part",
                  UriKind.Relative), null, cts);

            if (resultsList.IsSuccess) {
                var listOfResults = resultsList.ReturnValue.ToList();
                for (var i = 0; i < listOfResults.Count; i++) {
                    // Each lookup uses its own new CancellationTokenSource, so cancelling cts does
                    // not stop these per-part requests.
                    var result = await GetPartAsync(listOfResults[i].Key, new CancellationTokenSource());
                    if (result.IsSuccess) {
                        // Entries are replaced in place by index. For example, with three
                        // favorites where only the second lookup fails, entries 1 and 3 hold full
                        // models and entry 2 keeps its list data.
                        resultsList.ReturnValue[i] = result.ReturnValue;
                    }
                }
                return resultsList;
            }

            // A failed list fetch is rewrapped with a null list and the same error data.
            return new IO.Centro.Results.OperationResult<List<IO.Centro.Models.Catalog.CatalogPartModel>>(
                null, resultsList.ErrorData);
        }

        async public Task<IO.Centro.Results.OperationResult<List<PartModel>>> GetUserViewedPartListAsync(
            CancellationTokenSource cts) {
            return await GetListFromStreamAsync<PartModel>(
                  UserViewedUri, null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<PartModel>>> GetPopularPartListAsync(
            CancellationTokenSource cts) {
            return await GetListFromStreamAsync<PartModel>(
                 PopularPartsUri, null, cts);
        }

        async public Task<IO.Centro.Results.OperationResult<List<PartModel>>> GetRecentlyAddedUpdatedPartListAsync(
            CancellationTokenSource cts) {
            return await GetListFromStreamAsync<PartModel>(
                 RecentlyAddedPartsUri, null, cts);
        }

        /// <summary>
        /// The search text is passed as the single parameter named search.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<List<PartModel>>> GetQuickSearchListAsync(
            string searchToken, CancellationTokenSource cts) {
            return await GetListFromStreamAsync<PartModel>(
                 QuickSearchUri, new Dictionary<string, string> {
                     {"search", searchToken}
                 }, cts);
        }

        /// <summary>
        /// Runs in two steps: it fetches the saved search options for searchToken, then posts their
        /// AdvancedSearchOptions to the advanced-search endpoint as JSON.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<List<PartModel>>> GetSearchResultsAsync(string searchToken, CancellationTokenSource cts) {
            var searchOptionsResult = await GetResultFromControllerAsync<SearchOptionsContainerModel>(
               new Uri($"api/catalog/search/{searchToken}",
               UriKind.Relative), null, cts).ConfigureAwait(false);

            if (searchOptionsResult.IsSuccess) {
                return await PostWithRetryReturnListAsync<PartModel>(
                    AdvancedSearchUri, searchOptionsResult.ReturnValue.AdvancedSearchOptions, cts).ConfigureAwait(false);
            }
            // If the options lookup fails, its error data is returned and no search is posted.
            return new IO.Centro.Results.OperationResult<List<PartModel>>(null, searchOptionsResult.ErrorData);
        }

        #endregion Assets Related Methods

        #region Server Related

        /// <summary>
        /// Streams a file from filePath as a multipart form together with string fields. This is
        /// the only helper that accepts a null cts.
        /// </summary>
        async private System.Threading.Tasks.Task<IO.Centro.Results.OperationResult<bool>>
            PostFileWithRetryAsync(Uri uri, string filePath,
            Dictionary<string, string> dictionaryOfParameters, CancellationTokenSource cts) {
            if (CentroHttpClient == null) {
                return new IO.Centro.Results.OperationResult<bool>(false, InitializationErrorData);
            }
            int retries = 3;
            HttpResponseMessage results = null;
            try {
                // While more than ten connections are counted, this polls every 300 ms and blocks
                // the calling thread, so a new upload starts only once the count is ten or fewer.
                while (_connectionCount > 10)
                {
                    // If cancellation is requested while waiting, ThrowIfCancellationRequested
                    // throws, and the general catch turns that into a failed result.
                    if (cts != null && cts.IsCancellationRequested) {
                        Interlocked.Decrement(ref _connectionCount);
                        cts.Token.ThrowIfCancellationRequested();

                        return new IO.Centro.Results.OperationResult<bool>(false, new ErrorData("The operation was canceled.", ""));
                    }
                    Thread.Sleep(300);
                }
                Interlocked.Increment(ref _connectionCount);
                // The upload's part name and file name are the URL-encoded file name from
                // filePath.
                var newNameForFile = System.Web.HttpUtility.UrlEncode(ZlpPathHelper.GetFileNameFromFilePath(filePath));
                do {
                    // The file is reopened for each attempt, so every retry streams it from the
                    // start, and the stream is closed before the next attempt.
                    using (var stream = new ZlpFileInfo(filePath).OpenRead()) {
                        var content = new MultipartFormDataContent(FormBoundary);
                        // The same encoded name serves as both the form field name and the file
                        // name of the file part.
                        content.Add(new StreamContent(stream), newNameForFile, newNameForFile);

                        foreach (var key in dictionaryOfParameters.Keys) {
                            // Each parameter becomes its own string part named by its dictionary
                            // key.
                            content.Add(new StringContent(dictionaryOfParameters[key]), key);
                        }

                        // Without a token source the post is sent with no cancellation token.
                        if (cts != null) {
                            results = await CentroHttpClient.PostAsync(uri, content, cts.Token).ConfigureAwait(false);
                        }
                        else {
                            results = await CentroHttpClient.PostAsync(uri, content).ConfigureAwait(false);
                        }

                        if (results.IsSuccessStatusCode) {
                            return new IO.Centro.Results.OperationResult<bool>(true);
                        }
                        // The retry and re-authentication rules match PostWithRetryAsync: three
                        // attempts in total, and a failed Authenticate on 401 ends them early.
                        if (results.StatusCode == System.Net.HttpStatusCode.Unauthorized &&
                            !Authenticate(out ErrorData errorData, cts)) {
                            return new IO.Centro.Results.OperationResult<bool>(false, errorData);
                        }
                    }
                } while (--retries > 0);
            }
            catch (HttpRequestException ex) {
                return new IO.Centro.Results.OperationResult<bool>(false,
                    (ErrorData)ex.InnerException);
            }
            catch (Exception ex) {
                return new IO.Centro.Results.OperationResult<bool>(false, ex);
            }
            finally {
                Interlocked.Decrement(ref _connectionCount);
            }

            // After three non-success responses, the failure is built from the last response.
            return await GetFailedResultFromResponseAsync<bool>(results);
        }

        #endregion

        #region Resources

        /// <summary>
        /// Backing field for Instance, filled the first time Instance is read.
        /// </summary>
        private static CentroManager _instance;

        /// <summary>
        /// The manager of the stored connection settings, made on first use.
        /// </summary>
        public static CentroManager Instance => _instance ?? (_instance = new CentroManager());

        /// <summary>
        /// Forwards to CheckOutPartAsync, treating resourceKey as the historical document key.
        /// </summary>
        public Task<IO.Centro.Results.OperationResult<bool>> CheckoutResource(string partKey, string resourceKey,
            CancellationTokenSource cts) {
            return CheckOutPartAsync(partKey, resourceKey, cts);
        }

        public Task<IO.Centro.Results.OperationResult<bool>> CheckinResource(string partKey, string resourceKey,
            CancellationToken cancellationToken) {
            // The caller's token is wrapped in a linked source, so cancelling that token cancels
            // the check-in request.
            return CheckInPartAsync(partKey, resourceKey, CancellationTokenSource.CreateLinkedTokenSource(cancellationToken));
        }

        /// <summary>
        /// Downloads a part's resource file to filePath; progress hears 0 at the start and 1 once
        /// the file is written.
        /// </summary>
        async public Task<IO.Centro.Results.OperationResult<bool>> DownloadResource(string filePath, string partKey,
            string resourceKey, IProgress<double> progress, CancellationToken cancellationToken) {
            progress?.Report(0);
            var result = await DownloadResourceByKey(partKey, resourceKey, filePath,
                CancellationTokenSource.CreateLinkedTokenSource(cancellationToken)).ConfigureAwait(false);
            // On failure no final progress is reported, so a listener that only saw 0 can treat
            // the download as not finished.
            if (result.IsSuccess) {
                progress?.Report(1);
            }
            return result;
        }

        #endregion Resources
        #endregion Methods
    }
}
