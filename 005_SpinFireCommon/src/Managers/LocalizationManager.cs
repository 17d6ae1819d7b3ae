/*
 * Builds a WPF ResourceDictionary of localized strings from .resources files embedded in an
 * assembly, merging an English base set with one set for the requested culture. A culture is
 * reduced to a neutral-language LCID, mapped to an ISO code, and turned into a manifest resource
 * name under a configurable folder path. If that resource exists, its entries are copied in with
 * lower-cased keys. LoadResources builds the combined dictionary, ReloadResources rebuilds it or
 * swaps only the locale part, and TryFindResource reads from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Globalization;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;

// ReSharper disable once CheckNamespace
namespace SpinFire.Common.Managers
{
    public class LocalizationManager
    {
        //System's LCID for English 
        public const int DefaultCultureLCID = 9;
        public const string SimplifiedChineseLanguageAndCountryCode = "zh-CHS";

        //Built in ISO code for English in America, interpolates versions like en-GB to 'default'.
        public const string EnglishLanguageAndCountryCode = "en-US";
        public const string GermanLanguageAndCountryCode = "de-DE";
        //Which language resource is chosen when a resource is not provided.
        public const string DefaultLanguageAndCountryCode = "en-US";

        /// <summary>
        /// Assembly whose manifest resources are searched; the culture constructor and the
        /// parameterless one take the assembly that called the constructor.
        /// </summary>
        private readonly Assembly _callingAssembly;
        /// <summary>
        /// Manifest resource names, fetched on the first ResourceExists call and reused after that.
        /// </summary>
        private string[] _availableResourceNames;
        /// <summary>
        /// Combined dictionary read by TryFindResource; null until the culture constructor or a
        /// full reload has run LoadResources.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        private CultureInfo _currentCultureInfo;
        /// <summary>
        /// Folder path with slashes and backslashes replaced by dots, so "Resources/Languages"
        /// becomes "Resources.Languages", matching how manifest resource names are formed.
        /// </summary>
        private string resourcePath;
        /// <summary>
        /// Table from neutral LCID to the ISO code used in resource file names, built on first use.
        /// </summary>
        private Dictionary<int, string> cultureLCIDIsoCodeXref;

        /// <summary>
        /// Figures out the desired fallback for a provided CultureInfo
        /// </summary>
        /// <param name="cultureInfo">The CultureInfo.</param>
        /// <returns></returns>
        private static int FindBestCultureMatch(CultureInfo cultureInfo = null)
        {
            // With no culture the English LCID is returned, which is how LoadResourceDictionary()
            // without an argument loads the English base set.
            if (cultureInfo == null)
            {
                return DefaultCultureLCID;
            }
            // Climbs to the parent until the culture is neutral or its parent is the invariant
            // culture. Example: en-GB is not neutral and its parent en is not invariant, so it
            // moves to en, which is neutral, and returns its LCID 9.
            while (cultureInfo.IsNeutralCulture == false && cultureInfo.Parent.LCID != CultureInfo.InvariantCulture.LCID)
            {
                cultureInfo = cultureInfo.Parent;
            }
            return cultureInfo.LCID;
        }

        /// <summary>
        /// Tests to see if a particular embedded resource exists in the manifest
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns></returns>
        private bool ResourceExists(string resourceName)
        {
            if (_callingAssembly != null)
            {
                if (_availableResourceNames == null)
                {
                    _availableResourceNames = _callingAssembly.GetManifestResourceNames();
                }

                return _availableResourceNames.Contains(resourceName);
            }
            return false;
        }

        /// <summary>
        /// Finds the closest ISO match for a LCID.
        /// </summary>
        /// <param name="cultureLCID">The culture LCID.</param>
        /// <returns></returns>
        private string FindClosestCultureIso(int cultureLCID)
        {
            if (cultureLCIDIsoCodeXref == null)
            {
                cultureLCIDIsoCodeXref =
                new Dictionary<int, string>
                {
                    {10, "es-ES"},
                    {12, "fr-FR"},
                    {16, "it-IT"},
                    {17, "ja-JP"},
                    {18, "ko-KR"},
                    {22, "pt-PT"},
                    {31748, "zh-CHT"},
                    {4, SimplifiedChineseLanguageAndCountryCode},
                    {5, "cs-CZ"},
                    {7, GermanLanguageAndCountryCode},
                    {9, "en-US"}
                };
            }
            if (!(cultureLCIDIsoCodeXref.ContainsKey(cultureLCID)))
            {
                // Any LCID not in the table gets the en-US file, so an unsupported language shows
                // English.
                return DefaultLanguageAndCountryCode;
            }
            return cultureLCIDIsoCodeXref[cultureLCID];
        }

        /// <summary>
        /// Loads a ResourceDictionary from an embedded resource.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns></returns>
        public ResourceDictionary LoadResourceDictionary(CultureInfo cultureInfo = null)
        {
            int cultureLcid = FindBestCultureMatch(cultureInfo);
            string cultureIsoCode = FindClosestCultureIso(cultureLcid);
            // Example: assembly App, path Resources.Languages and culture fr-CA reduce to LCID 12
            // and give App.Resources.Languages.fr-FR.resources.
            string potentialResourceKey = _callingAssembly.GetName().Name + "."
                + resourcePath + "." + cultureIsoCode + ".resources";
            // When the resource is not embedded the method returns null and callers merge nothing
            // for that language.
            if (ResourceExists(potentialResourceKey) == true)
            {
                var resourceManager = new ResourceManager(_callingAssembly.GetName().Name + "." + resourcePath + "." + cultureIsoCode, _callingAssembly);
                // Gets the ResourceSet for the specified culture by using tree server resource fallback process.
                var resources = resourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true);
                if (resources != null)
                {
                    // CultureKey records which LCID this dictionary holds, so HasKeyCultureKey can
                    // find and remove it when the language changes.
                    var resourceDictionary = new ResourceDictionary { { "CultureKey", cultureLcid } };
                    foreach (DictionaryEntry resource in resources)
                    {
                        // Keys are lower-cased here to match the lower-cased lookup in
                        // TryFindResource.
                        resourceDictionary.Add(resource.Key.ToString().ToLower(), resource.Value.ToString());
                    }
                    return resourceDictionary;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the needed resources for a given Culture.
        /// We always load the fallback ResourceDictionaries first.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns></returns>
        public ResourceDictionary LoadResources(CultureInfo cultureInfo)
        {
            var resourceDictionary = new ResourceDictionary();
            _currentCultureInfo = cultureInfo;
            // The English base set is merged first; WPF searches merged dictionaries from the last
            // one added, so locale strings added later override English and English fills keys the
            // locale file lacks.
            var primaryResourceDictionary = LoadResourceDictionary();
            if (primaryResourceDictionary != null)
            {
                resourceDictionary.MergedDictionaries.Add(primaryResourceDictionary);
            }
            int cultureLcid = FindBestCultureMatch(cultureInfo);
            // For English cultures the base set already covers the language, so no second copy is
            // merged.
            if (cultureLcid != DefaultCultureLCID)
            {
                var localeResourceDictionary = LoadResourceDictionary(cultureInfo);
                if (localeResourceDictionary != null)
                {
                    resourceDictionary.MergedDictionaries.Add(localeResourceDictionary);
                }
            }
            return resourceDictionary;
        }

        /// <summary>
        /// Find resoure by searching within merged dictionary by document localized dictionary keys
        /// </summary>
        /// <param name="resourceKey">resource key</param>
        /// <returns>resource content</returns>
        public string TryFindResource(string resourceKey)
        {
            // Returns an empty string rather than null when nothing is loaded or the key is
            // missing.
            return _resourceDictionary != null && _resourceDictionary.Contains(resourceKey.ToLower()) ?
                _resourceDictionary[resourceKey.ToLower()].ToString() : string.Empty;
        }

        public void ReloadResources(
            CultureInfo cultureInfo = null, bool fullUpdate = false, string resourcePath = "Resources/Languages")
        {
            // A null culture keeps the current one, so a full reload without a culture rebuilds
            // the same language, for example under a new path.
            cultureInfo = cultureInfo ?? _currentCultureInfo;

            this.resourcePath = resourcePath.Replace("/", ".").Replace("\\", ".");

            if (fullUpdate)
            {
                _resourceDictionary?.Clear();
                _resourceDictionary = LoadResources(cultureInfo);
                return;
            }

            // Without a full update only a switch between two different non-English languages is
            // handled, by swapping the locale dictionary; switching to or from English leaves the
            // dictionary as it was.
            if (FindBestCultureMatch(_currentCultureInfo) != FindBestCultureMatch(cultureInfo)
                && FindBestCultureMatch(_currentCultureInfo) != DefaultCultureLCID
                && FindBestCultureMatch(cultureInfo) != DefaultCultureLCID)
            {
                // This search runs before _currentCultureInfo changes, so HasKeyCultureKey matches
                // the outgoing language; the English base set carries the English LCID and is not
                // removed.
                var foundDictionary =
                _resourceDictionary.MergedDictionaries.FirstOrDefault(HasKeyCultureKey);

                if (foundDictionary != null)
                {
                    _resourceDictionary.MergedDictionaries.Remove(foundDictionary);
                    foundDictionary.Clear();
                }

                _currentCultureInfo = cultureInfo;

                var localeResourceDictionary = LoadResourceDictionary(cultureInfo);

                if (localeResourceDictionary != null)
                {
                    _resourceDictionary.MergedDictionaries.Add(localeResourceDictionary);
                }
            }
        }

        /// <summary>
        /// Loads at once; the other two constructors leave the dictionary unloaded, so
        /// TryFindResource returns empty until ReloadResources runs with fullUpdate.
        /// </summary>
        public LocalizationManager(CultureInfo cultureInfo, string resourcePath = "Resources/Languages")
        {
            _callingAssembly = Assembly.GetCallingAssembly();
            this.resourcePath = resourcePath.Replace("/", ".").Replace("\\", ".");
            _resourceDictionary = LoadResources(cultureInfo);
        }

        public LocalizationManager(Assembly callingAssembly)
        {
            _callingAssembly = callingAssembly;
        }

        public LocalizationManager()
        {
            _callingAssembly = Assembly.GetCallingAssembly();
        }

        private bool HasKeyCultureKey(ResourceDictionary rd)
        {
            if (rd.Contains("CultureKey"))
            {
                // Compared as strings because the stored value is the boxed LCID int.
                return rd["CultureKey"].ToString() == FindBestCultureMatch(_currentCultureInfo).ToString();
            }
            return false;
        }
    }
}
