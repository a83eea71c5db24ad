// Stand-in for Windows UI Automation (the UIAutomationClient COM interop), which these machines
// lack: only the members that SolsaLin calls, over the in-memory desktop of CUIAutomation.
namespace UIAutomationClient
{
    public interface IUIAutomationElement
    {
        int CurrentControlType { get; }
        string CurrentName { get; }
        string CurrentClassName { get; }
        string CurrentAutomationId { get; }
        IUIAutomationElementArray FindAll(TreeScope scope, IUIAutomationCondition condition);
    }

    public interface IUIAutomationElementArray
    {
        int Length { get; }
        IUIAutomationElement GetElement(int index);
    }

    public interface IUIAutomationTreeWalker
    {
        IUIAutomationElement GetParentElement(IUIAutomationElement element);
        IUIAutomationElement GetFirstChildElement(IUIAutomationElement element);
        IUIAutomationElement GetNextSiblingElement(IUIAutomationElement element);
    }

    public interface IUIAutomationCondition
    {
    }

    public enum TreeScope
    {
        TreeScope_Descendants = 4
    }

    public static class UIA_ControlTypeIds
    {
        public const int UIA_ButtonControlTypeId = 50000;
        public const int UIA_GroupControlTypeId = 50026;
        public const int UIA_WindowControlTypeId = 50032;
        public const int UIA_PaneControlTypeId = 50033;
    }
}
