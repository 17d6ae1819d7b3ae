using System.Collections.Generic;
using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.Library.Messages
{
    /// <summary>
    /// The user may not read a Centro part: its key and the projects it belongs to (null when the
    /// projects could not be read).
    /// </summary>
    public class ForbiddenAccessPartMessage
    {
        public string PartKey { get; }

        public List<ProjectModel> Projects { get; }

        public ForbiddenAccessPartMessage(string partKey, List<ProjectModel> projects)
        {
            PartKey = partKey;
            Projects = projects;
        }
    }
}
