/*
 * Extension methods return the payload of the marker attribute on an enum member's field. Most
 * pick an attribute type and hand off to the private generic helper, which finds the field named
 * like the member, takes the first attribute of that type and converts its Value to a string or an
 * int. A member without the attribute gives null, zero or an empty sequence.
 * GetDefinitionAttribute does the same lookup itself because its attribute holds a Type outside
 * GTGenericAttribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Shared.Enums.Attributes;

namespace Shared.Enums
{
    public static class GTEnumHelperUtil
    {
        public static string GetApplicationTypeAttribute(this Enum value)
        {
            return GTStringEnumHelper<GTApplicationTypeAttribute>.GetStringAttributeValue(value);
        }

        public static string GetAppStatusVoterAttribute(this Enum value)
        {
            return GTStringEnumHelper<GTAppStatusVoterAttribute>.GetStringAttributeValue(value);
        }

        public static string GetCreoLangCmdArg(this Enum value)
        {
            return GTStringEnumHelper<GTCreoLangCmdArgAttribute>.GetStringAttributeValue(value);
        }

        public static int GetDefaultSortPos(this Enum value)
        {
            return GTStringEnumHelper<GTDefaultSortPos>.GetIntAttributeValue(value);
        }

        public static Type GetDefinitionAttribute(this Enum value)
        {
            Type attr = null;
            var attrs = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(GTAppDefinitionAttribute), false) as GTAppDefinitionAttribute[];
            if (attrs != null && attrs.Length > 0)
                attr = attrs[0].Value;
            return attr;
        }

        public static string GetDisplayNameAttribute(this Enum value)
        {
            return GTStringEnumHelper<GTDisplayNameAttribute>.GetStringAttributeValue(value);
        }

        public static string GetExecAttribute(this Enum value)
        {
            return GTStringEnumHelper<GTExecAttribute>.GetStringAttributeValue(value);
        }

        public static string GetInventorLangProductCode(this Enum value)
        {
            return GTStringEnumHelper<GTInventorLangProductCodeAttribute>.GetStringAttributeValue(value);
        }

        public static string GetIsoThreeLetterCode(this Enum value)
        {
            return GTStringEnumHelper<GTIsoThreeLetterCode>.GetStringAttributeValue(value);
        }

        public static string GetLangCode(this Enum value)
        {
            return GTStringEnumHelper<GTLangCode>.GetStringAttributeValue(value);
        }

        public static string GetProductId(this Enum value)
        {
            return GTStringEnumHelper<GTProductIdAttribute>.GetStringAttributeValue(value);
        }

        public static string GetStringAttribute(this Enum value)
        {
            return GTStringEnumHelper<GTStringAttribute>.GetStringAttributeValue(value);
        }

        public static IEnumerable<string> GetValidReleasesAttribute(this Enum value)
        {
            // Turns ", " into "," before splitting, so "R1, R2,R3" gives R1, R2 and R3; empty
            // pieces such as from a trailing comma are dropped, and a missing attribute becomes ""
            // and so an empty sequence.
            return (GTStringEnumHelper<GTValidReleasesAttribute>.GetStringAttributeValue(value) ?? "").Replace(", ", ",").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static bool IsDeprecated(this Enum value)
        {
            // A missing attribute gives null and a false flag an empty string, so only fields
            // marked true count as deprecated.
            return GTStringEnumHelper<GTDeprecationTypeAttribute>.GetStringAttributeValue(value) == "DEPRECATED";
        }

        private static class GTStringEnumHelper<T> where T : GTGenericAttribute
        {
            #region Public Methods

            public static int GetIntAttributeValue(Enum value)
            {
                var output = 0;
                // Inherit is false, and AllowMultiple defaults to false on these attributes, so
                // the array holds at most one entry.
                var attrs = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(T), false) as T[];
                if (attrs != null && attrs.Length > 0)
                    output = (int)attrs[0].Value;
                return output;
            }

            public static string GetStringAttributeValue(Enum value)
            {
                string output = null;
                FieldInfo fi = value.GetType().GetField(value.ToString());
                // An undefined value or a flags combination formats as a number or comma-joined
                // names, matching no field, so null is returned.
                if (fi == null) return null;
                var attrs = fi.GetCustomAttributes(typeof(T), false) as T[];
                if (attrs != null && attrs.Length > 0)
                    output = attrs[0].Value?.ToString();
                return output;
            }

            #endregion Public Methods
        }
    }
}
