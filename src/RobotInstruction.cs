/*
 * An attribute with no properties, so only its presence carries meaning.
 */
using System;

namespace SolsaLin
{
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class RobotInstruction : Attribute
    {
        public RobotInstruction()
        {

        }
    }
}
