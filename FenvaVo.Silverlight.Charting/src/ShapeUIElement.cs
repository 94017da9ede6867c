using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Implements the basic IUIProvider interface using a Shape object as entry point
    /// </summary>
    public abstract class ShapeUIElement : TemplatedUIElement, IUIProvider
    {
        /// <summary>
        /// The main shape of the control
        /// </summary>
        protected Shape _shape;

        /// <summary>
        /// Called on derived objects when a shape is needed
        /// </summary>
        protected abstract void OnCreateShape();

        /// <summary>
        /// Standard ctor
        /// </summary>
        public ShapeUIElement()
            : base()
        {
            // The abstract OnCreateShape is called from the base constructor, so derived overrides
            // run before the derived constructor bodies and cannot rely on fields those bodies
            // set.
            this.OnCreateShape();
        }

        #region IUIProvider Members
        /// <summary>
        /// Returns the main element used by the element
        /// </summary>
        public override UIElement LayoutRoot
        {
            get
            {
                // Without a template the shape itself is the visual root.
                if (!IsTemplated)
                {
                    return ElementShape;
                }
                else
                {
                    return base.LayoutRoot;
                }
            }
        }

        /// <summary>
        /// Updates the UIElementCollection passed for the object
        /// </summary>
        /// <param name="uiElements">  </param>
        /// <param name="mode">  </param>
        public override void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            UIElement uiElement = this.LayoutRoot;

            if( mode == UIUpdateMode.Add )
            {
                // Add is idempotent, and a hidden element is not added.
                if( !uiElements.Contains(uiElement) && this.Visible )
                {
                    uiElements.Add(uiElement);
                    Canvas.SetZIndex(uiElement, GetZIndex());
                }
            }
            else if( mode == UIUpdateMode.Remove )
            {
                if( uiElements.Contains(uiElement) )
                {
                    uiElements.Remove(uiElement);
                }
            }
        }

        /// <summary>
        /// Arranges the UIElements
        /// </summary>
        /// <param name="rectFinal">  </param>
        public override void ArrangeUIElements(Rect rectFinal)
        {
            Shape objShape = ElementShape;
            // Only an untemplated shape is sized directly. A templated element is arranged by the
            // base class.
            if ((objShape != null) && (!IsTemplated))
            {
                Canvas.SetLeft(objShape, rectFinal.Left);
                Canvas.SetTop(objShape, rectFinal.Top);
                objShape.Width = rectFinal.Width;
                objShape.Height = rectFinal.Height;
            }
            else
            {
                base.ArrangeUIElements(rectFinal);
            }
            // The rectangle is recorded in both branches.
            _arrangedRect = rectFinal;
        }

        #endregion
        /// <summary>
        /// Override for the WPF Shape property
        /// </summary>
        public override Shape ElementShape
        {
            get
            {
                Shape baseShape = base.ElementShape;
                // A shape from the template takes precedence over the one created in code.
                if (baseShape == null)
                {
                    return _shape;
                }
                else
                {
                    return baseShape;
                }
            }
        }

    }
}
