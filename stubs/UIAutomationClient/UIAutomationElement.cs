// Stand-in for Windows UI Automation: one element of the in-memory desktop, built by the caller.
using System;
using System.Collections.Generic;

namespace UIAutomationClient
{
    public class UIAutomationElement : IUIAutomationElement
    {
        internal UIAutomationElement parent;
        internal readonly List<UIAutomationElement> children = new List<UIAutomationElement>();

        public UIAutomationElement(int controlType, string name, string className, string automationId, params UIAutomationElement[] children)
        {
            CurrentControlType = controlType;
            CurrentName = name ?? string.Empty;
            CurrentClassName = className ?? string.Empty;
            CurrentAutomationId = automationId ?? string.Empty;
            foreach (var child in children)
            {
                Add(child);
            }
        }

        public int CurrentControlType { get; }
        public string CurrentName { get; }
        public string CurrentClassName { get; }
        public string CurrentAutomationId { get; }

        public void Add(UIAutomationElement child)
        {
            child.parent = this;
            children.Add(child);
        }

        /// <summary>
        /// Descendants in tree order (depth first) that meet the condition.
        /// </summary>
        public IUIAutomationElementArray FindAll(TreeScope scope, IUIAutomationCondition condition)
        {
            var found = new List<IUIAutomationElement>();
            // The scope argument is ignored and all descendants are always searched, unlike
            // Windows UI Automation, which honours the TreeScope given; only conditions made by
            // this CUIAutomation are accepted.
            Collect(this, ((CUIAutomation.Condition)condition).test, found);
            return new ElementArray(found);
        }

        static void Collect(UIAutomationElement element, Func<IUIAutomationElement, bool> test, List<IUIAutomationElement> found)
        {
            foreach (var child in element.children)
            {
                if (test(child))
                {
                    found.Add(child);
                }
                Collect(child, test, found);
            }
        }

        class ElementArray : IUIAutomationElementArray
        {
            readonly List<IUIAutomationElement> elements;

            public ElementArray(List<IUIAutomationElement> elements)
            {
                this.elements = elements;
            }

            public int Length => elements.Count;

            public IUIAutomationElement GetElement(int index) => elements[index];
        }
    }
}
