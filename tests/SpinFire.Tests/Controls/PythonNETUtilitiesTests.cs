using SpinFire.Controls.Utilities;
using Xunit;

namespace SpinFire.Tests.Controls
{
    // The console's completion (ConsoleCompletionDataProvider) rests on these rules; its completion
    // entries are AvalonEdit items and need WPF at run time, so the rules are checked directly.
    public class PythonNETUtilitiesTests
    {
        [Fact]
        public void CompletionTargetIsTheExpressionBeforeTheLastDotAndTheEarlierLinesRunFirst()
        {
            string code = PythonNETUtilities.ClearCode("import os\r\nx = f(doc.model[0]).pa");

            Assert.Equal("import os\nx = f(doc.model[0]).", code);
            Assert.Equal("f(doc.model[0])", PythonNETUtilities.GetName(code));
            Assert.Equal("import os", PythonNETUtilities.PrepareCode(code));
        }

        [Fact]
        public void NoTargetWithoutATrailingMemberAccessOrWithUnbalancedBrackets()
        {
            Assert.Equal(string.Empty, PythonNETUtilities.GetName(PythonNETUtilities.ClearCode("print(x) ")));
            Assert.Equal(string.Empty, PythonNETUtilities.GetName("x = (a]."));
            Assert.Equal("b", PythonNETUtilities.GetName("a = [1, b."));
        }

        [Fact]
        public void AccessorMethodsAreNotOffered()
        {
            Assert.False(PythonNETUtilities.IsMemberAllowedForAutocompleteByName("get_Name"));
            Assert.False(PythonNETUtilities.IsMemberAllowedForAutocompleteByName("op_Equality"));
            Assert.True(PythonNETUtilities.IsMemberAllowedForAutocompleteByName("GetName"));
        }
    }
}
