// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: the callers only import this namespace, so it holds just the search panel
// control type, without search behaviour.
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.Search
{
    public class SearchPanel : Control
    {
    }
}
