/*
 * Resolves a slash-separated locator path to a UI Automation element. The text after its first
 * eight characters is split on '/'. The first step picks a child of the automation root by control
 * type and by Name, ClassName and AutomationId patterns. Each later step starts from the element
 * found so far and moves either to a following sibling or to a descendant. AutomationElementsTree
 * does the tree walks, and RegexMatcher applies the attribute values as regular-expression
 * patterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UIAutomationClient;

namespace SolsaLin
{
    public static class AutomationFinder
    {
        public static IUIAutomationElement getAutomationElement(string xpath, CUIAutomation automation)
        {
            // The first eight characters are dropped unread, so xpath must be at least eight long
            // or Remove throws ArgumentOutOfRangeException. A '/' inside a quoted value also
            // splits, so values cannot contain one.
            string[] xpathArray = xpath.Remove(0, 8).Split('/');
            string rootXpath = xpathArray[0];
            IEnumerable<string> childXpath = xpathArray.Skip(1);

            // Takes everything before the first '[' as the control part. For
            // "Window[@Name='Calc']" that is "Window". The same regex is reused for each child
            // step.
            Regex rootXpathControlRegex = new Regex(@"^[^[]*");
            // Each lookbehind regex matches from just after the attribute's opening quote to the
            // end of the step. The Split on the next quote then cuts the value out.
            Regex rootXpathControlNameRegex = new Regex(@"(?<=(@Name=')).*");
            Regex rootXpathControlClassNameRegex = new Regex(@"(?<=(@ClassName=')).*");
            Regex rootXpathControlAutomationIdRegex = new Regex(@"(?<=(@AutomationId=')).*");

            String rootXpathControlType = rootXpathControlRegex.Match(rootXpath).Value;
            String rootXpathControlName = string.Empty;
            String rootXpathControlClassName = string.Empty;
            String rootXpathControlAutomationId = string.Empty;
            
            // An absent attribute leaves its value empty, and an empty value disables that filter.
            // For "Window[@Name='Calc'][@ClassName='X']" the Name match is
            // "Calc'][@ClassName='X']", which the split reduces to "Calc".
            if (rootXpathControlNameRegex.Matches(rootXpath).Count > 0)
            {
                rootXpathControlName = rootXpathControlNameRegex.Match(rootXpath).Value.Split('\'')[0];
            }
            if (rootXpathControlClassNameRegex.Matches(rootXpath).Count > 0)
            {
                rootXpathControlClassName = rootXpathControlClassNameRegex.Match(rootXpath).Value.Split('\'')[0];
            }
            if (rootXpathControlAutomationIdRegex.Matches(rootXpath).Count > 0)
            {
                rootXpathControlAutomationId = rootXpathControlAutomationIdRegex.Match(rootXpath).Value.Split('\'')[0];
            }


            // Only Button, Pane, Window and Group are mapped to control type ids; any other type
            // text, including none, accepts every type. Patterns are unanchored, so Name 'Calc'
            // also matches "Calculator".
            IUIAutomationElement element = AutomationElementsTree.GetFirstChild(automation.GetRootElement(), x =>
                           (rootXpathControlType.Equals("Button") ? x.CurrentControlType == UIA_ControlTypeIds.UIA_ButtonControlTypeId :
                            rootXpathControlType.Equals("Pane") ? x.CurrentControlType == UIA_ControlTypeIds.UIA_PaneControlTypeId :
                            rootXpathControlType.Equals("Window") ? x.CurrentControlType == UIA_ControlTypeIds.UIA_WindowControlTypeId :
                            rootXpathControlType.Equals("Group") ? x.CurrentControlType == UIA_ControlTypeIds.UIA_GroupControlTypeId : true
                            )
                            &
                            (!rootXpathControlName.Equals(string.Empty) ? RegexMatcher.IsMatch(rootXpathControlName, x.CurrentName) : true)
                            &
                            (!rootXpathControlClassName.Equals(string.Empty) ? RegexMatcher.IsMatch(rootXpathControlClassName, x.CurrentClassName) : true)
                            &
                            (!rootXpathControlAutomationId.Equals(string.Empty) ? RegexMatcher.IsMatch(rootXpathControlAutomationId, x.CurrentAutomationId) : true)
                           );

            // Steps are applied in order, and each one replaces element with the result of
            // searching from the previous one.
            foreach (string path in childXpath)
            {
                string followingSiblingMode = string.Empty;
                int followingSiblingIndex = 0;
                if (path.StartsWith("following-sibling::"))
                {
                    followingSiblingMode = "following-sibling";
                }
                // The step must end in brackets holding only digits. For
                // "following-sibling::Button[@Name='OK'][2]" the text after the last '[' is "2]",
                // which trims to 2. An empty "[]" fails TryParse and leaves 0.
                if (RegexMatcher.IsMatch(@"^.*\[\d*\]$", path))
                {
                    int.TryParse(path.Split('[').Last().TrimEnd(']'), out followingSiblingIndex);
                }
                // This gives "following-sibling::*", "following-sibling::Button", "*" or a plain
                // type name such as "Edit", depending on the step.
                string childXpathControl = rootXpathControlRegex.Match(path).Value;

                String childXpathControlName = string.Empty;
                String childXpathControlClassName = string.Empty;
                String childXpathControlAutomationId = string.Empty;
                if (rootXpathControlNameRegex.Matches(path).Count > 0)
                {
                    childXpathControlName = rootXpathControlNameRegex.Match(path).Value.Split('\'')[0];
                }
                if (rootXpathControlClassNameRegex.Matches(path).Count > 0)
                {
                    childXpathControlClassName = rootXpathControlClassNameRegex.Match(path).Value.Split('\'')[0];
                }
                if (rootXpathControlAutomationIdRegex.Matches(path).Count > 0)
                {
                    childXpathControlAutomationId = rootXpathControlAutomationIdRegex.Match(path).Value.Split('\'')[0];
                }

                if (followingSiblingMode.Equals("following-sibling"))
                {
                    try
                    {
                        // [n] takes the nth matching sibling; without an index, or with [0], the first.
                        for (int i=Math.Max(followingSiblingIndex, 1);0<i;i--) 
                        if (childXpathControl.Equals("following-sibling::*"))
                        {
                            // Each pass starts from the sibling found by the previous pass, so
                            // index 2 hops twice. The "*" form passes no type, so only the
                            // attribute filters apply.
                            element = AutomationElementsTree.GetFollowingSibling(element, x =>
                                            (
                                            !childXpathControlName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlName, x.CurrentName) : true)
                                            &
                                            (!childXpathControlClassName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlClassName, x.CurrentClassName) : true)
                                            &
                                            (!childXpathControlAutomationId.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlAutomationId, x.CurrentAutomationId) : true)
                                            );
                        }
                        else
                        {
                            // The "following-sibling::" prefix is stripped, so
                            // "following-sibling::Button" passes "Button" as the type to match.
                            element = AutomationElementsTree.GetFollowingSibling(element, x =>
                                           (
                                           !childXpathControlName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlName, x.CurrentName) : true)
                                           &
                                           (!childXpathControlClassName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlClassName, x.CurrentClassName) : true)
                                           &
                                           (!childXpathControlAutomationId.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlAutomationId, x.CurrentAutomationId) : true),
                                           childXpathControl.Replace("following-sibling::", string.Empty));
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed sibling step is logged and leaves no element, as a sibling that
                        // is not found does.
                        Console.WriteLine("child error: " + e.Message);
                        element = null;
                    }
                }
                else
                {
                    // "*" searches descendants by attributes alone; any other control part is
                    // passed on as the type name.
                    if (childXpathControl.Equals("*"))
                    {
                        element = AutomationElementsTree.GetFirstDescendant(element, x =>
                               (!childXpathControlName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlName, x.CurrentName) : true)
                               &
                               (!childXpathControlClassName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlClassName, x.CurrentClassName) : true)
                               &
                               (!childXpathControlAutomationId.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlAutomationId, x.CurrentAutomationId) : true)
                           );
                    }
                    else
                    {
                        element = AutomationElementsTree.GetFirstDescendant(element, x =>
                                (!childXpathControlName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlName, x.CurrentName) : true)
                                &
                                (!childXpathControlClassName.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlClassName, x.CurrentClassName) : true)
                                &
                                (!childXpathControlAutomationId.Equals(string.Empty) ? RegexMatcher.IsMatch(childXpathControlAutomationId, x.CurrentAutomationId) : true),
                                childXpathControl
                            );
                    }
                }

            }

            // This is the element from the last step, or null when a sibling step threw.
            return element;
        }
    }
}
