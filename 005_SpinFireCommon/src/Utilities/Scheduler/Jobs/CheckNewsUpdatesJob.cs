namespace SpinFire.Common.Utilities.Scheduler.Jobs
{
    using Caliburn.Micro;
    using SpinFire.Common.Messages;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.IO;
    using System.Globalization;
    using System.Threading.Tasks;
    using SpinFire.Common.Interfaces;
    using Quartz;
    using SpinFire.Common.Properties;

    public class CheckNewsUpdatesJob : IEventJob
    {
        private IEventAggregator events;

        public async Task Execute(IJobExecutionContext context)
        {
            DateTime updatedDate = await GetNewsUpdatedDateAsync(ApplicationProperties.ReleaseNotesUri);
            DateTime savedNewsUpdatedDate = Settings.Default.PreviousNewsUpdatedDate;

            // MinValue means the date could not be read (no response, bad status, no tag, or a
            // parse error). That case is never newer than the saved date, so it neither publishes
            // NewsUpdatedMessage nor changes the saved date.
            if (updatedDate > savedNewsUpdatedDate && updatedDate != DateTime.MinValue)
            {
                Settings.Default.HighlightUnreadNews = false;
                // The page date is stored, so the next readable page date is compared against it.
                Settings.Default.PreviousNewsUpdatedDate = updatedDate;
                Settings.Default.PreviousNewsCheckedDate = DateTime.Now;
                Settings.Default.Save();

                // Quartz runs jobs on its own worker threads, so the message is marshalled to the
                // UI thread for subscribers that touch WPF controls.
                events.PublishOnUIThread(new NewsUpdatedMessage());
            }
        }

        /// <summary>
        /// Gets the _UpdatedDate_ meta value from the news page.
        /// </summary>
        /// <returns>the updated date; or <see cref="DateTime.MinValue"/> if not available</returns>
        internal static async Task<DateTime> GetNewsUpdatedDateAsync(Uri newsPageUri)
        {
            try
            {
                // We are accessing the web API from here in order to avoid the
                // overhead of a web view control. If this news check feature becomes
                // a waste of resources then to alleviate the issue, switching to a controlled
                // web view is necessary
                var result = await newsPageUri.GetResponse(new Dictionary<string, string>(), null, null, true);

                if (result != null && result.IsSuccessStatusCode)
                {
                    using (Stream stream = await result.Content.ReadAsStreamAsync())
                    using (var streamReader = new StreamReader(stream))
                    {
                        // The attributes must appear in this order, with double quotes; letter
                        // case is ignored. The capture never crosses a '<'.
                        const string regExPattern = "<meta name=\"UpdatedDate\" content=\"([^<]*)\">";
                        string page = await streamReader.ReadToEndAsync();
                        Match match = Regex.Match(page, regExPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);

                        if (match.Success && match != Match.Empty)
                        {
                            // Parse the value and return
                            return DateTime.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            return DateTime.MinValue;
                        }
                    }
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
            catch (Exception)
            {
                // It's okay. ignore any exceptions here. Not really important.
                return DateTime.MinValue;
            }
        }

        public void SetEventAggregator(IEventAggregator events)
        {
            this.events = events;
        }
    }
}
