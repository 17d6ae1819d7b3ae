/*
 * Requires a markups container to expose its items as an array of one MarkupData type.
 */
using SpinFire.IO.Data.Markups;

namespace SpinFire.IO.Data.Interfaces
{
    public interface IMarkupsData<TMarkupData> where TMarkupData : MarkupData
    {
        TMarkupData[] Items { get; set; }
    }
}
