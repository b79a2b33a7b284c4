namespace Database.Model;

/// <summary>Marks an entity whose interface is generated from it.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class GenerateAutoInterfaceAttribute : Attribute;

/// <summary>Marks an entity whose DTO interfaces are generated from it.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class GenerateDtoInterfacesAttribute : Attribute;

/// <summary>Marks a template of a generated DTO.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class GenerateDtoAttribute : Attribute;

/// <summary>Marks a template of a generated view model.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class GenerateVmAttribute : Attribute;
