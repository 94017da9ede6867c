/*
 * Supplies Windows Forms design-time support for the ribbon. Two empty placeholder components have
 * designers that, when the placeholder is created, add a CommandBarManager to the container if
 * none exists, build a RibbonControl or RibbonStatusBar, and then destroy the placeholder. A
 * toolbox item sets its display name and description from the type it wraps. A drop-down property
 * editor lets the user pick an existing BackstageViewControl or create one, and two NativeWindow
 * subclasses filter or react to window messages so the ribbon can track whether its window is
 * active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Collections;

using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;
using FenvaVo.Controls.BackstageView;

namespace FenvaVo.ControlBars.Ribbon
{
	[global::System.Serializable]
	public class RibbonCreatorToolboxItem : ToolboxItem
	{
		/// <summary>
		/// Deserialization constructor for the serializable toolbox item; it restores state through
		/// Deserialize, which only defers to the base class.
		/// </summary>
		protected RibbonCreatorToolboxItem(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			
			Deserialize(info,context);	
		}

		public RibbonCreatorToolboxItem()
		{
			Description = "FenvaVo Creator Control";
		}	
	
		protected override void Serialize(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			base.Serialize(info, context);
		}

		protected override void Deserialize(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			base.Deserialize(info, context);
		}

		/// <summary>
		/// Labels are chosen by substring tests on TypeName. "RibbonStatusBar" is tested first
		/// because that name also contains "Ribbon", so swapping the branches would label the
		/// status bar as RibbonControl. Types matching neither keep the base values and the
		/// constructor's description.
		/// </summary>
		public override void Initialize(Type type)
		{
			base.Initialize(type);

			if (this.TypeName.IndexOf("RibbonStatusBar")!=-1)
			{
				this.DisplayName = "RibbonStatusBar";
				this.Description = "Displays information to the user about the object being viewed or the objects operation.";
			}
			else  if (this.TypeName.IndexOf("Ribbon")!=-1)
			{
				this.DisplayName = "RibbonControl";
				this.Description = "Provides Ribbon Control and other user interface elements";
			}
		}	
	}

	public class RibbonCreatorDesigner : ComponentDesigner
	{
		/// <summary>
		/// Scans the container and creates a CommandBarManager only when none is found, so every
		/// ribbon dropped on the same surface shares one manager. It then creates the ribbon, its
		/// main button and its group manager as separate host components.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
            System.ComponentModel.Design.IDesignerHost host = GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
			int count = host.Container.Components.Count;
			bool hasManager = false;
			for (int i = 0; i < count; i++)
			{
				if (host.Container.Components[i] is CommandBarManager)
				{
					hasManager = true;
					break;
				}
			}
			if (!hasManager)
			{
				host.CreateComponent(typeof(CommandBarManager));
			}
			RibbonControl rb = host.CreateComponent(typeof(RibbonControl)) as RibbonControl;
			rb.MainButton = host.CreateComponent(typeof(MainRibbonButton)) as MainRibbonButton;
			// The main button is linked back to its ribbon before its menu is filled.
			rb.MainButton.ParentCommandBar = rb;
			MainRibbonButton mainButton = rb.MainButton;
			if (mainButton != null)
			{
				// The main button gets the text "File", one submenu button (with
				// CanExecuteDefaultCommand turned off) holding one design placeholder entry, and a
				// second placeholder entry directly under it.
				mainButton.Text = "File";
				ToolbarMenuButton b = host.CreateComponent(typeof(ToolbarMenuButton)) as ToolbarMenuButton;
				b.CanExecuteDefaultCommand = false;
				DesignMenuButton open = DORVANEXCommandbarManagerDesigner.CreateLightDesignMenuButton();
				b.PopupMenuButtons.Add(open);
				mainButton.PopupMenuButtons.Add(b);
				DesignMenuButton close = DORVANEXCommandbarManagerDesigner.CreateLightDesignMenuButton();
				mainButton.PopupMenuButtons.Add(close);
			}
			rb.CmdGroupManager = host.CreateComponent(typeof(RibbonGroupManager)) as RibbonGroupManager;
			
			// The default category is added only when the host's designer for the new ribbon is a
			// RibbonControlDesigner.
			RibbonControlDesigner designer = host.GetDesigner(rb) as RibbonControlDesigner;
			if (designer!=null) 
			{
				designer.AddDefaultCategory();
			}
		}

		/// <summary>
		/// After base initialization the creator component destroys itself, so only the components
		/// built in Initialize remain on the design surface.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
			(this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost).DestroyComponent(Component);
		}
	}

	/// <summary>
	/// Has no members; its attributes supply the toolbox bitmap, the toolbox item and the designer
	/// that does the real work.
	/// </summary>
	[ToolboxBitmap(typeof(RibbonControl))]
	[System.ComponentModel.ToolboxItem(typeof(RibbonCreatorToolboxItem))]
	[System.ComponentModel.Designer(typeof(RibbonCreatorDesigner))]
	public class RibbonCreator : System.ComponentModel.Component
	{
	}

	public class RibbonStatusBarCreatorDesigner : ComponentDesigner
	{
        /// <summary>
        /// Uses the same single-manager check as RibbonCreatorDesigner, then adds one
        /// RibbonStatusBar with no further setup.
        /// </summary>
        public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			IDesignerHost host = this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as IDesignerHost;
			int count = host.Container.Components.Count;
			bool hasManager = false;
			for (int i = 0; i < count; i++)
			{
				if (host.Container.Components[i] is CommandBarManager)
				{
					hasManager = true;
					break;
				}
			}
			if (!hasManager)
			{
				host.CreateComponent(typeof(CommandBarManager));
			}

			host.CreateComponent(typeof(RibbonStatusBar));
            
		}

		/// <summary>
		/// Removes the placeholder once its components exist, as RibbonCreatorDesigner does.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
			(this.GetService(typeof(IDesignerHost)) as IDesignerHost).DestroyComponent(Component);
		}
	}

	[ToolboxBitmap(typeof(RibbonStatusBar))]
	[System.ComponentModel.ToolboxItem(typeof(RibbonCreatorToolboxItem))]
	[Designer(typeof(RibbonStatusBarCreatorDesigner))]
	public class RibbonStatusBarCreator : System.ComponentModel.Component
	{
	}

	public class BackstageViewPropertyEditor : UITypeEditor
	{
        /// <summary>
        /// These fields carry state from EditValue to the drop-down event handlers, which need the
        /// editor service, the host and the result slot.
        /// </summary>
        private System.Windows.Forms.Design.IWindowsFormsEditorService editorService = null;
        private ITypeDescriptorContext m_context;
        private IDesignerHost m_host;
        private ListBox m_listbox;
        private LinkLabel m_linkControl;
		private object m_retValue;

		/// <summary>
		/// The "(none)" entry is the list's only string item, so choosing it sets the result to
		/// null, while choosing a control makes that control the result. Closing the drop-down lets
		/// the waiting EditValue return.
		/// </summary>
		private void ValueChanged(Object sender, EventArgs e)
		{
			if (editorService != null)
			{
				object selection = m_listbox.SelectedItem;
				m_retValue = selection;
				Type selectType = selection.GetType();
				Type stringType = typeof(String);
				if (selectType.Equals(stringType))
				{
					m_retValue = null;
				}
				editorService.CloseDropDown();
			}
            GC.KeepAlive(this);
        }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context, an instance or a provider no editing happens, and the incoming
			// value is returned; so is it when the drop-down closes without a choice.
			m_retValue = value;
			if (context !=null && context.Instance != null && provider != null)
			{
				editorService = provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService;
				m_context = context;

                var ribbon = context.Instance as RibbonControl;
				// A RibbonControl without the 2010 look is refused with a message and its value is
				// left unchanged; instances that are not RibbonControl skip this check.
				if (ribbon != null && !ribbon.IsLook2010)
				{
					MessageBox.Show("You need to set VisualStyle 2010 before using BackstageViewControl");
                    System.GC.KeepAlive(this);
					return value;
				}

                var host = provider.GetService(typeof(IDesignerHost)) as IDesignerHost;
				m_host = host;
				int compCount = host.Container.Components.Count;

                // The list starts with "(none)" and then holds each BackstageViewControl in the
                // container; with two such controls it has three entries and count is 2.
                var listbox = new ListBox();
                m_listbox = listbox;
                listbox.BorderStyle = BorderStyle.FixedSingle;
				String noneString = "(none)";
				m_listbox.Items.Add(noneString);
				int count = 0;
                for (int j = 0; j < compCount; ++j)
				{
					BackstageViewControl listBk = host.Container.Components[j] as BackstageViewControl;
					if (listBk != null)
					{
						m_listbox.Items.Add(listBk);
						count++;
					}
				}
				// The list is shown only when at least one control exists; otherwise a link offers
				// to create one. DropDownControl returns after CloseDropDown, so the value
				// returned below reflects whatever the handlers stored.
				if (count > 0)
				{
					m_listbox.SelectedValueChanged += new EventHandler(this.ValueChanged);
					editorService.DropDownControl(m_listbox);
				}
				else
				{
                    var linkControl = new LinkLabel();
                    m_linkControl = linkControl;
					m_linkControl.Text = "Create BackstageView";
					m_linkControl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
					editorService.DropDownControl(m_linkControl);
				}
			}
            GC.KeepAlive(this);
            return m_retValue;
		}

		/// <summary>
		/// The drop-down style is offered only when there is an instance to edit; otherwise the
		/// base style applies.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
		   if (context != null && context.Instance != null)
		   {
                GC.KeepAlive(this);
				return UITypeEditorEditStyle.DropDown;
		   }
		   return base.GetEditStyle(context);
		}

		/// <summary>
		/// Creates a new control through the host, makes it the edited value and closes the
		/// drop-down.
		/// </summary>
		public void OnLinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
		{
			m_retValue = CreateBackstageView();
			editorService.CloseDropDown();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Depends on m_host having been set by EditValue; returns null when the created component
        /// is not a BackstageViewControl.
        /// </summary>
        public BackstageViewControl CreateBackstageView()
		{
            var backstageView = m_host.CreateComponent(typeof(BackstageViewControl)) as BackstageViewControl;
			if (backstageView != null)
			{
                GC.KeepAlive(this);
                return backstageView;
			}
			return null;
		}
	}

	/// <summary>
	/// Passes every message to default processing except 560 and 564, which are dropped.
	/// </summary>
	internal class MDIClientInternal : NativeWindow
	{
		public MDIClientInternal()
		{
		}

		protected override void WndProc(ref Message m)
		{
			int msg = m.Msg;
			switch (msg)
			{
				case 560:
				case 564:
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}
	}

	internal class NativeParent : NativeWindow
	{
		/// <summary>
		/// Every message branch that uses this control casts it to RibbonControl.
		/// </summary>
		private global::System.Windows.Forms.Control m_ribbon;
		public NativeParent(global::System.Windows.Forms.Control ribbon)
		{
			m_ribbon = ribbon;
		}

		protected override void WndProc(ref Message m)
		{
			int mMsg = m.Msg;
			// For message 6 default processing always runs. Outside key-tip mode the ribbon is
			// then marked active when WParam is 1 or 2, and inactive for any other value such as
			// 0.
			if (mMsg == 6)
			{
				var mNativeRibbon = (RibbonControl)this.m_ribbon;
				if (!mNativeRibbon.KeyTipManager.KeyTipMode)
				{
					base.WndProc(ref m);
					var rbon = (RibbonControl)this.m_ribbon;
					bool gactive;
					if (1 != (int)m.WParam)
					{
						if (2 != (int)m.WParam)
						{
							gactive = false;
						}
						else
						{
							gactive = true;
						}
					}
					else
					{
						gactive = true;
					}
					rbon.SetActive(gactive);
				}
				else
				{
					base.WndProc(ref m);
				}
			}
			else if (mMsg == 28)
			{
				// For message 28 the ribbon is active whenever WParam is nonzero; when it ends up
				// inactive and has a KeyTipManager, key-tip mode is switched off.
				base.WndProc(ref m);
				var mRibbon = (RibbonControl)this.m_ribbon;
				mRibbon.SetActive(m.WParam != IntPtr.Zero);
				if (!mRibbon.IsActive() && mRibbon.KeyTipManager != null)
				{
					mRibbon.KeyTipManager.KeyTipMode = false;
				}
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
