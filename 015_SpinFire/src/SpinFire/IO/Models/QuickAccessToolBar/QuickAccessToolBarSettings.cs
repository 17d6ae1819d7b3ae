using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SpinFire.IO.Models.QuickAccessToolBar
{
    /// <summary>
    /// Represents the individual items in the quick access toolbar and their settings.
    /// </summary>
    public class QuickAccessToolBarSettings
    {
        private readonly List<QuickAccessToolBarItemModel> _VisibleItems;
        private readonly List<QuickAccessToolBarItemModel> _AvailableItems;

        /// <summary>
        /// Layout is visible items, ';', available items; items within a section are joined by ','
        /// and each item is "Id|visible", e.g. "Save|True,Open|False;Print|True".
        /// </summary>
        private const char OuterSplitter = ';';
        private const char InnerSplitter = ',';
        private const char PairSplitter = '|';

        #region Properties

        /// <summary>
        /// Gets the list of items that are currently visible in the quick access toolbar.
        /// </summary>
        public List<QuickAccessToolBarItemModel> VisibleItems => _VisibleItems;

        /// <summary>
        /// Gets the list of items that are available but not currently visible in the quick access toolbar.
        /// </summary>
        public List<QuickAccessToolBarItemModel> AvailableItems => _AvailableItems;

        #endregion

        #region Serialization

        private static string Serialize(List<QuickAccessToolBarItemModel> items)
        {
            if (items == null || items.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(InnerSplitter);
                }

                builder.Append(items[i]);
            }

            return builder.ToString();
        }

        private static QuickAccessToolBarItemModel Deserialize(string serializedString)
        {
            if (string.IsNullOrEmpty(serializedString))
            {
                throw new ArgumentException("Serialized string cannot be null or empty.", nameof(serializedString));
            }

            // RemoveEmptyEntries means "Save|" yields one part and is rejected, and "A|B|C" yields
            // three and is rejected too.
            string[] parts = serializedString.Split(new[] { PairSplitter }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
            {
                throw new ArgumentException("Invalid serialized string format.", nameof(serializedString));
            }

            bool isVisible;
            string boolString = parts[1];
            // Accepts "1"/"0" as well as anything bool.TryParse reads, such as "True"; any other
            // text reads as not visible instead of failing.
            if (boolString == "1")
            {
                isVisible = true;
            }
            else if (boolString == "0")
            {
                isVisible = false;
            }
            else if (!bool.TryParse(boolString, out isVisible))
            {
                isVisible = false;
            }

            return new QuickAccessToolBarItemModel
            {
                Id = parts[0],
                IsVisible = isVisible
            };
        }

        private void DeserializeSettings(string serializedString)
        {
            if (string.IsNullOrEmpty(serializedString))
            {
                return;
            }

            // The limit of 2 keeps any further ';' inside the second section, where it then fails
            // item parsing for that item.
            string[] sections = serializedString.Split(new[] { OuterSplitter }, 2);
            DeserializeSection(sections[0], VisibleItems);

            if (sections.Length > 1)
            {
                DeserializeSection(sections[1], AvailableItems);
            }
        }

        private static void DeserializeSection(string sectionString, List<QuickAccessToolBarItemModel> targetList)
        {
            if (string.IsNullOrEmpty(sectionString))
            {
                return;
            }

            // Duplicates are dropped case-insensitively per section, keeping the first; the same
            // Id may still appear in both visible and available lists.
            HashSet<string> seenIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string[] items = sectionString.Split(new[] { InnerSplitter }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in items)
            {
                try
                {
                    QuickAccessToolBarItemModel itemModel = Deserialize(item);
                    // Whitespace-only Ids are skipped silently instead of being stored.
                    if (string.IsNullOrWhiteSpace(itemModel.Id))
                    {
                        continue;
                    }

                    if (!seenIds.Add(itemModel.Id))
                    {
                        continue;
                    }

                    targetList.Add(itemModel);
                }
                catch (ArgumentException)
                {
                    // Bad storage in this location
                }
            }
        }

        /// <summary>
        /// Converts the current settings instance to a storage string.
        /// </summary>
        /// <returns>The serialized settings string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Serialize(VisibleItems));
            // The separator is always written, so even empty settings serialize as ";" and reload
            // as two empty lists.
            sb.Append(OuterSplitter);
            sb.Append(Serialize(AvailableItems));

            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickAccessToolBarSettings"/> class.
        /// </summary>
        public QuickAccessToolBarSettings()
        {
            _VisibleItems = new List<QuickAccessToolBarItemModel>();
            _AvailableItems = new List<QuickAccessToolBarItemModel>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickAccessToolBarSettings"/> class based on the
        /// specified serialized string.
        /// </summary>
        /// <param name="storageString">The serialized settings string to deserialize.</param>
        public QuickAccessToolBarSettings(string storageString) : this()
        {
            DeserializeSettings(storageString);
        }
    }
}
