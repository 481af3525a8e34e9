// Stand-in for the Realm package (Realms): the base class of stored objects, the linker's
// Preserve attribute, and the JSON form the store keeps each object in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Realms
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public abstract class RealmObject
    {
        protected RealmObject()
        {
            // A getter-only list has no setter for anyone to fill it, so every new object gets an
            // empty list in the compiler's backing field.
            foreach (var property in ObjectJson.StoredProperties(GetType()))
            {
                var itemType = ObjectJson.ListItemType(property);
                if (itemType == null)
                {
                    continue;
                }
                var field = property.DeclaringType.GetField("<" + property.Name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null && field.GetValue(this) == null)
                {
                    field.SetValue(this, Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType)));
                }
            }
        }
    }

    /// <summary>
    /// The stored form of an object: its public read-write properties and the contents of its
    /// getter-only IList properties (list items that are RealmObjects are stored inside).
    /// </summary>
    internal static class ObjectJson
    {
        public static IEnumerable<PropertyInfo> StoredProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetMethod != null && p.GetMethod.IsPublic
                            && ((p.SetMethod != null && p.SetMethod.IsPublic) || ListItemType(p) != null));
        }

        /// <summary>
        /// The item type of a getter-only IList property, or null for any other property.
        /// </summary>
        public static Type ListItemType(PropertyInfo property)
        {
            var type = property.PropertyType;
            if (property.CanWrite || !type.IsGenericType || type.GetGenericTypeDefinition() != typeof(IList<>))
            {
                return null;
            }
            return type.GetGenericArguments()[0];
        }

        public static JObject Write(RealmObject obj)
        {
            var row = new JObject();
            foreach (var property in StoredProperties(obj.GetType()))
            {
                var value = property.GetValue(obj);
                if (ListItemType(property) != null)
                {
                    var array = new JArray();
                    foreach (var item in (IEnumerable)value ?? new object[0])
                    {
                        array.Add(item is RealmObject child ? Write(child) : JToken.FromObject(item));
                    }
                    row[property.Name] = array;
                }
                else
                {
                    row[property.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                }
            }
            return row;
        }

        public static RealmObject Read(Type type, JObject row)
        {
            var obj = (RealmObject)Activator.CreateInstance(type);
            Fill(obj, row);
            return obj;
        }

        public static void Fill(RealmObject obj, JObject row)
        {
            foreach (var property in StoredProperties(obj.GetType()))
            {
                if (!row.TryGetValue(property.Name, out JToken token))
                {
                    continue;
                }
                var itemType = ListItemType(property);
                if (itemType != null)
                {
                    var list = (IList)property.GetValue(obj);
                    list.Clear();
                    foreach (var item in token)
                    {
                        list.Add(typeof(RealmObject).IsAssignableFrom(itemType) ? Read(itemType, (JObject)item) : item.ToObject(itemType));
                    }
                }
                else
                {
                    property.SetValue(obj, token.ToObject(property.PropertyType));
                }
            }
        }
    }
}
