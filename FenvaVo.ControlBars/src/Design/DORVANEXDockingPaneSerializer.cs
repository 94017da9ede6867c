/*
 * Customizes designer code generation for DockingPane by wrapping the serializer registered for
 * its base class. Reading drops assignments to two properties before the base serializer runs.
 * Writing lets the base serializer emit the pane's code, then appends an AddControl call for each
 * non-Toolbar child.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Security;
using System.CodeDom;
using System.Collections;

namespace FenvaVo.ControlBars.Design
{	
	public class DORVANEXDockingPaneSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, Object value) 
		{
			CodeDomSerializer baseClassSerializer = manager.GetSerializer(
				typeof(DockingPane).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;

			System.CodeDom.CodeStatementCollection statements = value as System.CodeDom.CodeStatementCollection;
			// Matches are collected first and removed in a second pass, because removing inside
			// the indexed loop would shift later statements and skip one.
			ArrayList toBeRemoved = new ArrayList();

			for (int i = 0; i < statements.Count; i ++)
			{
				System.CodeDom.CodeAssignStatement assignStatement = 
					statements[i] as System.CodeDom.CodeAssignStatement;

				if (assignStatement != null)
				{
					System.CodeDom.CodePropertyReferenceExpression reference = 
						assignStatement.Left as System.CodeDom.CodePropertyReferenceExpression;

					if (reference != null)
					{
						// The case-sensitive name match drops only property assignments to
						// BackgroundImageLayout or UseWaitCursor; every other statement reaches
						// the base serializer.
						if (string.Compare(reference.PropertyName, "BackgroundImageLayout") == 0)
						{
							toBeRemoved.Add(assignStatement);
						}

						if (string.Compare(reference.PropertyName, "UseWaitCursor") == 0)
						{
							toBeRemoved.Add(assignStatement);
						}
					}
				}
			}

			for (int i = 0; i < toBeRemoved.Count; i ++)
			{
				System.CodeDom.CodeStatement toRemove = toBeRemoved[i] as System.CodeDom.CodeStatement;
				statements.Remove(toRemove);
			}

			return baseClassSerializer.Deserialize(manager, value);
		}

		public override object Serialize(IDesignerSerializationManager manager, Object value) 
		{
			CodeDomSerializer baseClassSerializer = manager.GetSerializer(
				typeof(DockingPane).BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;

			// Children are captured before base serialization; if value is not a DockingPane the
			// list stays empty and nothing is appended.
			System.Collections.ArrayList controls = new System.Collections.ArrayList();
			DockingPane pane = value as DockingPane;

			if (pane != null)
			{
				for (int i = 0; i < pane.Controls.Count; i ++)
				{
					controls.Add(pane.Controls[i]);
				}
			}

			object result = baseClassSerializer.Serialize(manager, value);

			if (result == null)
			{
				return null;
			}

			// A result that is not a statement collection is returned unchanged.
			System.CodeDom.CodeStatementCollection statements = result as System.CodeDom.CodeStatementCollection;

			if (statements != null)
			{
				for (int i = 0; i < controls.Count; i ++)
				{
					CodeExpression controlReference = base.SerializeToReferenceExpression(manager, controls[i]);

					if (controlReference != null)
					{
						CodeExpression[] parameters = new CodeExpression[1] 
						{
							controlReference 
						};

						// Three children, one a Toolbar, yield two AddControl statements, each an
						// invocation wrapped by Add into an expression statement.
						if (!(controls[i] is Toolbar))
						{
							CodeMethodInvokeExpression expression1 = new CodeMethodInvokeExpression(
								base.SerializeToReferenceExpression(manager, value),
								"AddControl",
								parameters);

							statements.Add(expression1);
						}
					}
				}
			}

			return result;
		}
	}
}
