using System;
using System.Collections.Generic;
using System.Reflection;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Reflection;

namespace GARDENOR.Shared.ViewModel.Base;

/// <summary>
/// Strict inheritance means classes derived from an annotated class receive this aspect as well.
/// </summary>
[MulticastAttributeUsage(MulticastTargets.Class, Inheritance = MulticastInheritance.Strict)]
public class GTCopyCustomAttributesFrom : TypeLevelAspect, IAspectProvider
{
    private readonly Type _sourceType;

    public GTCopyCustomAttributesFrom(Type srcType) {
        _sourceType = srcType;
    }

    /// <summary>
    /// Properties are matched by name only. Target properties without a same-named public source
    /// property are skipped, and each source attribute adds one attribute to the target property.
    /// </summary>
    public IEnumerable<AspectInstance> ProvideAspects(object targetElement) {
        Type targetType = (Type)targetElement;

        //Loop through all properties of the target object
        foreach (PropertyInfo targetPropertyInfo in targetType.GetProperties()) {
            //Find the property in the source object
            PropertyInfo? propertyInfo = _sourceType.GetProperty(targetPropertyInfo.Name);
            if (propertyInfo == null) {
                continue;
            }

            //For each custom attribute defined in the source property...
            foreach (var customAttributeData in propertyInfo.GetCustomAttributesData()) {
                // The attribute is rebuilt from the constructor arguments and named values
                // recorded in the source metadata.
                var introductionAspect = new CustomAttributeIntroductionAspect(new ObjectConstruction(customAttributeData));

                //ADd the cloned custom attribute to the target property
                yield return new AspectInstance(targetPropertyInfo, introductionAspect);
            }
        }
    }
}
