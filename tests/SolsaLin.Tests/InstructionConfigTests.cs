/*
 * Renders the editor block of each sample instruction method through InstructionConfig and checks
 * the produced HTML by substrings. The three methods cover plain fields with and without defaults,
 * the scopeName parameter in both layouts, dropdowns from fixed arrays and from an options type,
 * and on-screen and custom buttons. Block asserts that each method carries the RobotInstruction
 * attribute before rendering it.
 */
using System.Reflection;
using Xunit;

namespace SolsaLin.Tests
{
    public class InstructionConfigTests
    {
        /// <summary>
        /// Instruction methods as a host program declares them.
        /// </summary>
        public class Instructions
        {
            public class Colours
            {
                public Colours(object init)
                {
                }

                public string[] array => new[] { "red", "blue" };
            }

            [RobotInstruction]
            public void TypeText([RobotFieldConfig(defaultValue = "hello")] string text, int count, string scopeName)
            {
            }

            [RobotInstruction]
            public void PickSide(
                [RobotFieldConfig(isDropdown = true, dropdownArray = new object[] { "left", "right" }, dropdownEnableCustomInput = true)] string side,
                [RobotFieldConfig(isDropdown = true, fieldType = typeof(bool), dropdownArray = new object[] { true, false }, defaultValue = true)] bool flag,
                [RobotFieldConfig(isDropdown = true, dropdownAddArrayFromType = typeof(Colours))] string colour)
            {
            }

            [RobotInstruction]
            public void ClickTwice(
                [RobotFieldConfig(addIndicateOnScreenButton = true, addCustomButton = true, customButtonJS = "first();")] string target,
                [RobotFieldConfig(addCustomButton = true, customButtonJS = "second();")] string other)
            {
            }
        }

        static string Block(string method, bool isScope)
        {
            MethodInfo found = typeof(Instructions).GetMethod(method);
            Assert.NotNull(found.GetCustomAttribute<RobotInstruction>());
            return new InstructionConfig(found, isScope, "Title of " + method, "Description").result;
        }

        [Fact]
        public void BuildsTheNoScopeBlockWithPlainAndEmptyFields()
        {
            string block = Block("TypeText", false);
            Assert.Contains("robotinstruction=\"TypeText\"", block);
            Assert.Contains(">Title of TypeText</a>", block);
            // The default is written as given, with no quotes added.
            Assert.Contains("robotinput=\"text\">hello</a>", block);
            Assert.Contains("robotinput=\"count\">EMPTY</a>", block);
            Assert.Contains("<label class=\"scopename col-md-12\">scopeName: ", block);
            Assert.DoesNotContain("robot-scope", block);
            Assert.True(block.IndexOf("Toggle collapse") < block.IndexOf("robotinput=\"text\""));
        }

        [Fact]
        public void ScopeLayoutGivesScopeNameAnOrdinaryField()
        {
            string block = Block("TypeText", true);
            Assert.Contains("robot-scope-instructions", block);
            Assert.Contains("robotinput=\"scopeName\">EMPTY</a>", block);
            // DoesNotContain is case-sensitive, so the field named scopeName passes, while the
            // no-scope label class scopename would fail the check.
            Assert.DoesNotContain("scopename", block);
        }

        [Fact]
        public void DropdownsQuoteStringsLowerCaseBooleansAndTakeOptionsFromAType()
        {
            string block = Block("PickSide", false);
            Assert.Contains(">\"left\"</a>", block);
            Assert.Contains(">\"right\"</a>", block);
            // Boolean options appear in lower case, unlike bool.ToString, which gives True and
            // False.
            Assert.Contains(">true</a>", block);
            Assert.Contains(">false</a>", block);
            // The boolean default is written with a space on each side.
            Assert.Contains("robotinput=\"flag\"> true </a>", block);
            Assert.Contains(">\"red\"</a>", block);
            Assert.Contains(">\"blue\"</a>", block);
            // Only side enables custom input, so the custom value marker appears once.
            Assert.Equal(1, CountOf(block, "customDropdownValue"));
        }

        [Fact]
        public void ButtonsIndicateOnScreenAndRunTheirOwnScripts()
        {
            string block = Block("ClickTwice", false);
            // Only target has addIndicateOnScreenButton set.
            Assert.Equal(1, CountOf(block, "Indicate on screen"));
            // Handler names join the method name, the parameter name and clickHandler, so each
            // field gets its own function wrapping its own script.
            Assert.Contains("onclick=\"ClickTwicetargetclickHandler(", block);
            Assert.Contains("function ClickTwicetargetclickHandler(value) {first();}", block);
            Assert.Contains("onclick=\"ClickTwiceotherclickHandler(", block);
            Assert.Contains("function ClickTwiceotherclickHandler(value) {second();}", block);
        }

        static int CountOf(string text, string part)
        {
            // Split yields one more part than there are non-overlapping occurrences: "a,b,c" split
            // on "," gives 3 parts, so 2.
            return text.Split(part).Length - 1;
        }
    }
}
