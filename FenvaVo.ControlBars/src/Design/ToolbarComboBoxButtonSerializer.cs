/*
 * Loads a combo box toolbar button from designer code by first deleting the generated statements
 * for members a combo box does not use: image variants, menu and item-list options, Checked,
 * IsSeparator, and both assignments to and method calls on PopupMenuButtons. Whatever remains is
 * handed to the CodeDom serializer registered for the base type of ToolbarComboBoxButton. Saving
 * reuses the inherited toolbar button logic unchanged.
 */
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel.Design;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Visualization;
using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using System.Collections;
using FenvaVo.ControlBars.ControlBarControls;

namespace FenvaVo.ControlBars.Design {
  /// <summary>
  ///   Class which contains the functions needed to serialize this object
  /// </summary>
  /// <remarks>
  ///   This is needed because we register a specific serializer per type, and
  ///   not one per type family
  /// </remarks>
  public class ToolbarComboBoxButtonSerializer : DORVANEXToolbarButtonSerializer {
    /// <summary>
    ///   Deserializes the button, leaving out the properties that don't apply to it.
    /// </summary>
    /// <param name="manager"> The serialization manager. </param>
    /// <param name="value"> The CodeDom in which we will deserialize the object. </param>
    public override object Deserialize(IDesignerSerializationManager manager, object value) {
      // The lookup is keyed on the base type of ToolbarComboBoxButton, so this method does not run
      // the parent class's Deserialize and its filtering. The reduced statements go straight to
      // that base-type serializer.
      CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(ToolbarComboBoxButton).BaseType, typeof(CodeDomSerializer));
      // Value must be a CodeStatementCollection. Any other type leaves analyzedCode null, and the
      // Count read below throws.
      CodeStatementCollection analyzedCode = value as CodeStatementCollection;

      // Loop all statements to detect those that have to be removed.
      ArrayList removeStatements = new ArrayList();
      // Matches are only collected in this loop and removed afterwards. Removing them while
      // indexing by i would shift later statements down and skip the one after each removal.
      for (int i=0;i<analyzedCode.Count;i++) {
        CodeExpressionStatement expressionStatement = analyzedCode[i] as CodeExpressionStatement;
        if (expressionStatement != null) {
          CodeMethodInvokeExpression methodInvoke = expressionStatement.Expression as CodeMethodInvokeExpression;
          if (methodInvoke != null) {
            // This matches calls whose target is the PopupMenuButtons property, such as a
            // PopupMenuButtons.Add(...) statement. The property name is compared ordinally and
            // case-sensitively.
            CodePropertyReferenceExpression prop = methodInvoke.Method.TargetObject as CodePropertyReferenceExpression;
            if (prop != null) {
              if (string.Compare(prop.PropertyName, "PopupMenuButtons") == 0) {
                removeStatements.Add(expressionStatement);
              }
            }
          }
        }

        // An assignment's property name equals at most one of the distinct names tested below, so
        // each statement is added to the list once.
        CodeAssignStatement assign = analyzedCode[i] as CodeAssignStatement;
        if (assign != null) {
          CodePropertyReferenceExpression prop = assign.Left as CodePropertyReferenceExpression;
          if (prop != null) {
            if (string.Compare(prop.PropertyName, "PopupMenuButtons") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "DisabledMenuImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "HDPIDisabledMenuImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "ColdImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "HDPIColdImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "LargeImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "HDPILargeImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "DisabledLargeImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "HDPIDisabledLargeImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "LowColorImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "IsSeparator") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "MenuImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "HDPIMenuImage") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "TextImagePosition") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "Checked") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "IsItemList") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "IsWindowPositionMenu") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "MaxItemListDisplayedItems") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "MaxItemListItems") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "NumberItemList") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "ReplaceDefaultCommand") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "ExtraTextToControlSpacing") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "MenuAlwaysBelow") == 0) {
              removeStatements.Add(assign);
            }
            if (string.Compare(prop.PropertyName, "ClosePopupMenuOnClick") == 0) {
              removeStatements.Add(assign);
            }
          }
        }
      }

      // Remove the detected statements
      for (int i=0;i<removeStatements.Count;i++) {
        CodeStatement statement = removeStatements[i] as CodeStatement;
        // Removal changes the caller's collection in place, so the base serializer reads the
        // reduced list through the same value object. Each entry is in that collection exactly
        // once, because a statement is either an expression statement or an assignment and is
        // matched at most once.
        analyzedCode.Remove(statement);
      }

      return baseSerializer.Deserialize(manager, value);
    }

    /// <summary>
    ///   Serializes the button.
    /// </summary>
    /// <param name="manager"> The serialization manager. </param>
    /// <param name="value"> The value to serialize. </param>
    /// <returns> A reference to the serialized value. </returns>
    public override object Serialize(IDesignerSerializationManager manager, object value) {
      // The inherited Serialize inserts the ID assignment right after the CmdBarManager
      // assignment. It then appends one AddShortcut call for each entry in ShortcutsCollection.
      return base.Serialize(manager, value);
    }
  }
}
