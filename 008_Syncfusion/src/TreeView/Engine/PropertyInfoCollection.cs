/*
 * Reads and writes property values on data objects by name through reflection, accepting plain
 * names, dotted paths such as "A.B" and bracketed indexer segments such as "Items[2]" or
 * "Map[Key]". GetValue and SetValue handle a plain name through the PropertyInfoCollection they
 * are called on. Dotted or bracketed names go to the complex walkers, which split on dots and
 * resolve each segment against a new PropertyInfoCollection built for the runtime type of the
 * value just reached. PropertyInfoCollection maps each public property name of a type to its
 * PropertyInfo.
 */
using Syncfusion.Maui.TreeView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Syncfusion.TreeView.Engine
{
    internal static class PropertyInfoExtensions
	{
		/// <summary>
		/// Check whether the propertyName is in this format CustomerID[Title]
		/// </summary>
		/// <param name="propertyName">Returns pure propertyName without indexer syntax like[Title]</param>
		/// <param name="indexerValue">Returns the index value from property name</param>
		public static bool IsIndexerProperty(ref string propertyName, ref string indexerValue)
		{
			// Only the first '[' and the first ']' are used, so "Orders[3]" gives indexerValue "3"
			// and propertyName "Orders". Both ref arguments keep their values when there is no
			// '['.
			int startIndex = propertyName.IndexOf('[');
			if (startIndex > -1)
			{
				int endIndex = propertyName.IndexOf(']');
				indexerValue = propertyName.Substring(startIndex + 1, endIndex - startIndex - 1);
				propertyName = propertyName.Substring(0, startIndex);
				return true;
			}
			return false;
		}
		public static object GetValue(this PropertyInfoCollection collection, object rowData, string propName)
		{
			// A null argument returns null, while SetValue throws for the same case.
			if (propName == null || rowData == null || collection == null) return null;
			var record = rowData;
			var ClassProp = collection;
			// A plain name is looked up in the supplied collection, and no new collection is
			// built.
			if (!propName.Contains(".") && !propName.Contains("["))
			{
				PropertyInfo propInfo = ClassProp.Find(propName, true);
				if (propInfo == null)
					return null;
				return propInfo.GetValue(record);
			}
			// For example, "Customer.Orders[0].Id" splits into "Customer", "Orders[0]" and "Id",
			// and each segment is read from the value of the one before it.
			return GetComplexPropertyValue(propName.Split('.'), collection, rowData);
		}

		/// <summary>
		/// Replaces obj with each segment's value in turn. An unknown segment or a null value at
		/// any step ends the walk with null.
		/// </summary>
		public static object GetComplexPropertyValue(string[] propertyNames, PropertyInfoCollection TypePropInfo, object record)
		{
			object obj = record;
			for (int i = 0; i < propertyNames.Length; i++)
			{
				string name = propertyNames[i];
				string indexerIndex = string.Empty;
				bool result = IsIndexerProperty(ref name, ref indexerIndex);
				PropertyInfo propInfo = TypePropInfo.Find(name, true);
				if (propInfo != null)
					obj = propInfo.GetValue(obj);
				else
					return null;
				if (obj == null)
					return null;
				if (result)
				{
					// Exceptions from the index conversion or the indexer call are rethrown to the
					// caller.
					try
					{
						// Arrays take the bracket text converted to int, so "Scores[2]" reads
						// element 2. Any other type uses its public "Item" property, with the text
						// converted to the type of its first index parameter.
						if (obj.GetType().IsArray)
						{
							int index = Convert.ToInt32(indexerIndex);
							obj = (obj as Array).GetValue(index);
						}
						else
						{
							var itemProperty = obj.GetType().GetProperties().FirstOrDefault(item => item.Name == "Item");
							var indexParameters = itemProperty.GetIndexParameters();
							var param = Convert.ChangeType(indexerIndex, indexParameters[0].ParameterType);
							obj = itemProperty.GetValue(obj, new object[] { param });
						}
					}
					catch (Exception)
					{
						throw;
					}
					if (obj == null)
						return null;
				}
				if (i == propertyNames.Length)
					break;
				// The next segment is resolved against this value's runtime type, so properties
				// declared only on a derived type are found.
				TypePropInfo = new PropertyInfoCollection(obj.GetType());
			}
			return obj;
		}

		/// <summary>
		/// A plain name returns true even when no property matches, because the null-conditional
		/// call skips the set. Dotted or bracketed names return the complex setter's result.
		/// </summary>
		public static bool SetValue(this PropertyInfoCollection collection, object record, object value, string columnName)
		{
			if (columnName == null || collection == null || record == null)
				throw new System.InvalidOperationException("ColumnName, Record and PropertyInfoCollection should not be NULL");
			var ClassProp = collection;
			if (!columnName.Contains(".") && !columnName.Contains("["))
			{
				ClassProp.Find(columnName, true)?.SetValue(record, value);
			}
			else
			{
				return SetComplexPropertyValue(columnName.Split('.'), ClassProp, record, value);
			}

			return true;
		}
		/// <summary>
		/// Walks the path like GetComplexPropertyValue, but the last segment is written instead of
		/// read. Returns true only when a write happens. An unknown segment, a null value on the
		/// way or a read-only target returns false.
		/// </summary>
		public static bool SetComplexPropertyValue(string[] propertyNames, PropertyInfoCollection TypePropInfo, object record, object value)
		{
			object dataSource = record;
			for (int i = 0; i < propertyNames.Length; i++)
			{
				string indexerIndex = string.Empty;
				string name = propertyNames[i];
				bool result = IsIndexerProperty(ref name, ref indexerIndex);
				PropertyInfo propInfo = TypePropInfo.Find(name, true);

				//Set the value when it has no more inner object
				//EG: Deliverd.Address.Code=  Code has no more inner possible
				if (i == propertyNames.Length - 1 && result == false)
				{
					// The last plain segment is found with GetProperty on the current object, so
					// "A.B.Code" sets Code on the object reached through A.B.
					var property = dataSource.GetType().GetProperty(name);
					if (property == null || !property.CanWrite)
						return false;
					property.SetValue(dataSource, value);
					return true;
				}
				if (propInfo != null)
					dataSource = propInfo.GetValue(dataSource);
				else
					return false;
				if (dataSource == null)
					return false;
				if (result)
				{
					try
					{
						if (dataSource.GetType().IsArray)
						{
							int index = Convert.ToInt32(indexerIndex);
							// An array indexer in the last segment, such as "Scores[1]", replaces
							// that element and returns.
							if (i == propertyNames.Length - 1)
							{
								(dataSource as Array).SetValue(value, index);
								return true;
							}
							dataSource = (dataSource as Array).GetValue(index);
						}
						else
						{
							var itemProperty = dataSource.GetType().GetProperties().FirstOrDefault(item => item.Name == "Item");
							var indexParameters = itemProperty.GetIndexParameters();
							var param = Convert.ChangeType(indexerIndex, indexParameters[0].ParameterType);

							//Set the value when it has no more inner object
							//EG: Deliverd.Address["Code"]=  Code has no more inner possible
							if (i == propertyNames.Length - 1)
							{
								// A read-only indexer in the last segment returns false without
								// attempting the set.
								if (!itemProperty.CanWrite)
									return false;
								itemProperty.SetValue(dataSource, value, new object[] { param });
								return true;
							}
							dataSource = itemProperty.GetValue(dataSource, new object[] { param });
						}
					}
					catch (Exception)
					{
						throw;
					}
					if (dataSource == null)
						return false;
				}
				TypePropInfo = new PropertyInfoCollection(dataSource.GetType());
			}

			// Reached only for an empty path array, because the last segment of a non-empty path
			// always returns inside the loop.
			return false;
		}
	}
	/// <summary>
	/// Propertyinfo collection.
	/// </summary>
	internal sealed class PropertyInfoCollection : Dictionary<string, PropertyInfo>
	{
		/// <summary>
		///Initializes a new instance of the <see cref="PropertyInfoCollection"/> class.
		/// </summary>
		/// <param name="type">Type.</param>
		public PropertyInfoCollection(Type type)
		{
			if (type == null)
			{
				throw new InvalidOperationException("Type cannot be null");
			}

			// GetProperties gives public instance and static properties. When a name appears
			// twice, for example a property hidden with new in a derived type, the first one
			// listed is kept and Add never sees a duplicate key.
			foreach (PropertyInfo property in type.GetProperties())
			{
				if (!this.ContainsKey(property.Name))
				{
					this.Add(property.Name, property);
				}
			}
		}
		/// <summary>
		/// The match is exact and case-sensitive, because the dictionary uses the default string
		/// comparer. A missing name returns null.
		/// </summary>
		public PropertyInfo Find(string propertyName, bool ignoreCase)
		{
			if (ContainsKey(propertyName))
			{
				return this[propertyName];
			}
			return null;
		}
	}
}
