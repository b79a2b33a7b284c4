/*
 * Adds a block of system-environment settings to whatever class this PostSharp instance-level
 * aspect is applied to. It introduces the IGTCedSystemEnvs interface and, for most settings, a
 * public auto-property whose custom attributes are copied onto the target class. A new instance
 * starts from its property initializers, which are mostly Inherit or empty strings. SetToDefault
 * overwrites all 34 settings with concrete values and returns the same instance. The nested
 * Serializer persists the aspect under string keys: CreateInstance builds a bare aspect through
 * the protected constructor, then DeserializeFields restores each property from the value
 * SerializeObject wrote under the same key.
 */
using App_CED.DApp.CoCreate.Enum;
using Database.Model.System;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using PostSharp.Serialization;
using Shared.Enums.SUT;

#pragma warning disable CS0419
#pragma warning disable CS1591
namespace Database.Model.Templates.System {
	/// <summary>
	/// The target class receives the IGTCedSystemEnvs interface from this aspect. The Serializer
	/// attribute tells PostSharp to use the hand-written nested serializer rather than one
	/// generated automatically, so any property added here must also be added to both of its
	/// methods.
	/// </summary>
	[IntroduceInterface(typeof(IGTCedSystemEnvs))]
	[PostSharp.Serialization.Serializer(typeof(GTCedSystemEnvAspect.Serializer))]
	public class GTCedSystemEnvAspect : InstanceLevelAspect, IGTCedSystemEnvs {
		/// <summary>
		/// Used when the aspect is applied normally. It sets nothing itself, so every property
		/// keeps its initializer value until SetToDefault or deserialization overwrites it.
		/// </summary>
		public GTCedSystemEnvAspect() {
		}
		/// <summary>
		/// Deserialization constructor, reached only through Serializer.CreateInstance, which
		/// passes null. The context is never read, so null is accepted.
		/// </summary>
		protected GTCedSystemEnvAspect(PortableFormatterConstructorContext context) {
		}
		/// <summary>
		/// Replaces every setting with a concrete value and returns this same instance, so the call
		/// can be chained. These values differ from the property initializers. For example, a fresh
		/// instance has DefaultLicBorrowDuration null, MaxLicBorrowDuration 0 and AllowInteraction
		/// Inherit; after this call they are 4, 14 and Yes.
		/// </summary>
		public IGTCedSystemEnvs SetToDefault() {
		    this.AllowInteraction = GTYesNo.Yes;
		    // The two borrow durations are nullable, so null stays distinct from a set value. Here
		    // the default of 4 sits below the maximum of 14 set a few lines further down.
		    this.DefaultLicBorrowDuration = 4;
		    this.DelDefaultSettings = GTYesNo.No;
		    this.DelFiles = string.Empty;
		    this.DelPlotDefs = GTYesNo.Yes;
		    this.DelSolidPowerDir = GTYesNo.Yes;
		    this.DisplayLangSel = GTYesNo.No;
		    this.FilterLang = GTYesNo.Yes;
		    this.GetUsedBy = GTYesNo.No;
		    this.HpglPlotten = GTYesNo.Yes;
		    // Id and SystemEnvId have no initializer and start at 0. Setting them to -1 gives a
		    // defaulted object a marker value that differs from a fresh one.
		    this.Id = -1;
		    this.InstallDir = string.Empty;
		    this.JavaHome = string.Empty;
		    this.Lang = string.Empty;
		    this.LicenseServer = string.Empty;
		    this.MaxLicBorrowDuration = 14;
		    this.PlotFile = string.Empty;
		    this.ShowLics = GTYesNo.Yes;
		    this.SolidPowerParts = string.Empty;
		    // StandardSystemEnvs is marked NotMapped, so resetting it to null affects only the
		    // in-memory object, not a stored column.
		    this.StandardSystemEnvs = null;
		    this.StoreLayoutFile = GTYesNo.Yes;
		    this.SyncBeforeProjectStart = GTYesNo.No;
		    this.SystemEnvId = -1;
		    this.TimeoutLicServer = string.Empty;
		    this.TsProDir = string.Empty;
		    // UsePdm uses GTCedPdm, not GTYesNo, so it has no Inherit value to fall back to. No is
		    // both its initializer and its default.
		    this.UsePdm = GTCedPdm.No;
		    this.UserDir = string.Empty;
		    this.UseTsPro = GTYesNo.No;
		    this.WgmHome = string.Empty;
		    this.WmdtDir = string.Empty;
		    this.WmdtDirCustom = string.Empty;
		    this.WmdtProfile = string.Empty;
		    this.WorkDir = string.Empty;
		    this.WritePlotDefs = GTYesNo.Yes;
		    
		    // Returns the aspect itself, not a copy.
		    return this;
		}
		/// <summary>
		/// With OverrideAction Ignore, the property is not introduced when the target class already
		/// declares a member of the same name, and the existing member is kept.
		/// CopyCustomAttributes with MergeAddProperty copies this property's attributes onto the
		/// introduced member, which is how attributes such as Key and NotMapped reach the target.
		/// </summary>
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo AllowInteraction {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public int? DefaultLicBorrowDuration {
			get; 
			set;
		} 
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo DelDefaultSettings {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string DelFiles {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo DelPlotDefs {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo DelSolidPowerDir {
			get; 
			set;
		} = GTYesNo.Inherit;
		/// <summary>
		/// DisplayLangSel and FilterLang carry no IntroduceMember attribute, so the aspect does not
		/// add them to the target class as its own members. They are still reset by SetToDefault
		/// and written and read by the Serializer like every other setting.
		/// </summary>
		public GTYesNo DisplayLangSel { 
			get; 
			set; 
		} = GTYesNo.Inherit;
		public GTYesNo FilterLang { 
			get; 
			set; 
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo GetUsedBy {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo HpglPlotten {
			get; 
			set;
		} = GTYesNo.Inherit;
		/// <summary>
		/// The Key attribute is copied onto the target's Id through CopyCustomAttributes. This
		/// makes Id the entity key for data-annotation-based mapping on the target class.
		/// </summary>
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		[global::System.ComponentModel.DataAnnotations.Key]
		public long Id {
			get; 
			set;
		} 
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string InstallDir {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string JavaHome {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string Lang {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string LicenseServer {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public int? MaxLicBorrowDuration {
			get; 
			set;
		} = 0;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string PlotFile {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo ShowLics {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string SolidPowerParts {
			get; 
			set;
		} = string.Empty;
		/// <summary>
		/// NotMapped reaches the target through CopyCustomAttributes, which keeps this
		/// interface-typed reference out of the mapped columns.
		/// </summary>
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		[global::System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public IGTStandardSystemEnvs StandardSystemEnvs {
			get; 
			set;
		} = null;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo StoreLayoutFile {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo SyncBeforeProjectStart {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public long SystemEnvId {
			get; 
			set;
		} 
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string TimeoutLicServer {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string TsProDir {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTCedPdm UsePdm {
			get; 
			set;
		} = GTCedPdm.No;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string UserDir {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo UseTsPro {
			get; 
			set;
		} = GTYesNo.Inherit;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string WgmHome {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string WmdtDir {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string WmdtDirCustom {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string WmdtProfile {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public string WorkDir {
			get; 
			set;
		} = string.Empty;
		[IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
		[CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
		public GTYesNo WritePlotDefs {
			get; 
			set;
		} = GTYesNo.Inherit;

		/// <summary>
		/// A PostSharp ReferenceTypeSerializer for this aspect. Its three overrides run in the
		/// order CreateInstance, then DeserializeFields when reading, and SerializeObject when
		/// writing. Every key string must match exactly between the two field methods, or a value
		/// written under one key cannot be read back under another.
		/// </summary>
		public class Serializer : ReferenceTypeSerializer {
			/// <summary>
			/// Scope qualifies every key, so these field names cannot clash with same-named keys
			/// from other types in the same stream. Changing this string stops data written under
			/// the old scope from being read.
			/// </summary>
			private const string Scope = "Database.Model.Templates.System.GTCedSystemEnvAspect";

			/// <summary>
			/// PostSharp needs a public parameterless constructor to create the serializer through
			/// the Serializer attribute.
			/// </summary>
			public Serializer() {
			}

			/// <summary>
			/// Writes all 34 properties into initializationArguments and writes nothing into
			/// constructorArguments. This is why CreateInstance can ignore its constructorArguments
			/// reader.
			/// </summary>
			public override void SerializeObject(object obj, IArgumentsWriter constructorArguments, IArgumentsWriter initializationArguments) {
				GTCedSystemEnvAspect aspect = (GTCedSystemEnvAspect)obj;
				// Keys follow the C# compiler's backing-field naming form, so a property X is
				// stored under "<X>k__BackingField". Renaming a property means changing this key
				// here and in DeserializeFields together.
				initializationArguments.SetValue("<AllowInteraction>k__BackingField", aspect.AllowInteraction, Scope);
				initializationArguments.SetValue("<DefaultLicBorrowDuration>k__BackingField", aspect.DefaultLicBorrowDuration, Scope);
				initializationArguments.SetValue("<DelDefaultSettings>k__BackingField", aspect.DelDefaultSettings, Scope);
				initializationArguments.SetValue("<DelFiles>k__BackingField", aspect.DelFiles, Scope);
				initializationArguments.SetValue("<DelPlotDefs>k__BackingField", aspect.DelPlotDefs, Scope);
				initializationArguments.SetValue("<DelSolidPowerDir>k__BackingField", aspect.DelSolidPowerDir, Scope);
				initializationArguments.SetValue("<DisplayLangSel>k__BackingField", aspect.DisplayLangSel, Scope);
				initializationArguments.SetValue("<FilterLang>k__BackingField", aspect.FilterLang, Scope);
				initializationArguments.SetValue("<GetUsedBy>k__BackingField", aspect.GetUsedBy, Scope);
				initializationArguments.SetValue("<HpglPlotten>k__BackingField", aspect.HpglPlotten, Scope);
				// Value-typed settings such as Id and the GTYesNo enums are handed to SetValue as
				// objects. The reader must ask for the same type, for example long for Id and int?
				// for the two borrow durations.
				initializationArguments.SetValue("<Id>k__BackingField", aspect.Id, Scope);
				initializationArguments.SetValue("<InstallDir>k__BackingField", aspect.InstallDir, Scope);
				initializationArguments.SetValue("<JavaHome>k__BackingField", aspect.JavaHome, Scope);
				initializationArguments.SetValue("<Lang>k__BackingField", aspect.Lang, Scope);
				initializationArguments.SetValue("<LicenseServer>k__BackingField", aspect.LicenseServer, Scope);
				initializationArguments.SetValue("<MaxLicBorrowDuration>k__BackingField", aspect.MaxLicBorrowDuration, Scope);
				initializationArguments.SetValue("<PlotFile>k__BackingField", aspect.PlotFile, Scope);
				initializationArguments.SetValue("<ShowLics>k__BackingField", aspect.ShowLics, Scope);
				initializationArguments.SetValue("<SolidPowerParts>k__BackingField", aspect.SolidPowerParts, Scope);
				// StandardSystemEnvs is written whether or not it is null. When it is not null,
				// the referenced object goes into the same stream and must itself be serializable
				// there.
				initializationArguments.SetValue("<StandardSystemEnvs>k__BackingField", aspect.StandardSystemEnvs, Scope);
				initializationArguments.SetValue("<StoreLayoutFile>k__BackingField", aspect.StoreLayoutFile, Scope);
				initializationArguments.SetValue("<SyncBeforeProjectStart>k__BackingField", aspect.SyncBeforeProjectStart, Scope);
				initializationArguments.SetValue("<SystemEnvId>k__BackingField", aspect.SystemEnvId, Scope);
				initializationArguments.SetValue("<TimeoutLicServer>k__BackingField", aspect.TimeoutLicServer, Scope);
				initializationArguments.SetValue("<TsProDir>k__BackingField", aspect.TsProDir, Scope);
				initializationArguments.SetValue("<UsePdm>k__BackingField", aspect.UsePdm, Scope);
				initializationArguments.SetValue("<UserDir>k__BackingField", aspect.UserDir, Scope);
				initializationArguments.SetValue("<UseTsPro>k__BackingField", aspect.UseTsPro, Scope);
				initializationArguments.SetValue("<WgmHome>k__BackingField", aspect.WgmHome, Scope);
				initializationArguments.SetValue("<WmdtDir>k__BackingField", aspect.WmdtDir, Scope);
				initializationArguments.SetValue("<WmdtDirCustom>k__BackingField", aspect.WmdtDirCustom, Scope);
				initializationArguments.SetValue("<WmdtProfile>k__BackingField", aspect.WmdtProfile, Scope);
				initializationArguments.SetValue("<WorkDir>k__BackingField", aspect.WorkDir, Scope);
				initializationArguments.SetValue("<WritePlotDefs>k__BackingField", aspect.WritePlotDefs, Scope);
			}

			/// <summary>
			/// Runs after CreateInstance on the bare aspect. It assigns every property through its
			/// setter, replacing the initializer values with the stored ones, so the result matches
			/// the object that was written.
			/// </summary>
			public override void DeserializeFields(object obj, IArgumentsReader initializationArguments) {
				GTCedSystemEnvAspect aspect = (GTCedSystemEnvAspect)obj;
				// Each GetValue type argument mirrors the property's declared type. For example,
				// AllowInteraction is read as GTYesNo, and a mismatch with the written value would
				// fail when the field is read.
				aspect.AllowInteraction = initializationArguments.GetValue<GTYesNo>("<AllowInteraction>k__BackingField", Scope);
				aspect.DefaultLicBorrowDuration = initializationArguments.GetValue<int?>("<DefaultLicBorrowDuration>k__BackingField", Scope);
				aspect.DelDefaultSettings = initializationArguments.GetValue<GTYesNo>("<DelDefaultSettings>k__BackingField", Scope);
				aspect.DelFiles = initializationArguments.GetValue<string>("<DelFiles>k__BackingField", Scope);
				aspect.DelPlotDefs = initializationArguments.GetValue<GTYesNo>("<DelPlotDefs>k__BackingField", Scope);
				aspect.DelSolidPowerDir = initializationArguments.GetValue<GTYesNo>("<DelSolidPowerDir>k__BackingField", Scope);
				aspect.DisplayLangSel = initializationArguments.GetValue<GTYesNo>("<DisplayLangSel>k__BackingField", Scope);
				aspect.FilterLang = initializationArguments.GetValue<GTYesNo>("<FilterLang>k__BackingField", Scope);
				aspect.GetUsedBy = initializationArguments.GetValue<GTYesNo>("<GetUsedBy>k__BackingField", Scope);
				aspect.HpglPlotten = initializationArguments.GetValue<GTYesNo>("<HpglPlotten>k__BackingField", Scope);
				// Id and SystemEnvId are read as non-nullable long, matching their declared type.
				aspect.Id = initializationArguments.GetValue<long>("<Id>k__BackingField", Scope);
				aspect.InstallDir = initializationArguments.GetValue<string>("<InstallDir>k__BackingField", Scope);
				aspect.JavaHome = initializationArguments.GetValue<string>("<JavaHome>k__BackingField", Scope);
				aspect.Lang = initializationArguments.GetValue<string>("<Lang>k__BackingField", Scope);
				aspect.LicenseServer = initializationArguments.GetValue<string>("<LicenseServer>k__BackingField", Scope);
				aspect.MaxLicBorrowDuration = initializationArguments.GetValue<int?>("<MaxLicBorrowDuration>k__BackingField", Scope);
				aspect.PlotFile = initializationArguments.GetValue<string>("<PlotFile>k__BackingField", Scope);
				aspect.ShowLics = initializationArguments.GetValue<GTYesNo>("<ShowLics>k__BackingField", Scope);
				aspect.SolidPowerParts = initializationArguments.GetValue<string>("<SolidPowerParts>k__BackingField", Scope);
				// An IGTStandardSystemEnvs written as null comes back as null, which matches the
				// property's initializer.
				aspect.StandardSystemEnvs = initializationArguments.GetValue<IGTStandardSystemEnvs>("<StandardSystemEnvs>k__BackingField", Scope);
				aspect.StoreLayoutFile = initializationArguments.GetValue<GTYesNo>("<StoreLayoutFile>k__BackingField", Scope);
				aspect.SyncBeforeProjectStart = initializationArguments.GetValue<GTYesNo>("<SyncBeforeProjectStart>k__BackingField", Scope);
				aspect.SystemEnvId = initializationArguments.GetValue<long>("<SystemEnvId>k__BackingField", Scope);
				aspect.TimeoutLicServer = initializationArguments.GetValue<string>("<TimeoutLicServer>k__BackingField", Scope);
				aspect.TsProDir = initializationArguments.GetValue<string>("<TsProDir>k__BackingField", Scope);
				aspect.UsePdm = initializationArguments.GetValue<GTCedPdm>("<UsePdm>k__BackingField", Scope);
				aspect.UserDir = initializationArguments.GetValue<string>("<UserDir>k__BackingField", Scope);
				aspect.UseTsPro = initializationArguments.GetValue<GTYesNo>("<UseTsPro>k__BackingField", Scope);
				aspect.WgmHome = initializationArguments.GetValue<string>("<WgmHome>k__BackingField", Scope);
				aspect.WmdtDir = initializationArguments.GetValue<string>("<WmdtDir>k__BackingField", Scope);
				aspect.WmdtDirCustom = initializationArguments.GetValue<string>("<WmdtDirCustom>k__BackingField", Scope);
				aspect.WmdtProfile = initializationArguments.GetValue<string>("<WmdtProfile>k__BackingField", Scope);
				aspect.WorkDir = initializationArguments.GetValue<string>("<WorkDir>k__BackingField", Scope);
				aspect.WritePlotDefs = initializationArguments.GetValue<GTYesNo>("<WritePlotDefs>k__BackingField", Scope);
			}

			/// <summary>
			/// The type argument and constructorArguments are unused because SerializeObject stores
			/// no constructor arguments. All state is restored afterwards by DeserializeFields.
			/// </summary>
			public override object CreateInstance(global::System.Type type, IArgumentsReader constructorArguments) {
				// Calls the protected constructor, which ignores its context argument, so passing
				// null is enough to get an aspect whose properties DeserializeFields then fills
				// in.
				return new GTCedSystemEnvAspect(null);
			}
		}
	}
}
