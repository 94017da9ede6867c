using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel.Design;

namespace FenvaVo.ControlBars.Design {
  /// <summary>
  ///   Class which contains the functions needed to serialize this object
  /// </summary>
  /// <remarks>
  ///   This is needed because we register a specific serializer per type, and
  ///   not one per type family
  /// </remarks>
  public class DORVANEXToolbarMenuButtonSerializer : CodeDomSerializer {
    /// <summary>
    ///   Deserialize the object members.
    /// </summary>
    /// <param name="manager"> The serialization manager. </param>
    /// <param name="value"> The CodeDom in which we will deserialize the object. </param>
    public override object Deserialize(IDesignerSerializationManager manager, object value) {
      // Deserialization is handed to the serializer registered for the base type of
      // ToolbarMenuButton, so this class adds no handling of its own. A failed lookup yields null
      // here and the next call throws.
      CodeDomSerializer baseSerializer = manager.GetSerializer(typeof(ToolbarMenuButton).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
      return baseSerializer.Deserialize(manager, value);
    }

    /// <summary>
    ///   Serializes the menu definition.
    /// </summary>
    /// <param name="manager"> The serialization manager. </param>
    /// <param name="value"> The value to serialize. </param>
    /// <returns> A reference to the serialized value. </returns>
    public override object Serialize(IDesignerSerializationManager manager, object value) {
      CodeTypeDeclaration codeType = (CodeTypeDeclaration)manager.GetService(typeof(CodeTypeDeclaration));
      // Serialize uses the same base-type serializer, so the output matches that of the base type.
      // The CodeTypeDeclaration fetched above is never used.
      CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(ToolbarMenuButton).BaseType, typeof(CodeDomSerializer));
      return baseSerializer.Serialize(manager, value);
    }
  }
}
