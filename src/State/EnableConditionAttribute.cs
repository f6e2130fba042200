/*
 * Marks a public static method as the handler for one EnableConditions value; ConditionProcessor
 * reads the attribute and ORs its value with a category flag.
 */
using System;

namespace DWLManager.Workspace.State
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class EnableConditionAttribute : Attribute
    {
        public EnableConditionAttribute(EnableConditions conditions)
        {
            Conditions = conditions;
        }

        public EnableConditions Conditions { get; private set; }
    }
}
