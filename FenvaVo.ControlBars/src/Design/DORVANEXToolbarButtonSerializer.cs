using System;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Visualization;
using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared.LicManager;

namespace FenvaVo.ControlBars.Design {
  /// <summary>
  ///   Class which contains the functions needed to serialize this object
  /// </summary>
  /// <remarks>
  ///   This is needed because we register a specific serializer per type, and
  ///   not one per type family
  /// </remarks>
  public class DORVANEXToolbarButtonSerializer : CodeDomSerializer {
    /// <summary>
    ///   Deserializes the menu definition.
    /// </summary>
    /// <param name="manager"> The serialization manager. </param>
    /// <param name="value"> The value to deserialize. </param>
    /// <returns> A reference to the deserialized value. </returns>
    public override object Deserialize(IDesignerSerializationManager manager, object value) {
      CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(ToolbarButton).BaseType, typeof(CodeDomSerializer));
      CodeStatementCollection analyzedCode = value as CodeStatementCollection;

      // To avoid changing the value of all appareance properties when
      // adding a ribbon control to a form, we loop all design time methods
      // and look for the specific initializations that should not get
      // serialized.
	    bool hasRibbon = false;
	    // The ribbon check looks only at the direct child controls of the root form. Nested
	    // ribbons are not found, and a root component that is not a Form makes f null.
	    IDesignerHost host = DORVANEXCommandbarManagerDesigner.GetDesignerHost();
	    if (host != null) {
	      Form f = host.RootComponent as Form;
			  for (int i=0;f != null && i<f.Controls.Count;i++) {
		      if (GlobalUtils.IsInstanceOfType(f.Controls[i], ObjectName.RibbonControlName, false)) {
			      hasRibbon = true;
			      break;
		      }
			  }
	    }

      // Matches are collected first and removed afterwards, so the collection is not changed while
      // the loop indexes into it.
      ArrayList newStatements = new ArrayList();
      for (int i=0;i<analyzedCode.Count;i++) {
        CodeAssignStatement assign = analyzedCode[i] as CodeAssignStatement;
        if (assign != null) {
          CodePropertyReferenceExpression prop = assign.Left as CodePropertyReferenceExpression;
          if (prop != null) {
            // InternalImageID is always dropped on load, whatever the ribbon state.
            if (string.Compare(prop.PropertyName, "InternalImageID") == 0) {
              newStatements.Add(assign);
            }
            // ResizeType is dropped only when the statement carries at most one UserData entry.
            // Statements with more entries are kept and applied.
            if (string.Compare(prop.PropertyName, "ResizeType") == 0 && assign.UserData.Count <= 1) {
	            newStatements.Add(assign);
            }
	          // Without a ribbon the collapse and description settings do not apply, so they are
	          // dropped rather than applied to the button.
	          if (!hasRibbon) {
	            if (string.Compare(prop.PropertyName, "CollapseState") == 0) {
		            newStatements.Add(assign);
	            }
	            if (string.Compare(prop.PropertyName, "MaxAllowedCollapseState") == 0) {
		            newStatements.Add(assign);
	            }
	            if (string.Compare(prop.PropertyName, "MinAllowedCollapseState") == 0) {
		            newStatements.Add(assign);
	            }
	            if (string.Compare(prop.PropertyName, "ShowTextWithDescription") == 0) {
		            newStatements.Add(assign);
	            }
	          }
          }
        }
      }
      for (int i=0;i<newStatements.Count;i++) {
        CodeStatement statement = newStatements[i] as CodeStatement;
        // Contains guards Remove against a statement that is no longer in the collection.
        if (analyzedCode.Contains(statement)) {
          analyzedCode.Remove(statement);
        }
      }

      // The filtered collection is the same object as value, so the base serializer only sees the
      // statements that remain.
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
      CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(ToolbarButton).BaseType, typeof(CodeDomSerializer));
      object obj = baseSerializer.Serialize(manager, value);
      CodeStatementCollection codeStatementCollection = obj as CodeStatementCollection;
     // Anything other than a statement collection is passed through unchanged, with no ID or
     // shortcut statements added.
     if (codeStatementCollection == null) {
        return obj;
      }
     ToolbarButton item = value as ToolbarButton;

      // We must first serialize the ID, because the serialization function
      // register with this ID those items that have an ID

      // We find at which index in the CodeStatementCollection the
      // CmdBarManager is assigned
      int cmdBarStatementIndex = -1;
      // If several CmdBarManager assignments exist, the last one wins. The index stays -1 when
      // there is none.
      for (int i=0;i<codeStatementCollection.Count;i++) {
        CodeAssignStatement assign = codeStatementCollection[i] as CodeAssignStatement;
        if (assign != null) {
          CodePropertyReferenceExpression prop = assign.Left as CodePropertyReferenceExpression;
          if (prop != null && string.Compare(prop.PropertyName, "CmdBarManager") == 0) {
            cmdBarStatementIndex = i;
          }
        }
      }

      // ID is written as a literal, so the loaded button gets the same ID it had at save time.
      CodeAssignStatement idStatement = new CodeAssignStatement(new CodePropertyReferenceExpression(
        SerializeToReferenceExpression(manager, value), "ID"), 
        new CodePrimitiveExpression(item.ID));

      CodeStatementCollection oldStatements = codeStatementCollection;
      codeStatementCollection = new CodeStatementCollection();
      for (int i=0;i<oldStatements.Count;i++) {
        // The CmdBarManager assignment and the ID assignment are moved to position 4, so ID is set
        // right after the manager and before the later properties. A manager at index 4 or lower
        // keeps its place and ID follows it; with no manager, ID is added at the end.
        if (i == 4 && cmdBarStatementIndex > 4) {
          codeStatementCollection.Add(oldStatements[cmdBarStatementIndex]);
          codeStatementCollection.Add(idStatement);
        }
        // The Contains check keeps the moved CmdBarManager statement from being added a second
        // time when the loop reaches its original index.
        if (!codeStatementCollection.Contains(oldStatements[i])) {
          codeStatementCollection.Add(oldStatements[i]);
        }
        if (i == cmdBarStatementIndex && !codeStatementCollection.Contains(idStatement)) {
          codeStatementCollection.Add(idStatement);
        }
      }
      if (!codeStatementCollection.Contains(idStatement)) {
        codeStatementCollection.Add(idStatement);
      }

      // then the shortcuts method
      CodeExpression toolbarsMethodReferenceExpression;

      // Get any shortcuts
      toolbarsMethodReferenceExpression = SerializeToReferenceExpression(manager, value);
      if (item.ShortcutsCollection != null && item.ShortcutsCollection.Count > 0) {
        for (int i=0;i<item.ShortcutsCollection.Count;i++) {
          // Each entry must be a Shortcut, or the cast throws.
          Shortcut shortcut = (Shortcut)item.ShortcutsCollection[i];
          // The argument is written as the enum member name, for example Shortcut.CtrlS, so the
          // generated code reads Shortcut.CtrlS rather than a number.
          CodeExpression[] paramExpPH = { 
                                          new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(Shortcut)), shortcut.ToString())
                                        };
          CodeMethodInvokeExpression shortcutExpression = new CodeMethodInvokeExpression(toolbarsMethodReferenceExpression
                                                                                           , "AddShortcut", paramExpPH);
          // The expression is added without a CodeExpressionStatement wrapper. AddShortcut calls
          // follow all property statements, one call per entry.
          codeStatementCollection.Add(shortcutExpression);
        }
      }
      return codeStatementCollection;
    }
  }
}
