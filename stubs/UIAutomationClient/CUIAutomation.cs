// Stand-in for Windows UI Automation: the automation object over one in-memory desktop that every
// instance shares. A caller puts a window on it with CUIAutomation.Desktop.Add(...).
using System;

namespace UIAutomationClient
{
    public class CUIAutomation
    {
        const int controlTypePropertyId = 30003;

        public static readonly UIAutomationElement Desktop = new UIAutomationElement(UIA_ControlTypeIds.UIA_PaneControlTypeId, "Desktop", string.Empty, string.Empty);

        public IUIAutomationTreeWalker ControlViewWalker { get; } = new TreeWalker();

        public IUIAutomationElement GetRootElement()
        {
            return Desktop;
        }

        public int CompareElements(IUIAutomationElement el1, IUIAutomationElement el2)
        {
            return el1 == el2 ? 1 : 0;
        }

        public IUIAutomationCondition CreatePropertyCondition(int propertyId, object value)
        {
            // Only the control type property is supported here, and any other property ID throws,
            // unlike Windows UI Automation, which builds a condition for any property.
            if (propertyId != controlTypePropertyId)
            {
                throw new NotSupportedException("The stand-in knows only the control type property.");
            }
            return new Condition(x => x.CurrentControlType == (int)value);
        }

        public IUIAutomationCondition CreateTrueCondition()
        {
            return new Condition(x => true);
        }

        internal class Condition : IUIAutomationCondition
        {
            internal readonly Func<IUIAutomationElement, bool> test;

            public Condition(Func<IUIAutomationElement, bool> test)
            {
                this.test = test;
            }
        }

        class TreeWalker : IUIAutomationTreeWalker
        {
            public IUIAutomationElement GetParentElement(IUIAutomationElement element)
            {
                return ((UIAutomationElement)element).parent;
            }

            public IUIAutomationElement GetFirstChildElement(IUIAutomationElement element)
            {
                var children = ((UIAutomationElement)element).children;
                return children.Count > 0 ? children[0] : null;
            }

            public IUIAutomationElement GetNextSiblingElement(IUIAutomationElement element)
            {
                var parent = ((UIAutomationElement)element).parent;
                if (parent == null)
                {
                    return null;
                }
                int index = parent.children.IndexOf((UIAutomationElement)element);
                return index + 1 < parent.children.Count ? parent.children[index + 1] : null;
            }
        }
    }
}
