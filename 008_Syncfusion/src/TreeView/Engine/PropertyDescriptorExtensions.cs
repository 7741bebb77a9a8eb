/*
 * Reads and writes a record's values by column name through property descriptors, where the name
 * may be a dotted path with bracketed indexers such as "Orders[0].Total". GetValue and SetValue
 * resolve a plain name with one descriptor lookup and hand any name containing '.' or '[' to
 * GetComplexPropertyValue or SetComplexPropertyValue. Those walk the path one segment at a time,
 * using IsIndexerProperty to split "Name[key]" into a property and a key. Arrays are indexed by
 * integer position and other objects through their "Item" property. Descriptors are re-read from
 * TypeDescriptor for each intermediate object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.TreeView.Engine
{
    internal static class PropertyDescriptorExtensions
    {
        /// <summary>
        /// Get the propertydescritor column value from the given record.
        /// </summary>
        /// <param name="propertyDescriptorCollection">propertyDescriptorCollection</param>
        /// <param name="record">record</param>
        /// <param name="columnName">name</param>
        /// <returns>value</returns>
        [RequiresUnreferencedCode("The GetValue is not trim compatible")]
        public static object GetValue(this PropertyDescriptorCollection propertyDescriptorCollection, object record, string columnName)
        {
            // Missing inputs give null here, whereas SetValue throws for the same case.
            if (columnName == null || record == null || propertyDescriptorCollection == null)
            {
                return null;
            }

            var tempItemProperties = propertyDescriptorCollection;
            // Find is called with ignoreCase true, so "name" matches a property named "Name".
            if (!(columnName.Contains(".") || columnName.Contains("[")))
            {
                var propertyDescriptor = tempItemProperties.Find(columnName, true);
                // An unknown name returns null, the same result as a property whose value is null.
                if (propertyDescriptor == null)
                {
                    return null;
                }

                return propertyDescriptor.GetValue(record);
            }
            else
            {
                // Splitting only on '.' keeps each indexer with its segment: "Orders[2].Total"
                // becomes "Orders[2]" and "Total".
                string[] propertyNameList = columnName.Split(new char[] { '.' });
                return GetComplexPropertyValue(propertyNameList, tempItemProperties, record);
            }
        }

        /// <summary>
        /// Get the property value from given propertyNameList.
        /// </summary>
        /// <param name="propertyNameList">List of property names</param>
        /// <param name="tempItemProperties">property descriptors</param>
        /// <param name="record">record</param>
        /// <returns>computed value</returns>
        [RequiresUnreferencedCode("The GetComplexPropertyValue is not trim compatible")]
        public static object GetComplexPropertyValue(string[] propertyNameList, PropertyDescriptorCollection tempItemProperties, object record)
        {
            // tempRecord moves down one level per segment, and tempItemProperties always describes
            // the object currently held in tempRecord.
            var tempRecord = record;
            for (int i = 0; i < propertyNameList.Length; i++)
            {
                var propName = propertyNameList[i];
                var indexerValue = string.Empty;
                // For "Orders[2]" this leaves propName "Orders" and indexerValue "2"; a plain
                // segment leaves both unchanged.
                var isIndexer = IsIndexerProperty(ref propName, ref indexerValue);

                // The property is read before the key is applied, so "Orders[2]" first fetches the
                // Orders collection and then takes its element.
                var propertyDescriptor = tempItemProperties.Find(propName, true);
                if (propertyDescriptor != null)
                {
                    tempRecord = propertyDescriptor.GetValue(tempRecord);
                }
                else
                {
                    return null;
                }

                // A null anywhere on the path ends the walk with null instead of failing on the
                // next lookup.
                if (tempRecord == null)
                {
                    return null;
                }

                if (isIndexer)
                {
                    try
                    {
                        if (tempRecord.GetType().IsArray)
                        {
                            // Array keys must parse as integers; a non-numeric key makes
                            // Convert.ToInt32 throw FormatException.
                            var indexerValueInt = Convert.ToInt32(indexerValue);
                            tempRecord = ((Array)tempRecord).GetValue(indexerValueInt);
                        }
                        else
                        {
                            // Non-array objects are indexed through the property named "Item". The
                            // key string is converted to that indexer's first parameter type, so
                            // "Scores[5]" on an int-keyed dictionary passes the int 5.
                            var propInfo = tempRecord.GetType().GetProperties().FirstOrDefault(item => item.Name == "Item");
                            var propParams = propInfo.GetIndexParameters();
                            var item = Convert.ChangeType(indexerValue, propParams[0].ParameterType);
                            tempRecord = propInfo.GetValue(tempRecord, new object[] { item });
                        }

                    }
                    catch (Exception e)
                    {
                        // Parsing and indexer errors reach the caller as exceptions rather than
                        // becoming null.
                        throw e;
                    }

                    if (tempRecord == null)
                    {
                        return null;
                    }
                }

                if (i == propertyNameList.Length)
                {
                    break;
                }

                // Descriptors come from the runtime object rather than from the declared property
                // type, so the next segment can name a member of a derived type.
                tempItemProperties = TypeDescriptor.GetProperties(tempRecord);
            }

            return tempRecord;
        }

        /// <summary>
        /// Set the value to column in given record.
        /// </summary>
        /// <param name="propertyDescriptorCollection">property descriptors</param>
        /// <param name="record">record</param>
        /// <param name="value">value</param>
        /// <param name="columnName">column name</param>
        /// <returns>true on valid</returns>
        [RequiresUnreferencedCode("The SetValue is not trim compatible")]
        public static bool SetValue(this PropertyDescriptorCollection propertyDescriptorCollection, object record, object value, string columnName)
        {
            // Unlike GetValue, missing inputs throw InvalidOperationException here.
            if (columnName == null || propertyDescriptorCollection == null || record == null)
            {
                throw new InvalidOperationException("ColumnName, Record and PropertyDescriptorCollection should not be NULL");
            }

            var tempItemProperties = propertyDescriptorCollection;
            if (!(columnName.Contains(".") || columnName.Contains("[")))
            {
                var propertyDescriptor = tempItemProperties.Find(columnName, true);
                // An unknown simple name is skipped without error.
                propertyDescriptor?.SetValue(record, value);
            }
            else
            {
                string[] propertyNameList = columnName.Split(new char[] { '.' });
                // For paths, the result comes from SetComplexPropertyValue and reports whether a
                // write happened.
                return SetComplexPropertyValue(propertyNameList, tempItemProperties, record, value);
            }

            // Simple names report true even when no descriptor matched, so false can come only
            // from a dotted or indexed path.
            return true;
        }

        /// <summary>
        /// Set value to the column with given.
        /// </summary>
        /// <param name="propertyNameList">propertyNameList</param>
        /// <param name="tempItemProperties">tempItemProperties</param>
        /// <param name="record">record</param>
        /// <param name="value">value</param>
        /// <returns>true on valid</returns>
        [RequiresUnreferencedCode("The SetComplexPropertyValue is not trim compatible")]
        public static bool SetComplexPropertyValue(string[] propertyNameList, PropertyDescriptorCollection tempItemProperties, object record, object value)
        {
            // Every segment before the last is read in order to reach the target object; the loop
            // returns true only at the point where a write succeeds.
            var tempRecord = record;
            for (int i = 0; i < propertyNameList.Length; i++)
            {
                var indexerValue = string.Empty;
                var propName = propertyNameList[i];
                var isIndexer = IsIndexerProperty(ref propName, ref indexerValue);
                var propertyDescriptor = tempItemProperties.Find(propName, true);

                // A plain last segment is written by reflection on the runtime type. This lookup
                // is case-sensitive, unlike the descriptor lookups. It returns false for a missing
                // or read-only property, so "Address.City" sets City on the Address object.
                if (i == propertyNameList.Length - 1 && !isIndexer)
                {
                    var propInfo = tempRecord.GetType().GetProperty(propName);
                    if (propInfo == null || propInfo.CanWrite == false)
                    {
                        return false;
                    }

                    propInfo.SetValue(tempRecord, value);
                    return true;
                }

                // Intermediate segments, and an indexed last segment, still need the descriptor so
                // that the collection or child object can be read first.
                if (propertyDescriptor != null)
                {
                    tempRecord = propertyDescriptor.GetValue(tempRecord);
                }
                else
                {
                    return false;
                }

                // A null intermediate object leaves nothing to write into, so the method returns
                // false.
                if (tempRecord == null)
                {
                    return false;
                }

                if (isIndexer)
                {
                    try
                    {
                        if (tempRecord.GetType().IsArray)
                        {
                            var indexerValueInt = Convert.ToInt32(indexerValue);
                            // When the indexed array segment is last, as in "Values[3]", element 3
                            // is replaced instead of read.
                            if (i == propertyNameList.Length - 1)
                            {
                                ((Array)tempRecord).SetValue(value, indexerValueInt);
                                return true;
                            }

                            tempRecord = ((Array)tempRecord).GetValue(indexerValueInt);
                        }
                        else
                        {
                            var propInfo = tempRecord.GetType().GetProperties().FirstOrDefault(item => item.Name == "Item");
                            var propParams = propInfo.GetIndexParameters();
                            var item = Convert.ChangeType(indexerValue, propParams[0].ParameterType);

                            // When an indexed non-array segment is last, as in "Map[key]", the
                            // value is stored through the Item setter.
                            if (i == propertyNameList.Length - 1)
                            {
                                // A read-only indexer cannot take the value, so the method returns
                                // false.
                                if (propInfo.CanWrite == false)
                                {
                                    return false;
                                }

                                propInfo.SetValue(tempRecord, value, new object[] { item });
                                return true;
                            }

                            tempRecord = propInfo.GetValue(tempRecord, new object[] { item });
                        }

                    }
                    catch (Exception e)
                    {
                        // Conversion and indexer errors propagate to the caller.
                        throw e;
                    }

                    if (tempRecord == null)
                    {
                        return false;
                    }
                }

                // Descriptors are refreshed from the object just reached so the next segment
                // resolves against its runtime type.
                tempItemProperties = TypeDescriptor.GetProperties(tempRecord);
            }

            // This is reached only when no segment wrote a value, for example when the name list
            // is empty.
            return false;
        }

        /// <summary>
        /// Check whether the property name has indexer
        /// </summary>
        /// <param name="propName">Property name</param>
        /// <param name="indexerValue">Indexer value</param>
        /// <returns>returns true if the property name has indexer</returns>
        public static bool IsIndexerProperty(ref string propName, ref string indexerValue)
        {
            // Splits at the first '[' and the first ']': "Orders[2]" gives propName "Orders" and
            // indexerValue "2". A ']' must come after the '[', otherwise Substring receives a
            // negative length and throws ArgumentOutOfRangeException. Both ref arguments change
            // only when the method returns true.
            var position = propName.IndexOf('[');
            if (position > -1)
            {
                var lastPosition = propName.IndexOf(']');
                indexerValue = propName.Substring(position + 1, lastPosition - (position + 1));
                propName = propName.Substring(0, position);
                return true;
            }

            return false;
        }
    }
}
