/*
 * Checks that RobotConnector hands back the script state and context it was given.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Xunit;

namespace SolsaLin.Tests
{
    public class RobotConnectorTests
    {
        [Fact]
        public async Task KeepsScriptStateAndContextOfARun()
        {
            var connector = new RobotConnector();
            connector.setScriptState(await CSharpScript.RunAsync("int steps = 20;"));
            var state = (ScriptState<object>)connector.getScriptState();
            // Continues from the stored state, so steps becomes 20 + 22 = 42, which is read back
            // from the state stored second.
            connector.setScriptState(await state.ContinueWithAsync("steps += 22;"));
            Assert.Equal(42, ((ScriptState<object>)connector.getScriptState()).GetVariable("steps").Value);

            var context = new Dictionary<string, object> { { "user", "robot" } };
            connector.setContext(context);
            // Same requires the identical object, not an equal copy.
            Assert.Same(context, connector.getContext());
        }
    }
}
