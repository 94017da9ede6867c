/*
 * Provides design-time support for the pin panel. Initialize loads default button and pin images
 * from embedded resources and subscribes to the host's component add and remove notifications,
 * which keep designer-created or deleted pin buttons in step with the panel's item list. New
 * buttons come from the Add Pin Button verb, which also runs once when an empty panel is first
 * created. Left clicks on a button select that button rather than the panel, and
 * PostFilterProperties hides inherited properties from the property grid.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Resources;

using FenvaVo.Shared.Win32;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// BackstagePinPanelDesigner class.
    /// </summary>
    public class BackstagePinPanelDesigner : System.Windows.Forms.Design.ParentControlDesigner
    {
        /// <summary>
        /// Button-up message, checked in WndProc together with WM_LBUTTONDOWN.
        /// </summary>
        private const int WM_LBUTTONUP = 0x0202;
        /// <summary>
        /// Fields
        /// </summary>
        protected DesignerVerbCollection    m_Verbs = new DesignerVerbCollection();
        /// <summary>
        /// Host captured in Initialize; AddButtonVerb uses it to create sited buttons.
        /// </summary>
        protected IDesignerHost             m_DesignerHost;
        protected ISelectionService         m_selService;
        /// <summary>
        /// Constructor
        /// </summary>
        public BackstagePinPanelDesigner()
        {
        }
        #region Events Override
        public override void Initialize(IComponent iComponent)
        {
            base.Initialize(iComponent);

            // The services are fetched after base.Initialize, which attaches this designer to its
            // component.
            m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            m_selService = (ISelectionService)GetService(typeof(System.ComponentModel.Design.ISelectionService));

            Assembly assembly = Assembly.GetExecutingAssembly();
            if (assembly == null)
            {
				System.GC.KeepAlive(this);
				return;
			}

            // Images come from the embedded resource set named here. White pixels are made
            // transparent before each bitmap is assigned to the panel.
            ResourceManager rm = new ResourceManager("FenvaVo.Controls.BackstageView.Images", assembly);

            BackstagePinPanel panel = Control as BackstagePinPanel;

            System.Drawing.Bitmap bitmap = rm.GetObject("PinDefault") as System.Drawing.Bitmap;
            bitmap.MakeTransparent(Color.White);
            panel.ButtonImage = bitmap;

            bitmap = rm.GetObject("pin_on") as System.Drawing.Bitmap;
            bitmap.MakeTransparent(Color.White);
            panel.PinOnImage = bitmap;

            bitmap = rm.GetObject("pin_off") as System.Drawing.Bitmap;
            bitmap.MakeTransparent(Color.White);
            panel.PinOffImage = bitmap;  


            // These notifications fire for every component in the host, not just this panel's
            // buttons, so both handlers filter by type.
            IComponentChangeService changeSvc = 
                GetService( typeof(IComponentChangeService))
                    as IComponentChangeService;
            changeSvc.ComponentRemoving += 
                new ComponentEventHandler(OnComonentRemoving);
            changeSvc.ComponentAdded += 
                new ComponentEventHandler(OnComonentAdded);

			System.GC.KeepAlive(this);
		}
        
        /// <summary>
        /// Runs for a newly created panel rather than one loaded from a saved form. An empty panel
        /// gets one starter button through the same path as the verb.
        /// </summary>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            BackstagePinPanel buttonPanel = Control as BackstagePinPanel;
            if (buttonPanel != null)
            {
                if (buttonPanel.ItemCollection.Count == 0)
                {
                    EventArgs e = new EventArgs();
                    AddButtonVerb(this, e);
                }
            }
        }
        #endregion
        /// <summary>
        /// Overrides
        /// </summary>
        #region Verbs
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // The collection is rebuilt on every read and holds the single Add Pin Button
                // verb.
                m_Verbs = new DesignerVerbCollection();
                m_Verbs.Add(new DesignerVerb("Add Pin Button", new EventHandler(this.AddButtonVerb)));

				System.GC.KeepAlive(this);
				return m_Verbs;
            }
        }

        public void AddButtonVerb(object sender, EventArgs e)
        {
            BackstagePinPanel backstagePanel = Control as BackstagePinPanel;
            if (backstagePanel != null)
            {
                // Creating the button through the designer host sites it, so it is serialized and
                // selectable like any designed component.
                BackstagePinButton button = m_DesignerHost.CreateComponent(typeof(BackstagePinButton)) as BackstagePinButton;
                button.Text = "New Pin Button";

                if (button != null)
                {
                    // AddPinButton appends the button at the end and AdjustPinPos then moves it to
                    // the top if it is pinned. The explicit layout and Invalidate repaint after
                    // the redraw suspension in AdjustPinPos.
                    backstagePanel.AddPinButton(button);
                    backstagePanel.AdjustPinPos(button);
                    backstagePanel.AdjustLayout();
                    backstagePanel.Invalidate();
                }
            }

			System.GC.KeepAlive(this);
		}
        #endregion

        #region Events

        /// <summary>
        /// When a whole pin panel is removed, its buttons are destroyed one at a time. Taking index
        /// 0 on each pass avoids index shifting, and the Count check stops early if the list
        /// shrinks by other means. A removed pin button that belongs to this panel is only dropped
        /// from the list, after which the panel is laid out again.
        /// </summary>
        public void OnComonentRemoving(object sender, ComponentEventArgs e)
        {
            BackstagePinPanel backstagePanel = Control as BackstagePinPanel;
            if ( backstagePanel == null )
			{
				System.GC.KeepAlive(this);
				return;
			}

            BackstagePinPanel removePanel = e.Component as BackstagePinPanel;
            if (removePanel != null)
            {
                int nbButtons = removePanel.ItemCollection.Count;
                if ( nbButtons > 0)
                {
                    for (int i = nbButtons ; i > 0 ; i-- )
                    {
                        if (removePanel.ItemCollection.Count > 0)
                        {
                            BackstagePinButton button = removePanel.ItemCollection[0] as BackstagePinButton;
                            removePanel.ItemCollection.Remove(button);

                            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                            host.DestroyComponent(button);
                        }
                    }
                }

				System.GC.KeepAlive(this);
			}
            else
            {
                // find if it's a pin button
                BackstagePinButton button = e.Component as BackstagePinButton;
                if (button != null)
                {
                    if (backstagePanel.ItemCollection.Contains(button))
                    {
                        backstagePanel.ItemCollection.Remove(button);

                        backstagePanel.AdjustLayout();
                        backstagePanel.Invalidate();
                    }
                }

				System.GC.KeepAlive(this);
			}
        }

        public void OnComonentAdded(object sender, ComponentEventArgs e)
        {
            if (Control is BackstagePinPanel)
            {
                // find if it's a pin button
                BackstagePinButton button = e.Component as BackstagePinButton;
                if (button != null)
                {
                    IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (host != null)
                    {
                        // New buttons get default text only when the host is not loading, so
                        // buttons read back from a saved form keep their stored text.
                        if (!host.Loading)
                        {
                            button.Text = "New Pin Button";
                        }
                    }
                    else
                    {
                        System.GC.KeepAlive(this);
						return;
					}
                }

				System.GC.KeepAlive(this);
			}
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            try
            {
                // For left button down and up, lParam holds client coordinates in its low and high
                // words; casting each to short keeps negative values. A hit on a pin button makes
                // it the only selected component and sends the message to default processing
                // instead of base.WndProc, so the panel itself is not selected.
                if (m.Msg == Win32.WM_LBUTTONDOWN || m.Msg == WM_LBUTTONUP)
                {
                    short lowWord = (short)unchecked((int)m.LParam.ToInt64());
                    short highWord = (short)(unchecked((int)m.LParam.ToInt64()) >> 16);

                    Point p = new Point(lowWord, highWord);

                    BackstagePinPanel panel = Control as BackstagePinPanel;

                    BackstagePinButton button = panel.ObjectFromPoint(p) as BackstagePinButton;
                    if (button != null)
                    {
                        ISelectionService selSvc =  GetService(typeof(ISelectionService)) as ISelectionService;
                        ArrayList selection = new ArrayList();
                        selection.Add(button);
                        selSvc.SetSelectedComponents(selection);
                        DefWndProc(ref m);
                        return;
                    }
                }

                base.WndProc(ref m);
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show(ex.Message, "InvalidOperationException");
            }
        }
        #endregion

        #region Override
        /// <summary>
        /// Removes a property by name when present; absent names are ignored.
        /// </summary>
        protected void ClearProperty(IDictionary properties, string propName)
        {
            if (properties.Contains(propName))
            {
                properties.Remove(propName);
            }

            System.GC.KeepAlive(this);
		}
        
        /// <summary>
        /// Strips inherited properties from the designer's property list so they do not appear in
        /// the property grid for this panel.
        /// </summary>
        protected override void PostFilterProperties(IDictionary properties) 
        {
            base.PostFilterProperties( properties );

            ClearProperty( properties, "VisualStyle" );
            ClearProperty( properties, "PreferredObjectSize" );
            ClearProperty( properties, "ObjectAreaPadding" );
            ClearProperty( properties, "DefaultObjectPadding" );
            ClearProperty( properties, "AlwaysSelectOnMouseUp" );
            ClearProperty( properties, "BorderStyle" );
            ClearProperty( properties, "PreferredObjectSize" );
            ClearProperty( properties, "CanAddToCustomizeList" );
            ClearProperty( properties, "ContextMenuStrip" );
            ClearProperty( properties, "BackColor" );
            ClearProperty( properties, "BackgroundImage" );
            ClearProperty( properties, "BackgroundImageLayout" );
            ClearProperty( properties, "IsSeparator" );
            ClearProperty( properties, "AutoScroll" );
            ClearProperty( properties, "Font" );
            ClearProperty( properties, "ForeColor" );
            ClearProperty( properties, "ParentContainer" );
            ClearProperty( properties, "SizeToObjectArea" );
            ClearProperty( properties, "IsDialogControl" );
            ClearProperty( properties, "ScrollChange" );
        }
        #endregion 
    }
}
