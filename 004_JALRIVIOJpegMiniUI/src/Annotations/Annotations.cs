using System;
#pragma warning disable 1591
namespace JALRIVIO.JpegMini.UI.Annotations {

  /// <summary>
  /// Specifies assertion type. If the assertion method argument satisfies the condition,
  /// then the execution continues. Otherwise, execution is assumed to be halted
  /// </summary>
  public enum AssertionConditionType {
    /// <summary>Marked parameter should be evaluated to true</summary>
    IS_TRUE,
    /// <summary>Marked parameter should be evaluated to false</summary>
    IS_FALSE,
    /// <summary>Marked parameter should be evaluated to null value</summary>
    IS_NULL,
    /// <summary>Marked parameter should be evaluated to not null value</summary>
    IS_NOT_NULL,
  }

  /// <summary>
  /// Indicates the flags of implicit usage for marked symbol. The symbol is marked implicitly when
  /// it is used in some way outside of its declaration context
  /// </summary>
  [Flags]
  public enum ImplicitUseTargetFlags {
    /// <summary>
    /// C# allows a reference to Itself before its declaration, so Default is 1.
    /// </summary>
    Default = Itself,
    Itself = 1,
    /// <summary>Members of entity marked with attribute are considered used</summary>
    Members = 2,
    /// <summary>Entity marked with attribute and all its members used</summary>
    WithMembers = Itself | Members,
  }

  /// <summary>Indicates the implicit usage kinds of a marked symbol</summary>
  [Flags]
  public enum ImplicitUseKindFlags {
    /// <summary>
    /// Adds up to 7, the three lowest flags; InstantiatedNoFixedConstructorSignature (8) is left
    /// out.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    /// <summary>Only entity marked with attribute considered used</summary>
    Access = 1,
    /// <summary>Indicates implicit assignment to a member</summary>
    Assign = 2,
    /// <summary>Indicates implicit instantiation of a type with fixed constructor signature. That means
    /// any unused constructor parameters won't be reported as such</summary>
    InstantiatedWithFixedConstructorSignature = 4,
    /// <summary>Indicates implicit instantiation of a type</summary>
    InstantiatedNoFixedConstructorSignature = 8,
  }

  /// <summary>
  /// Flags that say how a method uses a collection; values can be combined.
  /// </summary>
  [Flags]
  public enum CollectionAccessType {
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// Equals 6, so it always contains the ModifyExistingContent bit; test it with HasFlag or a
    /// full mask comparison.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4
  }
}
#pragma warning restore 1591
