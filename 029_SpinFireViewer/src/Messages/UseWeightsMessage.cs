/*
 * Carries a single flag, fixed at construction, saying whether weights are used.
 */
namespace SpinFire.Viewer.Messages;

public class UseWeightsMessage
{
  public bool UseWeights { get; }

  public UseWeightsMessage(bool useWeights)
  {
    UseWeights = useWeights;
  }
}
