/*
 * A PostSharp instance-level aspect that adds the IGTFreestyleSystemEnvs interface and three
 * public properties to the class it is applied to. Each property's attributes are merged onto the
 * added member. If the target already has a member with that name, the target's member is kept.
 * The nested Serializer writes and reads the three property values by key, so PostSharp's portable
 * formatter can store and rebuild the aspect.
 */
namespace Database.Model.Templates.System
{
    [PostSharp.Aspects.Advices.IntroduceInterface(typeof(IGTFreestyleSystemEnvs))]
    [PostSharp.Serialization.Serializer(typeof(GTFreestyleSystemEnvsAspect.Serializer))]
    public class GTFreestyleSystemEnvsAspect : PostSharp.Aspects.InstanceLevelAspect, IGTFreestyleSystemEnvs
    {
        [PostSharp.Aspects.Advices.IntroduceMember(Visibility = PostSharp.Aspects.Advices.Visibility.Public, OverrideAction = PostSharp.Aspects.Advices.MemberOverrideAction.Ignore)]
        [PostSharp.Aspects.Advices.CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = PostSharp.Aspects.Advices.CustomAttributeOverrideAction.MergeReplaceProperty)]
        [global::System.ComponentModel.DataAnnotations.Key()]
        public long Id { get; set; }

        [PostSharp.Aspects.Advices.IntroduceMember(Visibility = PostSharp.Aspects.Advices.Visibility.Public, OverrideAction = PostSharp.Aspects.Advices.MemberOverrideAction.Ignore)]
        [PostSharp.Aspects.Advices.CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = PostSharp.Aspects.Advices.CustomAttributeOverrideAction.MergeReplaceProperty)]
        [global::System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public IGTStandardSystemEnvs StandardSystemEnvs { get; set; }

        [PostSharp.Aspects.Advices.IntroduceMember(Visibility = PostSharp.Aspects.Advices.Visibility.Public, OverrideAction = PostSharp.Aspects.Advices.MemberOverrideAction.Ignore)]
        [PostSharp.Aspects.Advices.CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = PostSharp.Aspects.Advices.CustomAttributeOverrideAction.MergeReplaceProperty)]
        public long SystemEnvId { get; set; } = -1;

        /// <summary>
        /// Resets every property to a sentinel. Id becomes -1 here, although a fresh instance
        /// starts with Id at 0. It returns the aspect itself, which satisfies the interface, so
        /// calls can be chained.
        /// </summary>
        public IGTFreestyleSystemEnvs SetToDefault()
        {
            this.Id = -1;
            this.StandardSystemEnvs = null;
            this.SystemEnvId = -1;
            return this;       
        }

        public GTFreestyleSystemEnvsAspect()
        {
        }

        /// <summary>
        /// Used only by CreateInstance, with a null context. The SystemEnvId initializer still
        /// runs, but DeserializeFields then overwrites all three values.
        /// </summary>
        protected GTFreestyleSystemEnvsAspect(PostSharp.Serialization.PortableFormatterConstructorContext context)
        {
        }

        public class Serializer : PostSharp.Serialization.ReferenceTypeSerializer
        {
            public Serializer()
            {
            }

            public override void SerializeObject(object obj, PostSharp.Serialization.IArgumentsWriter constructorArguments, PostSharp.Serialization.IArgumentsWriter initializationArguments)
            {
                // A direct cast, so any other object type throws InvalidCastException.
                var instance = (GTFreestyleSystemEnvsAspect)obj;
                // Each key string and the type name must match the ones read in DeserializeFields
                // exactly, or that value cannot be found when read back.
                initializationArguments.SetValue("<Id>k__BackingField", instance.Id, "Database.Model.Templates.System.GTFreestyleSystemEnvsAspect");
                initializationArguments.SetValue("<StandardSystemEnvs>k__BackingField", instance.StandardSystemEnvs, "Database.Model.Templates.System.GTFreestyleSystemEnvsAspect");
                initializationArguments.SetValue("<SystemEnvId>k__BackingField", instance.SystemEnvId, "Database.Model.Templates.System.GTFreestyleSystemEnvsAspect");
            }

            public override void DeserializeFields(object obj, PostSharp.Serialization.IArgumentsReader initializationArguments)
            {
                var instance = (GTFreestyleSystemEnvsAspect)obj;
                instance.Id = initializationArguments.GetValue<long>("<Id>k__BackingField", "Database.Model.Templates.System.GTFreestyleSystemEnvsAspect");
                instance.StandardSystemEnvs = initializationArguments.GetValue<IGTStandardSystemEnvs>("<StandardSystemEnvs>k__BackingField", "Database.Model.Templates.System.GTFreestyleSystemEnvsAspect");
                instance.SystemEnvId = initializationArguments.GetValue<long>("<SystemEnvId>k__BackingField", "Database.Model.Templates.System.GTFreestyleSystemEnvsAspect");
            }

            public override object CreateInstance(global::System.Type type, PostSharp.Serialization.IArgumentsReader constructorArguments)
            {
                // Nothing is written to constructorArguments, so nothing is read from them here.
                return new GTFreestyleSystemEnvsAspect(null);
            }
        }
    }
}
