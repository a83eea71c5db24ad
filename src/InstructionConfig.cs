using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace SolsaLin
{
    /// <summary>
    /// Builds the editor HTML block for one instruction method; result stays empty if anything
    /// outside the per-parameter handling throws.
    /// </summary>
    public class InstructionConfig
    {
        public string result = string.Empty;

        public InstructionConfig(MethodInfo findMethod, bool isScope, string titleOnTile, string description)
        {
            String get_objects = string.Empty;

            string method_name = findMethod.Name;

            try
            {
                var methodParameters = findMethod.GetParameters();

                // Title and description go into the markup unescaped, so quotes or angle brackets
                // in them change the HTML.
                titleOnTile = "<a href = \"javascript:void(0)\" class=\"col-md-10\" onclick=\"editableInputs(this)\" onmouseover=\"$(this).tooltip('show')\" data-original-title=\"Click to assign custom name\" >" + titleOnTile + "</a>"
                    + "<a href = \"javascript:void(0)\" class=\"fas fa-info-circle\" onmouseover=\"$(this).tooltip('show')\" data-original-title=\"" + description + "\"></a>"
                    + "<a href = \"javascript:void(0)\" class=\"fas fa-compress\" onclick=\"collapseItemToggle(($(this).parent().next('div')))\" onmouseover=\"$(this).tooltip('show')\" data-original-title=\"Toggle collapse\" ></a>";

                foreach (var parameter in methodParameters)
                {
                    // A scope-name parameter on a non-scope instruction gets a plain editable
                    // label and skips attribute lookup.
                    if (parameter.Name.ToUpper().Equals("SCOPENAME") & !isScope)
                    {
                        get_objects += "<label class=\"scopename col-md-12\">" + parameter.Name + ": <a href = \"javascript:void(0)\"  onclick=\"editableInputs(this)\"  robotinput=\"" + parameter.Name + "\">string.Empty</a></label>";
                        continue;
                    }
                    try
                    {
                        // A parameter without RobotFieldConfig throws here and falls to the catch,
                        // which renders an editable EMPTY field.
                        Type fieldType = parameter.GetCustomAttribute<RobotFieldConfig>(true).fieldType;
                        Object defaultValue = parameter.GetCustomAttribute<RobotFieldConfig>(true).defaultValue;
                        bool isDropdown = parameter.GetCustomAttribute<RobotFieldConfig>(true).isDropdown;
                        Object[] dropdownArray = parameter.GetCustomAttribute<RobotFieldConfig>(true).dropdownArray;
                        bool enableCustomDropdownInput = parameter.GetCustomAttribute<RobotFieldConfig>(true).dropdownEnableCustomInput;
                        bool addIndicateOnScreenButton = parameter.GetCustomAttribute<RobotFieldConfig>(true).addIndicateOnScreenButton;
                        Type dropdownAddArrayFromType = parameter.GetCustomAttribute<RobotFieldConfig>(true).dropdownAddArrayFromType;
                        bool addCustomButton = parameter.GetCustomAttribute<RobotFieldConfig>(true).addCustomButton;
                        String customButtonJS = parameter.GetCustomAttribute<RobotFieldConfig>(true).customButtonJS;
                        String customButtonName = parameter.GetCustomAttribute<RobotFieldConfig>(true).customButtonName;

                        // Booleans are lower-cased so the editor shows true/false rather than
                        // True/False.
                        if (defaultValue.ToString().ToLower() == "false" | defaultValue.ToString().ToLower() == "true")
                        {
                            defaultValue = defaultValue.ToString().ToLower();
                        }

                        Trace.WriteLine("Instruction '" + method_name + "' parameter '" + parameter.Name + "' type is '" + fieldType.ToString() + "'");

                        // A fresh id per field, used only in the dropdown's aria-labelledby.
                        String get_fieldType = Guid.NewGuid().ToString("n");
                        String get_ob = string.Empty;
                        if (isDropdown)
                        {
                            String get_a = string.Empty;

                            foreach (var use_a in dropdownArray)
                            {
                                Object val_a = use_a;
                                if (fieldType == typeof(string))
                                {
                                    // String options are shown quoted, e.g. abc becomes "abc", so
                                    // a chosen value reads as a string literal.
                                    val_a = string.Format("\"{0}\"", use_a);
                                }
                                if (val_a.ToString().ToLower() == "false" | val_a.ToString().ToLower() == "true")
                                {
                                    val_a = val_a.ToString().ToLower();
                                }
                                
                                get_a += "<a class=\"dropdown-item\" onclick=\"changeDir(($(this).parent().prev('a')), ($(this).text()))\" href=\"javascript:void(0)\">" + val_a.ToString() + "</a> ";
                            }
                            if (dropdownAddArrayFromType != null)
                            {
                                try
                                {
                                    Trace.WriteLine("Dropdown Collection from Type: " + dropdownAddArrayFromType.Name);
                                    // The type needs a public constructor taking one object and a
                                    // public string[] property named array; anything else is
                                    // written to the console and the extra options are skipped.
                                    Type t = dropdownAddArrayFromType;
                                    Type[] cTypes = { typeof(object) };
                                    object inst = t.GetConstructor(cTypes).Invoke(new object[] { null });
                                    foreach (String par in (string[])t.GetProperty("array").GetValue(inst, null))
                                    {
                                        String val_a = par;
                                        if (fieldType == typeof(String))
                                        {
                                            val_a = "\"" + par + "\"";
                                        }
                                        if (val_a.ToString().ToLower() == "false" | val_a.ToString().ToLower() == "true")
                                        {
                                            val_a = val_a.ToString().ToLower();
                                        }
   
                                        get_a += "<a class=\"dropdown-item\" onclick=\"changeDir(($(this).parent().prev('a')), ($(this).text()))\" href=\"javascript:void(0)\">" + val_a.ToString() + "</a> ";
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.Write(e.ToString());
                                }
                            }

                            if (enableCustomDropdownInput)
                            {
                                get_a += "<div class=\"input-group sticky-top\">"
                                        + "<input type=\"text\" class=\"form-control\" placeholder=\" input...\" aria-label=\"customDropdownValue\" aria-describedby=\"basic-addon2\" onkeyup=\"codeCompletion(this)\">"
                                        + "<div class=\"input-group-append\">"
                                        + "<button class=\"btn btn-outline-secondary\" type=\"button\" onclick=\"changeDir(($(this).parent().parent().parent().prev('a')), ($(this).parent().prev('input').val()))\">Submit</button>"
                                        + "</div>"
                                        + "</div>";
                            }

                            get_ob = string.Format("<a class=\"btn btn-primary-custom btn-sm dropdown-toggle\" type=\"button\"  data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\" robotinput=\"{0}\"> {1} </a>", parameter.Name, defaultValue)
                                    + "<div class=\"dropdown-menu\" aria-labelledby=\"dropdown" + get_fieldType + "\" x-placement=\"bottom-start\" style=\"position: absolute; transform: translate3d(12px, 31px, 0px); top: 0px; left: 0px; will-change: transform;\">" + get_a + "</div>";
                        }
                        else
                        {
                            get_ob = string.Format("<a href = \"javascript:void(0)\"  onclick=\"editableInputs(this)\"  robotinput=\"{0}\">{1}</a>", parameter.Name, defaultValue);
                        }

                        get_objects += "<label class=\"col-md-12\">" + parameter.Name + ": " + get_ob + " </label>";

                        if (addIndicateOnScreenButton)
                        {
                            get_objects += "<button class=\"btn btn-sm btn-primary-custom\" onclick=\"indicateOnScreen(($(this).prev('label').find('a')))\">Indicate on screen</button>";
                        }
                        if (addCustomButton)
                        {
                            // The handler function is named after the method and the parameter.
                            get_objects += "<button class=\"btn btn-sm btn-primary-custom\" onclick=\"" + method_name + parameter.Name + "clickHandler(($(this).prev('label').find('a')))\">" + customButtonName + "</button>"
                                         + "<script>function " + method_name + parameter.Name + "clickHandler(value) {" + customButtonJS + "}</script>";
 
                        }

                    }
                    catch (Exception)
                    {
                        get_objects += "<label class=\"col-md-12\">" + parameter.Name + ": <a href = \"javascript:void(0)\"  onclick=\"editableInputs(this)\"  robotinput=\"" + parameter.Name + "\">EMPTY</a></label>";
                    }
                }
                if (isScope)
                {
                    // Templates are read relative to the working directory, not the assembly
                    // location.
                    string genericElementForScope = File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), "Frontend", "RobotBlocks", "genericLayoutWithScope.html"));

                    // Fills the three placeholders by plain text replacement; every occurrence is
                    // replaced.
                    result = genericElementForScope.Replace("{findMethod.Name}", findMethod.Name).Replace("{titleOnTile}", titleOnTile).Replace("{instructionLine}", get_objects);
                }
                else
                {
                    string genericElementForNoScopeInstruction = File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), "Frontend", "RobotBlocks", "genericLayoutNoScope.html"));

                    result = genericElementForNoScopeInstruction.Replace("{findMethod.Name}", findMethod.Name).Replace("{titleOnTile}", titleOnTile).Replace("{instructionLine}", get_objects);
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }
    }
}
