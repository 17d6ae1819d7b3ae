/*
 * Flag sets choosing which drag-source and drop-target events are handled; AllowDropMask combines
 * all four consumer flags into one value.
 */
using System;

namespace SpinFire.Controls.DragDropFramework
{
  [FlagsAttribute]
  public enum DataProviderActions
  {
    None = 0,
    QueryContinueDrag = 1 << 0,
    GiveFeedback = 1 << 1,
    DoDragDropDone = 1 << 2
  }

  [FlagsAttribute]
  public enum DataConsumerActions
  {
    DragEnter = 1 << 0,
    DragOver = 1 << 1,
    Drop = 1 << 2,
    DragLeave = 1 << 3,

    None = 0,
    
    AllowDropMask = DragEnter | DragOver | Drop | DragLeave
  }
}
