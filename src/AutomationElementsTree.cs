/*
 * Wraps the UI Automation COM client with helpers that climb from an element to its top-level
 * window, read its first child, and search descendants, later siblings or desktop children. Each
 * search returns the first element that passes a caller predicate, and some can also be narrowed
 * by a control type name. Every method shares one static CUIAutomation instance and its
 * control-view walker. GetControlTypeId turns a type name into the numeric id that the typed
 * searches compare against CurrentControlType, and PropertyIds supplies the property id used to
 * build the type condition. Each search returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UIAutomationClient;


namespace SolsaLin {
	static class AutomationElementsTree {


		/// <summary>
		/// Created once by the static initializer and shared by every method. All element
		/// comparisons, conditions and root lookups go through it.
		/// </summary>
		static CUIAutomation automation = new CUIAutomation();
		/// <summary>
		/// The control view walker skips elements outside the control view, so every parent, child
		/// and sibling step below moves only between control-view elements.
		/// </summary>
		static IUIAutomationTreeWalker tree = automation.ControlViewWalker;

		/// <summary>
		/// Returns the ancestor directly under the desktop root, which is the top-level element
		/// holding the given element. The desktop root itself is returned unchanged.
		/// </summary>
		static public IUIAutomationElement TopLevel(IUIAutomationElement element) {

			var root = automation.GetRootElement();
			// Handled up front because the root has no parent under the root for the loop below to
			// stop at.
			if (automation.CompareElements(element, root) == 1) {
				return element;
			}
			// Climbs one parent at a time and stops when the next parent is the root, leaving
			// element one level below it. For example, a chain of button, pane, window, desktop
			// returns the window.
			while (true) {
				var parent = tree.GetParentElement(element);
				if (automation.CompareElements(parent, root) == 1) {  // CompareElements returns 1 if they are the same
					break;
				}
				element = parent;
			}
			return element;
		}



		/// <summary>
		/// Returns the first control-view child of element, or null when it has none.
		/// </summary>
		public static IUIAutomationElement ChildLevel(IUIAutomationElement element){
			return tree.GetFirstChildElement(element);
		}

		/// <summary>
		/// Maps a control type name to the UIA control type id that is matched against
		/// CurrentControlType. Names must match exactly and case-sensitively, so "Checkbox" or
		/// "button" falls through to the final id. A null name throws NullReferenceException.
		/// </summary>
		public static int GetControlTypeId(string controlTypeName) {
			// Checks run in order and the first exact Equals match wins. Each name appears once,
			// so reordering the checks does not change any result.
			if (controlTypeName.Equals("Button")) return 50000;
			if (controlTypeName.Equals("AppBar")) return 50040;
			if (controlTypeName.Equals("Pane")) return 50033;
			if (controlTypeName.Equals("Window")) return 50032;
			if (controlTypeName.Equals("Group")) return 50026;
			if (controlTypeName.Equals("ToolBar")) return 50021;
			if (controlTypeName.Equals("Tab")) return 50018;
			if (controlTypeName.Equals("Calendar")) return 50001;
			if (controlTypeName.Equals("CheckBox")) return 50002;
			if (controlTypeName.Equals("ComboBox")) return 50003;
			if (controlTypeName.Equals("Custom")) return 50025;
			if (controlTypeName.Equals("DataGrid")) return 50028;
			if (controlTypeName.Equals("DataItem")) return 50029;
			if (controlTypeName.Equals("Document")) return 50030;
			if (controlTypeName.Equals("Edit")) return 50004;
			if (controlTypeName.Equals("Header")) return 50034;
			if (controlTypeName.Equals("HeaderItem")) return 50035;
			if (controlTypeName.Equals("Hyperlink")) return 50005;
			if (controlTypeName.Equals("Image")) return 50006;
			if (controlTypeName.Equals("List")) return 50008;
			if (controlTypeName.Equals("ListItem")) return 50007;
			if (controlTypeName.Equals("Menu")) return 50009;
			if (controlTypeName.Equals("MenuBar")) return 50010;
			if (controlTypeName.Equals("MenuItem")) return 50011;
			if (controlTypeName.Equals("ProgressBar")) return 50012;
			if (controlTypeName.Equals("RadioButton")) return 50013;
			if (controlTypeName.Equals("ScrollBar")) return 50014;
			if (controlTypeName.Equals("Separator")) return 50038;
			if (controlTypeName.Equals("Slider")) return 50015;
			if (controlTypeName.Equals("Spinner")) return 50016;
			if (controlTypeName.Equals("SplitButton")) return 50031;
			if (controlTypeName.Equals("StatusBar")) return 50017;
			if (controlTypeName.Equals("TabItem")) return 50019;
			if (controlTypeName.Equals("Table")) return 50036;
			if (controlTypeName.Equals("Text")) return 50020;
			if (controlTypeName.Equals("Thumb")) return 50027;
			if (controlTypeName.Equals("TitleBar")) return 50037;
			if (controlTypeName.Equals("ToolTip")) return 50022;
			if (controlTypeName.Equals("Tree")) return 50023;
			// any other name is treated as a tree item
			return 50024;
		}

		/// <summary>
		/// Collects every descendant of root whose control type equals the id for controlTypeName.
		/// It then returns the first one that satisfies condition, in the order FindAll returned
		/// them, or null when none does or nothing was found. Because the type filter runs inside
		/// UI Automation, condition is only called on elements of that type.
		/// </summary>
		public static IUIAutomationElement GetFirstDescendant(IUIAutomationElement root, Func<IUIAutomationElement, bool> condition, string controlTypeName) {
			var typeCondition = automation.CreatePropertyCondition((int)PropertyIds.UIA_ControlTypePropertyId, GetControlTypeId(controlTypeName));
			// TreeScope_Descendants excludes root itself, so root is never returned even if it
			// would match.
			var elements = root.FindAll(TreeScope.TreeScope_Descendants, typeCondition);
			for (int i = 0; i < elements.Length; i++) {
				if (condition(elements.GetElement(i))) {
					return elements.GetElement(i);
				}
			}
			return null;
		}

		/// <summary>
		/// Same search without a type filter. The true condition makes FindAll return every
		/// descendant, so condition is called on each in turn until one passes, and the whole
		/// subtree is fetched up front.
		/// </summary>
		public static IUIAutomationElement GetFirstDescendant(IUIAutomationElement root, Func<IUIAutomationElement, bool> condition) {
			var trueCondition = automation.CreateTrueCondition();
			var elements = root.FindAll(TreeScope.TreeScope_Descendants, trueCondition);
			for (int i = 0; i < elements.Length; i++) {
				if (condition(elements.GetElement(i))) {
					return elements.GetElement(i);
				}
			}
			return null;
		}

		/// <summary>
		/// Searches the siblings after root at the same level and returns the first one condition
		/// accepts, or null. The recursive call starts again from the current sibling's next
		/// sibling, so condition can run several times on the same later sibling and should have no
		/// side effects.
		/// </summary>
		public static IUIAutomationElement GetFollowingSibling(IUIAutomationElement root, Func<IUIAutomationElement, bool> condition) {
			var sibling = tree.GetNextSiblingElement(root);
			while (sibling != null) {
				if (condition(sibling)) {
					return sibling;
				}
				var found = GetFollowingSibling(sibling, condition);
				if (found != null) {
					return found;
				}
				sibling = tree.GetNextSiblingElement(sibling);
			}
			return null;
		}

		/// <summary>
		/// Typed variant of the sibling search: a sibling is returned only when condition accepts
		/// it and its CurrentControlType equals the id for controlTypeName. Because condition is
		/// evaluated first, it still runs on siblings of other types.
		/// </summary>
		public static IUIAutomationElement GetFollowingSibling(IUIAutomationElement root, Func<IUIAutomationElement, bool> condition, string controlTypeName) {
			var sibling = tree.GetNextSiblingElement(root);
			while (sibling != null) {
				// The type id is recomputed for each sibling tested. An unrecognised name maps to
				// the tree item id, so a misspelt name can only match tree items.
				if (condition(sibling) && sibling.CurrentControlType == GetControlTypeId(controlTypeName)) {
					return sibling;
				}
				var found = GetFollowingSibling(sibling, condition, controlTypeName);
				if (found != null) {
					return found;
				}
				sibling = tree.GetNextSiblingElement(sibling);
			}
			return null;
		}

		/// <summary>
		/// Scans the direct control-view children of the desktop root and returns the first one
		/// condition accepts, or null when the list is exhausted.
		/// </summary>
		public static IUIAutomationElement GetFirstChild(IUIAutomationElement root, Func<IUIAutomationElement, bool> condition) {
			var child = tree.GetFirstChildElement(automation.GetRootElement());
			while (child != null) {
				if (condition(child)) {
					return child;
				}
				child = tree.GetNextSiblingElement(child);
			}
			return null;
		}

		/// <summary>
		/// Numeric UI Automation property ids. The code here casts UIA_ControlTypePropertyId to int
		/// to build the control type condition for FindAll.
		/// </summary>
		public enum PropertyIds {

			UIA_RuntimeIdPropertyId = 30000,
			UIA_BoundingRectanglePropertyId = 30001,
			UIA_ProcessIdPropertyId = 30002,
			UIA_ControlTypePropertyId = 30003,
			UIA_LocalizedControlTypePropertyId = 30004,
			UIA_NamePropertyId = 30005,
			UIA_AcceleratorKeyPropertyId = 30006,
			UIA_AccessKeyPropertyId = 30007,
			UIA_HasKeyboardFocusPropertyId = 30008,
			UIA_IsKeyboardFocusablePropertyId = 30009,
			UIA_IsEnabledPropertyId = 30010,
			UIA_AutomationIdPropertyId = 30011,
			UIA_ClassNamePropertyId = 30012,
			UIA_HelpTextPropertyId = 30013,
			UIA_ClickablePointPropertyId = 30014,
			UIA_CulturePropertyId = 30015,
			UIA_IsControlElementPropertyId = 30016,
			UIA_IsContentElementPropertyId = 30017,
			UIA_LabeledByPropertyId = 30018,
			UIA_IsPasswordPropertyId = 30019,
			UIA_NativeWindowHandlePropertyId = 30020,
			UIA_ItemTypePropertyId = 30021,
			UIA_IsOffscreenPropertyId = 30022,
			UIA_OrientationPropertyId = 30023,
			UIA_FrameworkIdPropertyId = 30024,
			UIA_IsRequiredForFormPropertyId = 30025,
			UIA_ItemStatusPropertyId = 30026,
			UIA_IsDockPatternAvailablePropertyId = 30027,
			UIA_IsExpandCollapsePatternAvailablePropertyId = 30028,
			UIA_IsGridItemPatternAvailablePropertyId = 30029,
			UIA_IsGridPatternAvailablePropertyId = 30030,
			UIA_IsInvokePatternAvailablePropertyId = 30031,
			UIA_IsMultipleViewPatternAvailablePropertyId = 30032,
			UIA_IsRangeValuePatternAvailablePropertyId = 30033,
			UIA_IsScrollPatternAvailablePropertyId = 30034,
			UIA_IsScrollItemPatternAvailablePropertyId = 30035,
			UIA_IsSelectionItemPatternAvailablePropertyId = 30036,
			UIA_IsSelectionPatternAvailablePropertyId = 30037,
			UIA_IsTablePatternAvailablePropertyId = 30038,
			UIA_IsTableItemPatternAvailablePropertyId = 30039,
			UIA_IsTextPatternAvailablePropertyId = 30040,
			UIA_IsTogglePatternAvailablePropertyId = 30041,
			UIA_IsTransformPatternAvailablePropertyId = 30042,
			UIA_IsValuePatternAvailablePropertyId = 30043,
			UIA_IsWindowPatternAvailablePropertyId = 30044,
			UIA_ValueValuePropertyId = 30045,
			UIA_ValueIsReadOnlyPropertyId = 30046,
			UIA_RangeValueValuePropertyId = 30047,
			UIA_RangeValueIsReadOnlyPropertyId = 30048,
			UIA_RangeValueMinimumPropertyId = 30049,
			UIA_RangeValueMaximumPropertyId = 30050,
			UIA_RangeValueLargeChangePropertyId = 30051,
			UIA_RangeValueSmallChangePropertyId = 30052,
			UIA_ScrollHorizontalScrollPercentPropertyId = 30053,
			UIA_ScrollHorizontalViewSizePropertyId = 30054,
			UIA_ScrollVerticalScrollPercentPropertyId = 30055,
			UIA_ScrollVerticalViewSizePropertyId = 30056,
			UIA_ScrollHorizontallyScrollablePropertyId = 30057,
			UIA_ScrollVerticallyScrollablePropertyId = 30058,
			UIA_SelectionSelectionPropertyId = 30059,
			UIA_SelectionCanSelectMultiplePropertyId = 30060,
			UIA_SelectionIsSelectionRequiredPropertyId = 30061,
			UIA_GridRowCountPropertyId = 30062,
			UIA_GridColumnCountPropertyId = 30063,
			UIA_GridItemRowPropertyId = 30064,
			UIA_GridItemColumnPropertyId = 30065,
			UIA_GridItemRowSpanPropertyId = 30066,
			UIA_GridItemColumnSpanPropertyId = 30067,
			UIA_GridItemContainingGridPropertyId = 30068,
			UIA_DockDockPositionPropertyId = 30069,
			UIA_ExpandCollapseExpandCollapseStatePropertyId = 30070,
			UIA_MultipleViewCurrentViewPropertyId = 30071,
			UIA_MultipleViewSupportedViewsPropertyId = 30072,
			UIA_WindowCanMaximizePropertyId = 30073,
			UIA_WindowCanMinimizePropertyId = 30074,
			UIA_WindowWindowVisualStatePropertyId = 30075,
			UIA_WindowWindowInteractionStatePropertyId = 30076,
			UIA_WindowIsModalPropertyId = 30077,
			UIA_WindowIsTopmostPropertyId = 30078,
			UIA_SelectionItemIsSelectedPropertyId = 30079,
			UIA_SelectionItemSelectionContainerPropertyId = 30080,
			UIA_TableRowHeadersPropertyId = 30081,
			UIA_TableColumnHeadersPropertyId = 30082,
			UIA_TableRowOrColumnMajorPropertyId = 30083,
			UIA_TableItemRowHeaderItemsPropertyId = 30084,
			UIA_TableItemColumnHeaderItemsPropertyId = 30085,
			UIA_ToggleToggleStatePropertyId = 30086,
			UIA_TransformCanMovePropertyId = 30087,
			UIA_TransformCanResizePropertyId = 30088,
			UIA_TransformCanRotatePropertyId = 30089,
			UIA_IsLegacyIAccessiblePatternAvailablePropertyId = 30090,
			UIA_LegacyIAccessibleChildIdPropertyId = 30091,
			UIA_LegacyIAccessibleNamePropertyId = 30092,
			UIA_LegacyIAccessibleValuePropertyId = 30093,
			UIA_LegacyIAccessibleDescriptionPropertyId = 30094,
			UIA_LegacyIAccessibleRolePropertyId = 30095,
			UIA_LegacyIAccessibleStatePropertyId = 30096,
			/// <summary>
			/// From this member on, no value is given explicitly, so each member is one more than
			/// the previous, starting at 30096 + 1 = 30097. Inserting or removing a member here
			/// shifts every id that follows it.
			/// </summary>
			UIA_LegacyIAccessibleHelpPropertyId,
			UIA_LegacyIAccessibleKeyboardShortcutPropertyId,
			UIA_LegacyIAccessibleSelectionPropertyId,
			UIA_LegacyIAccessibleDefaultActionPropertyId,
			UIA_AriaRolePropertyId,
			UIA_AriaPropertiesPropertyId,
			UIA_IsDataValidForFormPropertyId,
			UIA_ControllerForPropertyId,
			UIA_DescribedByPropertyId,
			UIA_FlowsToPropertyId,
			UIA_ProviderDescriptionPropertyId,
			UIA_IsItemContainerPatternAvailablePropertyId,
			UIA_IsVirtualizedItemPatternAvailablePropertyId,
			UIA_IsSynchronizedInputPatternAvailablePropertyId,
			UIA_OptimizeForVisualContentPropertyId,
			UIA_IsObjectModelPatternAvailablePropertyId,
			UIA_AnnotationAnnotationTypeIdPropertyId,
			UIA_AnnotationAnnotationTypeNamePropertyId,
			UIA_AnnotationAuthorPropertyId,
			UIA_AnnotationDateTimePropertyId,
			UIA_AnnotationTargetPropertyId,
			UIA_IsAnnotationPatternAvailablePropertyId,
			UIA_IsTextPattern2AvailablePropertyId,
			UIA_StylesStyleIdPropertyId,
			UIA_StylesStyleNamePropertyId,
			UIA_StylesFillColorPropertyId,
			UIA_StylesFillPatternStylePropertyId,
			UIA_StylesShapePropertyId,
			UIA_StylesFillPatternColorPropertyId,
			UIA_StylesExtendedPropertiesPropertyId,
			UIA_IsStylesPatternAvailablePropertyId,
			UIA_IsSpreadsheetPatternAvailablePropertyId,
			UIA_SpreadsheetItemFormulaPropertyId,
			UIA_SpreadsheetItemAnnotationObjectsPropertyId,
			UIA_SpreadsheetItemAnnotationTypesPropertyId,
			UIA_IsSpreadsheetItemPatternAvailablePropertyId,
			UIA_Transform2CanZoomPropertyId,
			UIA_IsTransformPattern2AvailablePropertyId,
			UIA_LiveSettingPropertyId,
			UIA_IsTextChildPatternAvailablePropertyId,
			UIA_IsDragPatternAvailablePropertyId,
			UIA_DragIsGrabbedPropertyId,
			UIA_DragDropEffectPropertyId,
			UIA_DragDropEffectsPropertyId,
			UIA_IsDropTargetPatternAvailablePropertyId,
			UIA_DropTargetDropTargetEffectPropertyId,
			UIA_DropTargetDropTargetEffectsPropertyId,
			UIA_DragGrabbedItemsPropertyId,
			UIA_Transform2ZoomLevelPropertyId,
			UIA_Transform2ZoomMinimumPropertyId,
			UIA_Transform2ZoomMaximumPropertyId,
			UIA_FlowsFromPropertyId,
			UIA_IsTextEditPatternAvailablePropertyId,
			UIA_IsPeripheralPropertyId,
			UIA_IsCustomNavigationPatternAvailablePropertyId,
			UIA_PositionInSetPropertyId,
			UIA_SizeOfSetPropertyId,
			UIA_LevelPropertyId,
			UIA_AnnotationTypesPropertyId,
			UIA_AnnotationObjectsPropertyId,
			UIA_LandmarkTypePropertyId,
			UIA_LocalizedLandmarkTypePropertyId,
			UIA_FullDescriptionPropertyId,
			UIA_FillColorPropertyId,
			UIA_OutlineColorPropertyId,
			UIA_FillTypePropertyId,
			UIA_VisualEffectsPropertyId,
			UIA_OutlineThicknessPropertyId,
			UIA_CenterPointPropertyId,
			UIA_RotationPropertyId,
			UIA_SizePropertyId,
			UIA_IsSelectionPattern2AvailablePropertyId,
			UIA_Selection2FirstSelectedItemPropertyId,
			UIA_Selection2LastSelectedItemPropertyId,
			UIA_Selection2CurrentSelectedItemPropertyId,
			UIA_Selection2ItemCountPropertyId,
			UIA_HeadingLevelPropertyId,
			UIA_IsDialogPropertyId
		}

	}
}
