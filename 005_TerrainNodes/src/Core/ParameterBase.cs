using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using TerrainNodes;

namespace Core
{
	/// <summary>
	/// The base of every node's settings. Its parameters are the public properties its classes
	/// declare with a [DisplayName]: each is saved under the key of its [ConnectorName] (else of
	/// its display name) and copied by CopyFrom. [CurveEditor] properties (curves, lists, owners)
	/// are left to the class that declares them, which saves them itself; CopyFrom copies their
	/// lists into new ones and leaves ICopyable values (a curve, also one a copy cleared to null) to
	/// the class's own CopyFrom.
	/// </summary>
	public abstract class ParameterBase : IBatchInfo, ICopyable, IGraphNode
	{
		public void imethod_2(ICopyable source) => CopyFrom(source);

		public virtual void CopyFrom(ICopyable source)
		{
			foreach (PropertyInfo property in Properties(GetType()).Where(p => p.DeclaringType.IsInstanceOfType(source)))
			{
				object value = property.GetValue(source);
				if (typeof(ICopyable).IsAssignableFrom(property.PropertyType) || value is ICopyable)
				{
					continue;
				}
				if (value is IList && value.GetType().IsGenericType)
				{
					value = Activator.CreateInstance(value.GetType(), value);
				}
				property.SetValue(this, value);
			}
		}

		public void Attach(ICopyable source) => CopyFrom(source);

		public virtual void Serialize(DataWriter writer) => WriteData(writer);

		public virtual void Deserialize(DataReader reader) => ReadData(reader);

		public virtual void WriteData(DataWriter writer)
		{
			foreach (PropertyInfo property in SavedProperties(GetType()))
			{
				using (SerializationScope.BeginWrite(writer, Key(property)))
				{
					WriteValue(writer, property.PropertyType, property.GetValue(this));
				}
			}
		}

		/// <summary>
		/// A parameter missing from the document keeps its current value.
		/// </summary>
		public virtual void ReadData(DataReader reader)
		{
			foreach (PropertyInfo property in SavedProperties(GetType()))
			{
				int key = Key(property);
				if (reader.TryBeginSection(key, ReadFlags.Optional))
				{
					property.SetValue(this, ReadValue(reader, property.PropertyType));
					reader.EndSection(key);
				}
			}
		}

		/// <summary>
		/// Each class's own, so a setting that hides one of its base class by name (the
		/// Mandelbrot's iteration count over the grid width) is one more setting.
		/// </summary>
		private static IEnumerable<PropertyInfo> Properties(Type type)
		{
			return Types(type).SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && (p.IsDefined(typeof(DisplayNameAttribute)) || p.IsDefined(typeof(CurveEditorAttribute))));
		}

		private static IEnumerable<Type> Types(Type type)
		{
			for (Type t = type; t != typeof(ParameterBase); t = t.BaseType)
			{
				yield return t;
			}
		}

		private static IEnumerable<PropertyInfo> SavedProperties(Type type)
		{
			return Properties(type).Where(p => !p.IsDefined(typeof(CurveEditorAttribute))).OrderBy(Key);
		}

		private static int Key(PropertyInfo property)
		{
			ConnectorNameAttribute connectorName = property.GetCustomAttribute<ConnectorNameAttribute>();
			return KeyRegistry.GetKey(connectorName != null ? connectorName.Name : property.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
		}

		private static void WriteValue(DataWriter writer, Type type, object value)
		{
			if (type.IsEnum)
			{
				writer.WriteInt32(Convert.ToInt32(value));
			}
			else if (type == typeof(bool))
			{
				writer.WriteBoolean((bool)value);
			}
			else if (type == typeof(int))
			{
				writer.WriteInt32((int)value);
			}
			else if (type == typeof(uint))
			{
				writer.WriteUInt32((uint)value);
			}
			else if (type == typeof(float))
			{
				writer.WriteSingle((float)value);
			}
			else if (type == typeof(Guid))
			{
				writer.WriteGuid((Guid)value);
			}
			else if (type == typeof(Color))
			{
				writer.WriteColor((Color)value);
			}
			else if (type == typeof(ColorRampEntry))
			{
				writer.WriteUInt32(((ColorRampEntry)value).ToPackedColor());
			}
			else
			{
				writer.WriteString((string)value);
			}
		}

		private static object ReadValue(DataReader reader, Type type)
		{
			if (type.IsEnum)
			{
				return Enum.ToObject(type, reader.ReadInt32());
			}
			if (type == typeof(bool))
			{
				return reader.ReadBoolean();
			}
			if (type == typeof(int))
			{
				return reader.ReadInt32();
			}
			if (type == typeof(uint))
			{
				return reader.ReadUInt32();
			}
			if (type == typeof(float))
			{
				return reader.ReadSingle();
			}
			if (type == typeof(Guid))
			{
				return reader.ReadGuid();
			}
			if (type == typeof(Color))
			{
				return reader.ReadColor();
			}
			if (type == typeof(ColorRampEntry))
			{
				return new ColorRampEntry(reader.ReadUInt32());
			}
			return reader.ReadString();
		}
	}
}
