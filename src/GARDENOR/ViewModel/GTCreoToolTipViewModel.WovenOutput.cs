/*
 * Holds the tooltip objects for a set of configuration parameters in a view model, and routes
 * their reads, writes and method calls through the notifyChangedAspect object. Five public
 * properties expose tooltips by parameter name: their getters obtain the value from OnPropertyGet
 * with a binding singleton, and their setters store into ParameterToolTip16 to 20 between
 * OnMethodEntry and OnMethodExit. GenerateTooltip finds one of these public properties by name
 * through reflection and clears its title and default value. It then fills the tooltip either from
 * a freshly defaulted system environment object or from the record that GetSystemEnv(1L) returns.
 * Twenty private ExtraToolTip properties read their backing fields directly but send every write
 * to OnFieldSet with their own slot binding. The remaining Get/Set method pairs are one-line
 * wrappers over those properties and over ParameterToolTip01 to 20.
 */
using global::System;
using global::PostSharp.Aspects;
using global::PostSharp.Aspects.Serialization;
using global::PostSharp.Reflection;
using global::PostSharp.Patterns.Model;
#pragma warning disable CS0169, CS0282, CS0414, CS0649, CS8019, CS8981, IDE0005, IDE0051, IDE0060

namespace GARDENOR.ViewModel;

