/*
 * Checks selector lookup and tree walking against a fixed window that the static constructor adds
 * once to the desktop that every CUIAutomation shares. Each selector starts at Desktop and steps
 * down by segments of control type or *, each with optional attribute tests that are expected to
 * be read as regular expressions. Find reduces a hit to its AutomationId and a miss to null.
 * Because the desktop is static, the window stays on it for every test in the process.
 */
using UIAutomationClient;
using Xunit;

namespace SolsaLin.Tests
{
    public class AutomationFinderTests
    {
        static readonly UIAutomationElement window = new UIAutomationElement(UIA_ControlTypeIds.UIA_WindowControlTypeId, "Finder Test Window", "FinderTestClass", "finderWindow",
            new UIAutomationElement(UIA_ControlTypeIds.UIA_PaneControlTypeId, "Toolbar", "ToolbarClass", "toolbar",
                new UIAutomationElement(UIA_ControlTypeIds.UIA_ButtonControlTypeId, "Open", "ButtonClass", "openButton"),
                new UIAutomationElement(50020, "Hint", "TextClass", "hint"),
                new UIAutomationElement(UIA_ControlTypeIds.UIA_ButtonControlTypeId, "Save", "ButtonClass", "saveButton"),
                new UIAutomationElement(UIA_ControlTypeIds.UIA_ButtonControlTypeId, "Close", "ButtonClass", "closeButton")),
            new UIAutomationElement(UIA_ControlTypeIds.UIA_GroupControlTypeId, "Options", "GroupClass", "options",
                new UIAutomationElement(50024, "Item", "ItemClass", "treeItem"),
                new UIAutomationElement(50002, "Remember me", "CheckClass", "rememberBox")));

        static AutomationFinderTests()
        {
            CUIAutomation.Desktop.Add(window);
        }

        static string Find(string selector)
        {
            return AutomationFinder.getAutomationElement(selector, new CUIAutomation())?.CurrentAutomationId;
        }

        [Fact]
        public void FindsAControlBySelector()
        {
            Assert.Equal("saveButton", Find("Desktop/Window[@Name='Finder Test Window']/Button[@Name='Save']"));
        }

        [Fact]
        public void RootSegmentMatchesNameClassNameAndAutomationIdAsPatterns()
        {
            Assert.Equal("finderWindow", Find("Desktop/Window[@Name='^Finder Test W.*']"));
            Assert.Equal("finderWindow", Find("Desktop/*[@ClassName='FinderTest(Class)?$']"));
            Assert.Equal("finderWindow", Find("Desktop/Window[@AutomationId='^finderWindow$']"));
            // Both attribute tests must hold: the name matches but the AutomationId doesn't, so
            // nothing is found.
            Assert.Null(Find("Desktop/Window[@Name='Finder Test Window'][@AutomationId='^otherWindow$']"));
            Assert.Null(Find("Desktop/Window[@Name='No Such Finder Window']"));
        }

        [Fact]
        public void DescendantSegmentsFilterByTypeOrTakeAnyType()
        {
            // Open comes first among the toolbar buttons in tree order, so the type alone picks
            // it.
            Assert.Equal("openButton", Find("Desktop/Window[@Name='Finder Test Window']/Button"));
            // 'Text' is a pattern, so it matches the class TextClass of hint, the first match in
            // tree order.
            Assert.Equal("hint", Find("Desktop/Window[@Name='Finder Test Window']/*[@ClassName='Text']"));
            // Group narrows the search to the Options group, where CheckBox is expected to pick
            // rememberBox rather than its sibling treeItem.
            Assert.Equal("rememberBox", Find("Desktop/Window[@Name='Finder Test Window']/Group/CheckBox"));
        }

        [Fact]
        public void FollowingSiblingTakesTheNthMatchAndFailsWithoutOne()
        {
            string open = "Desktop/Window[@Name='Finder Test Window']/Button[@Name='Open']/";
            Assert.Equal("hint", Find(open + "following-sibling::*"));
            Assert.Equal("saveButton", Find(open + "following-sibling::Button"));
            Assert.Equal("saveButton", Find(open + "following-sibling::Button[1]"));
            // Of Open's later siblings, Save and Close have classes matching 'Button', and [2]
            // takes the second of them, Close.
            Assert.Equal("closeButton", Find(open + "following-sibling::*[@ClassName='Button'][2]"));
            // 'Save (' is not a valid regular expression; the test expects no match rather than an
            // exception.
            Assert.Null(Find(open + "following-sibling::Button[@Name='Save (']"));
        }

        [Fact]
        public void TopLevelAndChildLevelWalkTheTree()
        {
            var automation = new CUIAutomation();
            var save = AutomationFinder.getAutomationElement("Desktop/Window[@Name='Finder Test Window']/Button[@Name='Save']", automation);
            Assert.Same(window, AutomationElementsTree.TopLevel(save));
            Assert.Same(window, AutomationElementsTree.TopLevel(window));
            // ChildLevel of the window is its first child, the toolbar; save has no children, so
            // it gives null.
            Assert.Equal("toolbar", AutomationElementsTree.ChildLevel(window).CurrentAutomationId);
            Assert.Null(AutomationElementsTree.ChildLevel(save));
        }
    }
}
