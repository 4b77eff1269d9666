/*
 * Attribute applied with a name argument, which is recorded only in the assembly metadata.
 */
using System;

namespace App.Diagram {
    internal class AssemblyInfoAttribute : Attribute {
        public AssemblyInfoAttribute(string name) {
        }
    }
}