#pragma warning disable CA1050, AL0228
public partial class GTCreoToolTipViewModel : GARDENOR.Shared.ViewModel.GTAbstractToolTipViewModel
{
    /// <summary>
    /// Public tooltip that GenerateTooltip reaches with the exact, case-sensitive name "TrailDir".
    /// Reads go through the notification object, and writes are stored through
    /// SetParameterToolTip16.
    /// </summary>
    public GTAdminParameterToolTip TrailDir
    {
       get
       {
       // Left unassigned here because OnPropertyGet must fill it through its out parameter.
       // Whatever that call supplies is what the getter returns.
       GTAdminParameterToolTip __value;
       // Each public property passes its own binding singleton and its own identifier value. A new
       // property copied from this block needs both of its own rather than these.
       notifyChangedAspect.OnPropertyGet<GTAdminParameterToolTip>(TrailDirBinding2.singleton, this, out __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022586L));
       return __value;
       }
       set
       {
       // The value is copied to a local so the same value is passed on after the entry call.
       GTAdminParameterToolTip __value = value;
       // OnMethodEntry here and OnMethodExit in the finally block bracket the store. The exit call
       // still runs when the store throws, so the two calls stay paired.
       notifyChangedAspect.OnMethodEntry(null);
       try
       {
       // The setter keeps no field of its own; the value is assigned to ParameterToolTip16 through
       // its wrapper method.
       SetParameterToolTip16(__value);
       }
       finally
       {
       // Runs on both normal and exceptional exit, which keeps it matched with the OnMethodEntry
       // call above.
       notifyChangedAspect.OnMethodExit(null);
       }
       }
    }

    /// <summary>
    /// Public tooltip found by GenerateTooltip under the name "UiFileLocation". It is built like
    /// TrailDir, but its getter uses UiFileLocationBinding2 and its setter stores into
    /// ParameterToolTip17.
    /// </summary>
    public GTAdminParameterToolTip UiFileLocation
    {
       get
       {
       GTAdminParameterToolTip __value;
       // The getter returns only what OnPropertyGet writes into __value; this block reads no
       // backing field directly.
       notifyChangedAspect.OnPropertyGet<GTAdminParameterToolTip>(UiFileLocationBinding2.singleton, this, out __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022584L));
       return __value;
       }
       set
       {
       GTAdminParameterToolTip __value = value;
       // The store into ParameterToolTip17 sits between the entry call and the exit call in
       // finally, as in the other public setters.
       notifyChangedAspect.OnMethodEntry(null);
       try
       {
       // Stores into ParameterToolTip17, so a later read of ParameterToolTip17 sees the value set
       // through UiFileLocation.
       SetParameterToolTip17(__value);
       }
       finally
       {
       notifyChangedAspect.OnMethodExit(null);
       }
       }
    }

    /// <summary>
    /// Public tooltip named "UserConfigDir". Its getter uses UserConfigDirBinding2 with its own
    /// identifier value, and its setter stores into ParameterToolTip18.
    /// </summary>
    public GTAdminParameterToolTip UserConfigDir
    {
       get
       {
       GTAdminParameterToolTip __value;
       // As in the other getters, the out parameter is the only source of the returned tooltip.
       notifyChangedAspect.OnPropertyGet<GTAdminParameterToolTip>(UserConfigDirBinding2.singleton, this, out __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022582L));
       return __value;
       }
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnMethodEntry(null);
       try
       {
       // Stores into ParameterToolTip18, bracketed by the entry and exit calls around this try
       // block.
       SetParameterToolTip18(__value);
       }
       finally
       {
       notifyChangedAspect.OnMethodExit(null);
       }
       }
    }

    /// <summary>
    /// Public tooltip named "UserConfigPro". Its getter uses UserConfigProBinding, with no numeric
    /// suffix unlike the first three bindings, and its setter stores into ParameterToolTip19.
    /// </summary>
    public GTAdminParameterToolTip UserConfigPro
    {
       get
       {
       GTAdminParameterToolTip __value;
       // Passing the wrong binding or identifier here would route the read to another property's
       // entry, so each must stay matched with this property.
       notifyChangedAspect.OnPropertyGet<GTAdminParameterToolTip>(UserConfigProBinding.singleton, this, out __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022580L));
       return __value;
       }
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnMethodEntry(null);
       try
       {
       // Stores into ParameterToolTip19, bracketed like the other public setters.
       SetParameterToolTip19(__value);
       }
       finally
       {
       notifyChangedAspect.OnMethodExit(null);
       }
       }
    }

    /// <summary>
    /// Public tooltip named "UserConfigUi". Its getter uses UserConfigUiBinding, and its setter
    /// stores into ParameterToolTip20, the last of the five public properties.
    /// </summary>
    public GTAdminParameterToolTip UserConfigUi
    {
       get
       {
       GTAdminParameterToolTip __value;
       // The returned value comes from OnPropertyGet through the out parameter, as in the other
       // four getters.
       notifyChangedAspect.OnPropertyGet<GTAdminParameterToolTip>(UserConfigUiBinding.singleton, this, out __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022578L));
       return __value;
       }
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnMethodEntry(null);
       try
       {
       // Stores into ParameterToolTip20 between the entry call and the finally block's exit call.
       SetParameterToolTip20(__value);
       }
       finally
       {
       notifyChangedAspect.OnMethodExit(null);
       }
       }
    }

    /// <summary>
    /// Fills the public tooltip property whose name is given. It first resets the title and default
    /// value, then delegates to GenerateGlobal or GenerateGroup depending on isGlobal. projectValue
    /// is passed through unchanged to whichever generator runs.
    /// </summary>
    internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
    {
       // The whole method runs between OnMethodEntry and the OnMethodExit in the outer finally,
       // like the property setters.
       notifyChangedAspect.OnMethodEntry(null);
       try
       {
          // The inner try with an empty catch absorbs any exception from the lookup, the getter or
          // either generator, so callers never see one. The tooltip keeps whatever changes were
          // made before the exception.
          try
          {
             // GetProperty(string) searches only public properties, so this can reach TrailDir or
             // UserConfigUi but never the private ExtraToolTip properties. An unknown name gives
             // null through ?., and a property of another type gives null through as. Example:
             // "UiFileLocation" resolves to that property and yields the value its getter returns.
             GTAdminParameterToolTip tooltip = GetType().GetProperty(propertyName)?.GetValue(this, null) as GTAdminParameterToolTip;
             // A null here, whether from an unknown name, a non-tooltip property or an unset
             // tooltip, ends the call without any change.
             if (tooltip != null)
             {
                // Title and default value are cleared before either generator runs, so the tooltip
                // starts from empty strings rather than from text set by an earlier call.
                tooltip.SetTitle("");
                tooltip.SetDefaultValue(string.Empty, string.Empty);
                // True builds a new system environment object in this method; false uses the
                // record that GenerateGroup obtains from GTCreoDatabase.
                if (isGlobal)
                {
                   // A new GTTblCreoSystemEnv object is created on every call and handled as
                   // IGTCreoSystemEnvs through AsInterface.
                   Database.Model.Templates.System.IGTCreoSystemEnvs systemEnvs = Database.Model.System.GTDatabaseExtensions.AsInterface(new global::Shared.DB.Model.GTTblCreoSystemEnv());
                   // SetToDefault must run before GenerateGlobal, because GenerateGlobal receives
                   // this same systemEnvs object and works from the values it holds at that point.
                   systemEnvs.SetToDefault();
                   GenerateGlobal(tooltip, propertyName, projectValue, systemEnvs);
                }
                else
                {
                   // The group path passes no environment object itself; GenerateGroup fetches
                   // one.
                   GenerateGroup(tooltip, propertyName, projectValue);
                }
             }
          }
          catch
          {
          }
       }
       finally
       {
          // Because the inner catch has already absorbed exceptions, this finally runs on the
          // normal path and still keeps the exit call matched with the entry call.
          notifyChangedAspect.OnMethodExit(null);
       }
    }

    /// <summary>
    /// Looks up a tooltip by property name by forwarding to the static base-class GetToolTip
    /// together with this instance, between the usual entry and exit calls.
    /// </summary>
    internal override GTAdminParameterToolTip GetToolTip(string propertyName)
    {
       notifyChangedAspect.OnMethodEntry(null);
       GTAdminParameterToolTip tooltip;
       try
       {
          // The result is held in a local so it is returned only after OnMethodExit has run in the
          // finally block.
          tooltip = GARDENOR.Shared.ViewModel.GTAbstractToolTipViewModel.GetToolTip(this, propertyName);
       }
       finally
       {
          notifyChangedAspect.OnMethodExit(null);
       }
       return tooltip;
    }

    /// <summary>
    /// Uses the stored environment record for non-global tooltips by calling the five-argument
    /// GenerateGroup overload.
    /// </summary>
    private void GenerateGroup(GTAdminParameterToolTip tooltip, string propertyName, string projectValue)
    {
       notifyChangedAspect.OnMethodEntry(null);
       try
       {
          // A new GTCreoDatabase is created on every call. Whatever GetSystemEnv(1L) returns is
          // passed with false, and unlike the global path no SetToDefault is applied to it here.
          GenerateGroup(tooltip, propertyName, projectValue, new CreoApp.Database.GTCreoDatabase().GetSystemEnv(1L), false);
       }
       finally
       {
          notifyChangedAspect.OnMethodExit(null);
       }
    }

    /// <summary>
    /// Interface queries on this view model are answered by notifyChangedAspect, not by this class.
    /// DebuggerStepThrough makes the debugger step over this forwarding call.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    protected override object QueryInterface(global::System.Type type)
    {
       return notifyChangedAspect.QueryInterface(type);
    }

    /// <summary>
    /// Private tooltip slot 1. The getter reads extraToolTip01 directly without any notification
    /// call. The setter never assigns the field; it passes the value to OnFieldSet with
    /// ToolTipSlot1. The debugger attributes hide it from variable windows and step over its
    /// accessors.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip01
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       // Plain field read; unlike the public properties, OnPropertyGet is not involved.
       GTAdminParameterToolTip __value = this.extraToolTip01;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       // Nothing in this setter writes extraToolTip01, so whether and when the value reaches the
       // field is up to OnFieldSet.
       notifyChangedAspect.OnFieldSet(ToolTipSlot1.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022656L));
       }
    }

    /// <summary>
    /// Reads through ExtraToolTip01, so it sees the field value with no notification call.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip01()
    {
       return this.ExtraToolTip01;
    }

    /// <summary>
    /// Writes through the ExtraToolTip01 setter, so the value goes to OnFieldSet rather than
    /// straight into the field.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip01(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip01 = value;
    }

    /// <summary>
    /// Slot 2, built like slot 1: a direct read of extraToolTip02, with writes passed to OnFieldSet
    /// together with ToolTipSlot2.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip02
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip02;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       // Each slot passes its own ToolTipSlot singleton and its own identifier value, so a copied
       // slot must not reuse slot 2's pair.
       notifyChangedAspect.OnFieldSet(ToolTipSlot2.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022655L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip02()
    {
       return this.ExtraToolTip02;
    }

    /// <summary>
    /// The write goes through the property setter and so through OnFieldSet with ToolTipSlot2.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip02(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip02 = value;
    }

    /// <summary>
    /// Slot 3: reads extraToolTip03 directly, and writes go to OnFieldSet with ToolTipSlot3.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip03
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip03;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       // The field is not assigned here; the value is handed on together with ToolTipSlot3 and its
       // identifier.
       notifyChangedAspect.OnFieldSet(ToolTipSlot3.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022654L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip03()
    {
       return this.ExtraToolTip03;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip03(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip03 = value;
    }

    /// <summary>
    /// Slot 4: direct read of extraToolTip04, with writes routed through OnFieldSet and
    /// ToolTipSlot4.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip04
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip04;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       // Hands the value to OnFieldSet with slot 4's binding instead of writing extraToolTip04.
       notifyChangedAspect.OnFieldSet(ToolTipSlot4.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022653L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip04()
    {
       return this.ExtraToolTip04;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip04(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip04 = value;
    }

    /// <summary>
    /// Slot 5: same read and write pattern, tied to extraToolTip05 and ToolTipSlot5.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip05
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip05;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       // Slot 5's write; the binding and identifier must stay paired with extraToolTip05.
       notifyChangedAspect.OnFieldSet(ToolTipSlot5.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022652L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip05()
    {
       return this.ExtraToolTip05;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip05(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip05 = value;
    }

    /// <summary>
    /// Slot 6: direct read of extraToolTip06; writes pass through OnFieldSet with ToolTipSlot6.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip06
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip06;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot6.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022651L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip06()
    {
       return this.ExtraToolTip06;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip06(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip06 = value;
    }

    /// <summary>
    /// Slot 7: same pattern, with extraToolTip07 and ToolTipSlot7.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip07
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip07;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot7.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022650L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip07()
    {
       return this.ExtraToolTip07;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip07(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip07 = value;
    }

    /// <summary>
    /// Slot 8: same pattern, with extraToolTip08 and ToolTipSlot8.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip08
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip08;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot8.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022649L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip08()
    {
       return this.ExtraToolTip08;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip08(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip08 = value;
    }

    /// <summary>
    /// Slot 9: same pattern, with extraToolTip09 and ToolTipSlot9.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip09
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip09;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot9.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022648L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip09()
    {
       return this.ExtraToolTip09;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip09(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip09 = value;
    }

    /// <summary>
    /// Slot 10: same pattern, with extraToolTip10 and ToolTipSlot10.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip10
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip10;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot10.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022647L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip10()
    {
       return this.ExtraToolTip10;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip10(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip10 = value;
    }

    /// <summary>
    /// Slot 11: same pattern, with extraToolTip11 and ToolTipSlot11.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip11
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip11;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot11.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022646L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip11()
    {
       return this.ExtraToolTip11;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip11(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip11 = value;
    }

    /// <summary>
    /// Slot 12: same pattern, with extraToolTip12 and ToolTipSlot12.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip12
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip12;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot12.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022645L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip12()
    {
       return this.ExtraToolTip12;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip12(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip12 = value;
    }

    /// <summary>
    /// Slot 13: same pattern, with extraToolTip13 and ToolTipSlot13.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip13
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip13;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot13.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022644L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip13()
    {
       return this.ExtraToolTip13;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip13(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip13 = value;
    }

    /// <summary>
    /// Slot 14: same pattern, with extraToolTip14 and ToolTipSlot14.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip14
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip14;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot14.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022643L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip14()
    {
       return this.ExtraToolTip14;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip14(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip14 = value;
    }

    /// <summary>
    /// Slot 15: same pattern, with extraToolTip15 and ToolTipSlot15.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip15
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip15;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot15.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022642L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip15()
    {
       return this.ExtraToolTip15;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip15(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip15 = value;
    }

    /// <summary>
    /// Slot 16: same pattern, with extraToolTip16 and ToolTipSlot16. It is separate from
    /// ParameterToolTip16, which TrailDir writes.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip16
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip16;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot16.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022641L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip16()
    {
       return this.ExtraToolTip16;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip16(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip16 = value;
    }

    /// <summary>
    /// Slot 17: same pattern, with extraToolTip17 and ToolTipSlot17.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip17
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip17;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot17.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022640L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip17()
    {
       return this.ExtraToolTip17;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip17(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip17 = value;
    }

    /// <summary>
    /// Slot 18: same pattern, with extraToolTip18 and ToolTipSlot18.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip18
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip18;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot18.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022639L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip18()
    {
       return this.ExtraToolTip18;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip18(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip18 = value;
    }

    /// <summary>
    /// Slot 19: same pattern, with extraToolTip19 and ToolTipSlot19.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip19
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip19;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       notifyChangedAspect.OnFieldSet(ToolTipSlot19.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022638L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip19()
    {
       return this.ExtraToolTip19;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip19(GTAdminParameterToolTip value)
    {
       this.ExtraToolTip19 = value;
    }

    /// <summary>
    /// Slot 20, the last one: direct read of extraToolTip20, with writes going to OnFieldSet with
    /// ToolTipSlot20.
    /// </summary>
    [global::System.Diagnostics.DebuggerHiddenAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private GTAdminParameterToolTip ExtraToolTip20
    {
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       get
       {
       GTAdminParameterToolTip __value = this.extraToolTip20;
       return __value;
       }
       [global::System.Diagnostics.DebuggerHiddenAttribute]
       [global::System.Diagnostics.DebuggerStepThroughAttribute]
       set
       {
       GTAdminParameterToolTip __value = value;
       // As in every slot, the setter leaves the field to OnFieldSet and passes this slot's own
       // binding and identifier.
       notifyChangedAspect.OnFieldSet(ToolTipSlot20.singleton, this, __value, new global::PostSharp.Reflection.DeclarationIdentifier(-6884718204718022637L));
       }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetExtraToolTip20()
    {
       return this.ExtraToolTip20;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetExtraToolTip20(GTAdminParameterToolTip value)
    {
       // Goes through the ExtraToolTip20 setter, so it shares that setter's OnFieldSet routing.
       this.ExtraToolTip20 = value;
    }

    /// <summary>
    /// Returns ParameterToolTip01 unchanged; the ParameterToolTip wrappers add nothing beyond the
    /// property access.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip01()
    {
       return this.ParameterToolTip01;
    }

    /// <summary>
    /// Assigns ParameterToolTip01 directly, with no entry or exit calls of its own.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip01(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip01 = value;
    }

    /// <summary>
    /// Plain read and write wrappers for ParameterToolTip02; the pairs for 03 to 15 below follow
    /// the same form.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip02()
    {
       return this.ParameterToolTip02;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip02(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip02 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip03()
    {
       return this.ParameterToolTip03;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip03(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip03 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip04()
    {
       return this.ParameterToolTip04;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip04(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip04 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip05()
    {
       return this.ParameterToolTip05;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip05(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip05 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip06()
    {
       return this.ParameterToolTip06;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip06(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip06 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip07()
    {
       return this.ParameterToolTip07;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip07(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip07 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip08()
    {
       return this.ParameterToolTip08;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip08(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip08 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip09()
    {
       return this.ParameterToolTip09;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip09(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip09 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip10()
    {
       return this.ParameterToolTip10;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip10(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip10 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip11()
    {
       return this.ParameterToolTip11;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip11(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip11 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip12()
    {
       return this.ParameterToolTip12;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip12(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip12 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip13()
    {
       return this.ParameterToolTip13;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip13(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip13 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip14()
    {
       return this.ParameterToolTip14;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip14(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip14 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip15()
    {
       return this.ParameterToolTip15;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip15(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip15 = value;
    }

    /// <summary>
    /// Plain read of ParameterToolTip16, the value that TrailDir's setter stores.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip16()
    {
       return this.ParameterToolTip16;
    }

    /// <summary>
    /// Called by the TrailDir setter. It runs inside that setter's entry and exit bracket but adds
    /// none itself.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip16(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip16 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip17()
    {
       return this.ParameterToolTip17;
    }

    /// <summary>
    /// Called by the UiFileLocation setter to store into ParameterToolTip17.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip17(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip17 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip18()
    {
       return this.ParameterToolTip18;
    }

    /// <summary>
    /// Called by the UserConfigDir setter to store into ParameterToolTip18.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip18(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip18 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip19()
    {
       return this.ParameterToolTip19;
    }

    /// <summary>
    /// Called by the UserConfigPro setter to store into ParameterToolTip19.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip19(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip19 = value;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private GTAdminParameterToolTip GetParameterToolTip20()
    {
       return this.ParameterToolTip20;
    }

    /// <summary>
    /// Called by the UserConfigUi setter. Changing which ParameterToolTip it assigns would change
    /// where that public property's writes land.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    private void SetParameterToolTip20(GTAdminParameterToolTip value)
    {
       this.ParameterToolTip20 = value;
    }
}
