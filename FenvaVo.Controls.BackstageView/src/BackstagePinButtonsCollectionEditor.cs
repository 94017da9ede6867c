/*
 * Design-time collection editor for the pin panel's item list. Both the new-item type list and the
 * collection item type resolve to BackstagePinButton, so the editor offers and creates only pin
 * buttons.
 */
using System;
using System.ComponentModel.Design;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// BackstagePinButtonsCollectionEditor class
    /// </summary>
    public class BackstagePinButtonsCollectionEditor : CollectionEditor
    {
        #region Overrides

        /// <summary>
        /// The type the editor is opened for is passed straight to CollectionEditor.
        /// </summary>
        public BackstagePinButtonsCollectionEditor(Type type) : base(type)
        {       
        }
        /// <summary>
        /// A single entry means the editor's add button creates pin buttons directly, with no type
        /// choice.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            System.Type[] availableItemTypes = new Type[]
            {
                typeof(BackstagePinButton)
            };

            return availableItemTypes;
        }

        protected override Type CreateCollectionItemType()
        {
			System.GC.KeepAlive(this);
			return typeof(BackstagePinButton);
        }

        /// <summary>
        /// Access to the base class members
        /// </summary>
        protected Type CollectionType
        {
            get
            {
                System.GC.KeepAlive(this);
				return typeof(BackstagePinButton);
			}
        }
        /// <summary>
        /// Access to the base class members
        /// </summary>
        protected Type[] NewItemTypes
        {
            get
            {
                System.Type[] types = new System.Type[2];
                types[0] = typeof(BackstagePinButton);
                return types; 
            }
        }

        #endregion
    }
}
