/*
 * Sets the assembly version and declares an attribute whose constructor does not store its string
 * argument.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("1.0.0.0")]

namespace App.Diagram
{
	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str)
		{
		}
	}
}
