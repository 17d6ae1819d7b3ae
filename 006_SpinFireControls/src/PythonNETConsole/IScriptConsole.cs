/*
 * Asynchronously requests input text from the user after showing the given prompt.
 */
using System.Threading.Tasks;

namespace SpinFire.Controls.PythonNETConsole
{
  public interface IScriptConsole
  {
    Task<string> GetInput(string prompt);
  }
}
