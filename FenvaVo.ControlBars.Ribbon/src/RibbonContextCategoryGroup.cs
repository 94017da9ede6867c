using System.ComponentModel;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// A group of contextual categories: their tabs stand together, under a caption in the group's
	/// colour, after the ribbon's other tabs, and show only while the group is Visible.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class RibbonContextCategoryGroup : Component
	{
		private readonly CollectionWithEvents m_contextCategories;
		private RibbonControl m_containerRibbon;
		private string m_text = "";
		private RibbonContextCategoryColor m_color = RibbonContextCategoryColor.Red;
		private bool m_visible = true;

		public RibbonContextCategoryGroup()
		{
			m_contextCategories = new CollectionWithEvents();
			m_contextCategories.DisposeElementsOnClear = false;
			m_contextCategories.CollectionChanged += new CollectionChangedHandler(OnContextCategoriesChanged);
		}

		/// <summary>The categories (CategoryPanel) of the group.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("FenvaVo")]
		public CollectionWithEvents ContextCategories
		{
			get { return m_contextCategories; }
		}

		/// <summary>The ribbon that shows the group.</summary>
		[Browsable(false)]
		public RibbonControl ContainerRibbon
		{
			get { return m_containerRibbon; }
			set
			{
				if (m_containerRibbon != value)
				{
					m_containerRibbon = value;
					for (int i = 0; i < m_contextCategories.Count; i++)
					{
						AttachCategory(m_contextCategories[i] as CategoryPanel);
					}
				}
			}
		}

		/// <summary>The caption above the group's tabs.</summary>
		[Category("Appearance")]
		public string Text
		{
			get { return m_text; }
			set
			{
				m_text = value ?? "";
				Relayout();
			}
		}

		/// <summary>The colour of the group's caption and tabs.</summary>
		[Category("Appearance")]
		[DefaultValue(RibbonContextCategoryColor.Red)]
		public RibbonContextCategoryColor Color
		{
			get { return m_color; }
			set
			{
				m_color = value;
				Relayout();
			}
		}

		/// <summary>Whether the group's tabs are shown.</summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return m_visible || GlobalSettings.DesignMode; }
			set
			{
				if (m_visible != value)
				{
					m_visible = value;
					// A hidden group's category cannot stay the active one.
					if (!value && m_containerRibbon != null && m_contextCategories.Contains(m_containerRibbon.ActiveCategory))
					{
						m_containerRibbon.ActiveCategory = m_containerRibbon.CategoryCollection.Count > 0 ?
							m_containerRibbon.CategoryCollection[0] as CategoryPanel : null;
					}
					Relayout();
				}
			}
		}

		public override string ToString()
		{
			return m_text;
		}

		private void OnContextCategoriesChanged(object sender, CollectionChangeEventArgs e)
		{
			CategoryPanel panel = e.Element as CategoryPanel;
			if (e.Action == CollectionChangeAction.Add)
			{
				AttachCategory(panel);
			}
			else if (panel != null && m_containerRibbon != null)
			{
				m_containerRibbon.DetachCategory(panel);
			}
			Relayout();
		}

		private void AttachCategory(CategoryPanel panel)
		{
			if (panel == null)
			{
				return;
			}
			panel.ContextCategoryGroup = this;
			if (m_containerRibbon != null)
			{
				m_containerRibbon.AttachCategory(panel);
			}
		}

		private void Relayout()
		{
			if (m_containerRibbon != null)
			{
				m_containerRibbon.AdjustLayout();
				m_containerRibbon.Invalidate();
			}
		}
	}
}
