/*
 * Configures how InstructionConfig renders one instruction parameter. The constructor's defaults
 * make a bare attribute produce a plain editable text field showing EMPTY.
 */
using System;

namespace SolsaLin
{
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class RobotFieldConfig : Attribute
    {
        public RobotFieldConfig()
        {
            fieldType = typeof(string);
            defaultValue = "EMPTY";
            isDropdown = false;
            dropdownEnableCustomInput = false;
            addIndicateOnScreenButton = false;
            dropdownArray = new object[] { };
            dropdownAddArrayFromType = null;
            addCustomButton = false;
            customButtonJS = "$.alert(\"No action registered on this button !\");";
            customButtonName = "Generic button";
        }

        public Type fieldType { get; set; }
        public bool isDropdown { get; set; }
        public bool dropdownEnableCustomInput { get; set; }
        public Object[] dropdownArray { get; set; }
        public Object defaultValue { get; set; }
        /// <summary>
        /// InstructionConfig builds this type with a constructor taking one object and reads its
        /// string[] property named "array" for extra options.
        /// </summary>
        public Type dropdownAddArrayFromType { get; set; }
        public bool addIndicateOnScreenButton { get; set; }

        public bool addCustomButton { get; set; }

        public String customButtonJS { get; set; }

        public String customButtonName { get; set; }
    }
}
