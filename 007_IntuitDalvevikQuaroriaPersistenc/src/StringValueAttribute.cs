using System;
using System.Collections;
using System.Reflection;

namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Attaches a text form to an enum member. StringEnum reads only the first such attribute on a
    /// member.
    /// </summary>
    public class StringValueAttribute : System.Attribute
    {
        private string _value;

        public StringValueAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }
    }

    public class StringEnum
    {
        /// <summary>
        /// Caches the attribute per boxed enum value across all enum types. Members without an
        /// attribute are not cached and are looked up again on every call.
        /// </summary>
        static Hashtable _stringValues = new Hashtable();

        /// <summary>
        /// Retrieve the StringValueAttribute value of the enum member.
        /// </summary>
        /// <param name="value">The Enumeration</param>
        /// <returns>A string representing the friendly name</returns>
        public static string GetStringValue(System.Enum value)
        {
            string output = null;
            Type type = value.GetType();
            //Check first in our cached results...
            if (_stringValues.ContainsKey(value))
            {
                output = (_stringValues[value] as StringValueAttribute).Value;
            }
            else
            {
                //Look for our StringValueAttribute 
                //in the field's custom attributes
                FieldInfo fi = type.GetField(value.ToString());
                StringValueAttribute[] attrs =
               fi.GetCustomAttributes(typeof(StringValueAttribute),
                                       false) as StringValueAttribute[];
                // A member without a StringValueAttribute yields null.
                if (attrs.Length > 0)
                {
                    _stringValues.Add(value, attrs[0]);
                    output = attrs[0].Value;
                }
            }
            return output;
        }

        /// <summary>
        /// Parse the string value into the enum.
        /// It assumes that when the enum was defined, the 
        /// StringValueAttribute was used to set the enum's 
        /// string values.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        public static object Parse(Type type, string stringValue)
        {
            // The comparison is culture-sensitive and case-sensitive here.
            return StringEnum.Parse(type, stringValue, false);
        }

        /// <summary>
        /// Parse the string value into the enum, optionally
        /// specifying whether to do a case insensitive comparison.
        /// It assumes that when the enum was defined, the 
        /// StringValueAttribute was used to set the enum's 
        /// string values.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="stringValue"></param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        public static object Parse(Type type,
                                string stringValue,
                                bool ignoreCase)
        {
            object output = null;
            string enumStringValue = null;
            FieldInfo[] fiArr = type.GetFields();
            foreach (FieldInfo fi in fiArr)
            {
                StringValueAttribute[] attrs =
                    fi.GetCustomAttributes
                    (typeof(StringValueAttribute), false) as StringValueAttribute[];
                if (attrs.Length > 0)
                    enumStringValue = attrs[0].Value;

                // Check for equality then select actual enum value.
                if (string.Compare(enumStringValue, stringValue, ignoreCase)
                    == 0)
                {
                    // The first field whose string matches wins. When nothing matches, output
                    // stays null, so callers that unbox the result to an enum throw.
                    output = Enum.Parse(type, fi.Name);
                    break;
                }
            }
            return output;
        }
    }
}
