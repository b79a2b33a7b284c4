/*
 * Reads attributes placed on enum members through reflection. GetProjectCreator creates an
 * instance of the creator type named by a GTProjectCreatorAttribute, or returns a
 * GTGenericProjectCreator when there is none. GetProjectType returns the type from a
 * GTProjectTypeAttribute, or null when none is present.
 */
using System;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.Enums.Attributes;

namespace GARDENOR.Shared.DApp;

#region internal use only

internal static class GTProjectEnumHelper
{
    public static IGTProjectCreator GetProjectCreator(Enum value)
    {
        // The field is looked up by the value's name, so the value must be a named member of its
        // enum for a field to be found.
        var fi = value.GetType().GetField(value.ToString());
        if (fi.GetCustomAttributes(typeof(GTProjectCreatorAttribute), false) is GTProjectCreatorAttribute[] attributes && attributes.Length > 0)
        {
            // Only the first attribute is read. Its Value type needs a parameterless constructor
            // and must implement IGTProjectCreator, or this cast throws.
            return (IGTProjectCreator)Activator.CreateInstance(attributes[0].Value);
        }
        return new GTGenericProjectCreator();
    }
    public static Type GetProjectType(this GTProjectType value)
    {
        var fi = value.GetType().GetField(value.ToString());
        Type type = null;

        if (fi.GetCustomAttributes(typeof(GTProjectTypeAttribute),
            false) is GTProjectTypeAttribute[] attributes && attributes.Length > 0)
        {
            type = attributes[0].Value;
        }

        return type;
    }
}
#endregion
