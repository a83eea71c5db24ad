/*
 * Builds the HTML block for one instruction method by reflecting over its parameters. Each
 * parameter's RobotFieldConfig attribute decides the markup: a dropdown or an editable link, plus
 * optional extra buttons and an inline script. The parameter markup and a wrapped title are then
 * substituted into a template read from Frontend/RobotBlocks, with one template for scope
 * instructions and another for plain ones. The finished HTML is left in result.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace SolsaLin
{
    public class InstructionConfig
    {
        /// <summary>
        /// Stays string.Empty when anything in the outer try throws, for example when a template
        /// file cannot be read.
        /// </summary>
        public string result = string.Empty;

        /// <summary>
        /// isScope selects the template and also controls whether a SCOPENAME parameter gets its
        /// own label.
        /// </summary>
        public InstructionConfig(MethodInfo findMethod, bool isScope, string titleOnTile, string description)
        {
            String instructionLine = string.Empty;

            string method_name = findMethod.Name;

            try
            {
                var methodParameters = findMethod.GetParameters();

                // The title becomes three links: an editable name, an info icon whose tooltip is
                // description, and a collapse toggle for the following div.
                titleOnTile = "<a href = \"javascript:void(0)\" class=\"col-md-10\" onclick=\"editableInputs(this)\" onmouseover=\"$(this).tooltip('show')\" data-original-title=\"Click to assign custom name\" >" + titleOnTile + "</a>"
                    + "<a href = \"javascript:void(0)\" class=\"fas fa-info-circle\" onmouseover=\"$(this).tooltip('show')\" data-original-title=\"" + description + "\"></a>"
                    + "<a href = \"javascript:void(0)\" class=\"fas fa-compress\" onclick=\"collapseItemToggle(($(this).parent().next('div')))\" onmouseover=\"$(this).tooltip('show')\" data-original-title=\"Toggle collapse\" ></a>";

                foreach (var parameter in methodParameters)
                {
                    // The ToUpper comparison makes the match case-insensitive, so "scopeName"
                    // qualifies. The placeholder shown is the literal text "string.Empty".
                    if (parameter.Name.ToUpper().Equals("SCOPENAME") & !isScope)
                    {
                        instructionLine += "<label class=\"scopename col-md-12\">" + parameter.Name + ": <a href = \"javascript:void(0)\"  onclick=\"editableInputs(this)\"  robotinput=\"" + parameter.Name + "\">string.Empty</a></label>";
                        continue;
                    }
                    try
                    {
                        // GetCustomAttribute returns null for a parameter without
                        // RobotFieldConfig, so this first property read throws. The catch below
                        // then renders a plain EMPTY field.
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

                        // Boolean defaults print as "True" or "False" and are lowercased for the
                        // front end. A null defaultValue throws here and falls back to the EMPTY
                        // field.
                        if (defaultValue.ToString().ToLower() == "false" | defaultValue.ToString().ToLower() == "true")
                        {
                            defaultValue = defaultValue.ToString().ToLower();
                        }

                        Trace.WriteLine("Instruction '" + method_name + "' parameter '" + parameter.Name + "' type is '" + fieldType.ToString() + "'");

                        // The "n" format gives 32 hex digits without hyphens. The id appears only
                        // in the menu's aria-labelledby.
                        String dropdownId = Guid.NewGuid().ToString("n");
                        String fieldMarkup = string.Empty;
                        if (isDropdown)
                        {
                            String dropdownItems = string.Empty;

                            foreach (var option in dropdownArray)
                            {
                                Object optionText = option;
                                // String options are quoted, so option Left becomes "\"Left\"".
                                // Because of the quotes, the true/false lowercasing below only
                                // changes non-string options, turning a bool True into "true".
                                if (fieldType == typeof(string))
                                {
                                    optionText = string.Format("\"{0}\"", option);
                                }
                                if (optionText.ToString().ToLower() == "false" | optionText.ToString().ToLower() == "true")
                                {
                                    optionText = optionText.ToString().ToLower();
                                }
                                
                                dropdownItems += "<a class=\"dropdown-item\" onclick=\"changeDir(($(this).parent().prev('a')), ($(this).text()))\" href=\"javascript:void(0)\">" + optionText + "</a> ";
                            }
                            // The type needs a public constructor taking one object, which is
                            // called with null, and a public string[] property named "array". If
                            // either is missing or the cast fails, the error is written to the
                            // console and the static options remain.
                            if (dropdownAddArrayFromType != null)
                            {
                                try
                                {
                                    Trace.WriteLine("Dropdown Collection from Type: " + dropdownAddArrayFromType.Name);
                                    Type[] cTypes = { typeof(object) };
                                    object inst = dropdownAddArrayFromType.GetConstructor(cTypes).Invoke(new object[] { null });
                                    foreach (String option in (string[])dropdownAddArrayFromType.GetProperty("array").GetValue(inst, null))
                                    {
                                        String optionText = option;
                                        if (fieldType == typeof(String))
                                        {
                                            optionText = "\"" + option + "\"";
                                        }
                                        if (optionText.ToLower() == "false" | optionText.ToLower() == "true")
                                        {
                                            optionText = optionText.ToLower();
                                        }
   
                                        dropdownItems += "<a class=\"dropdown-item\" onclick=\"changeDir(($(this).parent().prev('a')), ($(this).text()))\" href=\"javascript:void(0)\">" + optionText + "</a> ";
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.Write(e.ToString());
                                }
                            }

                            // Adds a text box inside the menu. Its Submit button passes the typed
                            // value to changeDir for the same toggle link.
                            if (enableCustomDropdownInput)
                            {
                                dropdownItems += "<div class=\"input-group sticky-top\">"
                                        + "<input type=\"text\" class=\"form-control\" placeholder=\" input...\" aria-label=\"customDropdownValue\" aria-describedby=\"basic-addon2\" onkeyup=\"codeCompletion(this)\">"
                                        + "<div class=\"input-group-append\">"
                                        + "<button class=\"btn btn-outline-secondary\" type=\"button\" onclick=\"changeDir(($(this).parent().parent().parent().prev('a')), ($(this).parent().prev('input').val()))\">Submit</button>"
                                        + "</div>"
                                        + "</div>";
                            }

                            // The toggle shows defaultValue, and its robotinput attribute carries
                            // the parameter name that ties the chosen value back to the parameter.
                            fieldMarkup = string.Format("<a class=\"btn btn-primary-custom btn-sm dropdown-toggle\" type=\"button\"  data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\" robotinput=\"{0}\"> {1} </a>", parameter.Name, defaultValue)
                                    + "<div class=\"dropdown-menu\" aria-labelledby=\"dropdown" + dropdownId + "\" x-placement=\"bottom-start\" style=\"position: absolute; transform: translate3d(12px, 31px, 0px); top: 0px; left: 0px; will-change: transform;\">" + dropdownItems + "</div>";
                        }
                        else
                        {
                            // Non-dropdown fields are a single editable link with the same
                            // robotinput mapping.
                            fieldMarkup = string.Format("<a href = \"javascript:void(0)\"  onclick=\"editableInputs(this)\"  robotinput=\"{0}\">{1}</a>", parameter.Name, defaultValue);
                        }

                        instructionLine += "<label class=\"col-md-12\">" + parameter.Name + ": " + fieldMarkup + " </label>";

                        // The button follows the label directly, so prev('label').find('a')
                        // reaches this parameter's value link.
                        if (addIndicateOnScreenButton)
                        {
                            instructionLine += "<button class=\"btn btn-sm btn-primary-custom\" onclick=\"indicateOnScreen(($(this).prev('label').find('a')))\">Indicate on screen</button>";
                        }
                        // customButtonJS becomes the body of the handler, which receives the value
                        // link as value.
                        if (addCustomButton)
                        {
                            // The handler function is named after the method and the parameter.
                            instructionLine += "<button class=\"btn btn-sm btn-primary-custom\" onclick=\"" + method_name + parameter.Name + "clickHandler(($(this).prev('label').find('a')))\">" + customButtonName + "</button>"
                                         + "<script>function " + method_name + parameter.Name + "clickHandler(value) {" + customButtonJS + "}</script>";
 
                        }

                    }
                    catch (Exception)
                    {
                        // Used whenever reading the attribute or building the field throws, so
                        // every parameter still gets an editable EMPTY field.
                        instructionLine += "<label class=\"col-md-12\">" + parameter.Name + ": <a href = \"javascript:void(0)\"  onclick=\"editableInputs(this)\"  robotinput=\"" + parameter.Name + "\">EMPTY</a></label>";
                    }
                }
                if (isScope)
                {
                    // The path is resolved against the current working directory, not the assembly
                    // location. Every occurrence of the three brace placeholders is replaced.
                    string genericElementForScope = File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), "Frontend", "RobotBlocks", "genericLayoutWithScope.html"));

                    result = genericElementForScope.Replace("{findMethod.Name}", findMethod.Name).Replace("{titleOnTile}", titleOnTile).Replace("{instructionLine}", instructionLine);
                }
                else
                {
                    string genericElementForNoScopeInstruction = File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), "Frontend", "RobotBlocks", "genericLayoutNoScope.html"));

                    result = genericElementForNoScopeInstruction.Replace("{findMethod.Name}", findMethod.Name).Replace("{titleOnTile}", titleOnTile).Replace("{instructionLine}", instructionLine);
                }

            }
            catch (Exception ex)
            {
                // The exception is only traced, so callers see result still empty.
                Trace.WriteLine(ex.ToString());
            }
        }
    }
}
