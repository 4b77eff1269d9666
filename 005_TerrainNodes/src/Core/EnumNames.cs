using System;
using System.ComponentModel;
using System.Reflection;

namespace Core
{
	public static class EnumNames
	{
		/// <summary>
		/// The member's Description, or its name where it has none.
		/// </summary>
		public static string GetName<T>(T value) where T : struct
		{
			string name = value.ToString();
			FieldInfo field = typeof(T).GetField(name);
			DescriptionAttribute description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return description == null ? name : description.Description;
		}
	}
}
