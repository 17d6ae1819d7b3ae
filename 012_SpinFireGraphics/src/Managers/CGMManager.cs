using System.Collections.Generic;
using SpinFire.Core.Diagnostics;
using ZetaLongPaths;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Lists the layouts of a CGM file through the Exchange reader, each of which is loaded as a 2D configuration.</summary>
    public static class CGMManager
    {
        /// <summary>What the reader says about the layouts besides their names: the pages of each.</summary>
        public class LayoutKeysData
        {
            public ErrorData errorData;

            public List<int> pageCounts = new List<int>();
        }

        /// <summary>
        /// The layout names of the file, with one page each; a file that names no layouts is one
        /// layout named after the file. False with the reader's message when it cannot read the file.
        /// </summary>
        public static bool GetLayoutKeys(string filePath, out List<string> layoutKeys, out LayoutKeysData layoutKeysData, out string errorMessage)
        {
            layoutKeys = new List<string>();
            layoutKeysData = new LayoutKeysData();
            errorMessage = string.Empty;
            HPS.Exchange.Configuration[] configurations;
            try
            {
                configurations = HPS.Exchange.File.GetConfigurations(filePath);
            }
            catch (HPS.IOException ioException)
            {
                errorMessage = ioException.Message;
                layoutKeysData.errorData = new ErrorData(ioException.Message, string.Empty);
                return false;
            }

            if (configurations == null || configurations.Length == 0)
            {
                layoutKeys.Add(ZlpPathHelper.GetFileNameWithoutExtension(filePath));
            }
            else
            {
                foreach (var configuration in configurations)
                {
                    layoutKeys.Add(configuration.GetName());
                }
            }
            foreach (string layoutKey in layoutKeys)
            {
                layoutKeysData.pageCounts.Add(1);
            }
            return true;
        }
    }
}
