/*
 * Stores a mutable pair of group and item indices, both -1 when default-constructed, and can copy
 * both fields from another instance.
 */
namespace FenvaVo.Controls.Toolbox
{
	public class ItemPosition
	{
		public int GroupIndex;
		public int ItemIndex;

        public ItemPosition(ItemPosition src)
        {
            // The indices are value copies, so later changes to src do not affect this instance.
            this.GroupIndex = src.GroupIndex;
            this.ItemIndex = src.ItemIndex;
        }
	
        public ItemPosition()
        {
            this.GroupIndex = -1;
            this.ItemIndex = -1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ItemPosition op_Assign(ItemPosition src)
        {
            this.GroupIndex = src.GroupIndex;
            this.ItemIndex = src.ItemIndex;
            // Returns this same instance, not a new one.
            return this;
        }

	}
}
