/*
 * Specialises the pop-up group box into a drop-down list whose selection becomes a string Value
 * with a display Text. The inner list is a ListBox, or a CheckedListBox when CheckBoxs is set, and
 * it is rebuilt whenever that setting changes; the rebuild carries over the members and either the
 * data source or the items. Picking an entry updates Value, raises ValueChanged and, in Float
 * state, closes the pop-up. OnLocation sizes the box from the item count and fits it above or
 * below the owner.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Drawing; 

	public class ContextGroupListBox : ContextGroupBox
	{
		private EventHandler mValueChangedEventHandler = null;

		public event EventHandler ValueChanged
		{
			add { mValueChangedEventHandler += value; }
			remove { mValueChangedEventHandler -= value;}
		}

		private System.ComponentModel.IContainer components;
		private ListBox m_lstBox = null;
		private bool m_checkBoxs = false;
		/// <summary>
		/// True when bound data has separate display and value members, so the selected value, not
		/// the text, becomes Value.
		/// </summary>
		private bool m_valueTextDiff = false;
		/// <summary>
		/// True when the data source is an ArrayList; Value then selects through SelectedValue
		/// instead of by exact text.
		/// </summary>
		private bool m_isArrayListItems = false;
		private string m_value="";
		private string m_text="";

		public bool CheckBoxs
		{
			get{return m_checkBoxs;}
			set
			{
				if(m_checkBoxs!=value)
				{
					m_checkBoxs = value;
					// Rebuilds the list as the other list type, keeping its data.
					CreateListBox();
				}
			}
		}

		public string Value
		{
			get{return m_value;}
			set
			{
				if(m_value!=value)
				{
					// Changing the selection runs lstBox_SelectedIndexChanged, which may already
					// store the value, raise ValueChanged and, in Float state, call Close.
					if(m_isArrayListItems)
					{
						this.m_lstBox.SelectedValue = value;;
					    if(m_lstBox.SelectedIndex!=-1)m_text=m_lstBox.SelectedItem.ToString();
					}

					else
					{
						this.m_lstBox.SelectedItem = value;
						this.m_lstBox.SelectedIndex = this.m_lstBox.FindStringExact(value);
					}
				
				}
				// Checked again because the selection handler may have stored the value already;
				// this stops a second ValueChanged. The value is kept even if no entry matched.
				if(m_value!=value)
				{
					m_value = value;
					OnValueChanged();
				}
			}
		}
		
		/// <summary>
		/// Holds the display string of the last selected entry, apart from the base Text, which is
		/// always empty.
		/// </summary>
		public string Text
		{
			get{return m_text;}
			set{m_text=value;}
		}

		[Browsable(false)]
		public object DataSource
		{
			get{return ListBox.DataSource;}
			set{ListBox.DataSource = value;}
		}

		[
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor",  typeof(UITypeEditor))
		]
		public ListBox.ObjectCollection Items 
		{
			get{ return ListBox.Items;}
		}

		/// <summary>
		/// Creates the list on first use, so DataSource and Items work before the control is
		/// created.
		/// </summary>
		public ListBox ListBox	
		{
			get
			{	
				if(m_lstBox==null)
				{
					CreateListBox();
				}
				return m_lstBox;
			}
		}
		
		public ContextGroupListBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion


		public void CheckItems(bool state)
		{
			// Does nothing unless the list is a CheckedListBox; otherwise sets every item to the
			// given check state.
			if(!m_checkBoxs)return;

			CheckedListBox lst = (CheckedListBox)this.ListBox;

			for(int i=0;i<lst.Items.Count;i++)
			{
				lst.SetItemChecked(i,state);
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			
			if(m_lstBox == null)
			{
				CreateListBox();
			}
		}

		/// <summary>
		/// Always computes the position and ignores a manual location. The height is one more row
		/// than the item count: with box.Top 16, ItemHeight 12, 9 items and a frame border of 4,
		/// hAll = 16+120+8 = 144.
		/// </summary>
		protected override void OnLocation()		
		{
			Control ownerParent = GroupOwner.Parent;

			if(ownerParent==null)throw new Exception("未设置弹组父控件,属性Parent");
				
			Point p = GroupOwner.Location;
				
			p = ownerParent.PointToScreen(p);

			ListBox box = this.ListBox;

			int yo = p.Y + GroupOwner.Height+1;

			int count = box.Items.Count + 1;
			
			int hAll = box.Top + (count) * box.ItemHeight + SystemInformation.FrameBorderSize.Height*2;

			int rightLimit = yo+hAll-box.ItemHeight;
			
			int yoh = rightLimit - Screen.PrimaryScreen.WorkingArea.Height;

			int thisHeight = hAll;
					
			// When the list overflows the bottom of the working area by less than two thirds of
			// its height, it stays below and is cut to the remaining space. Otherwise it goes
			// above at full height, or fills the space from the screen top down to the owner when
			// there is not enough room above.
			if(yoh>0)
			{
				if(yoh<hAll*2/3)
				{
					thisHeight = Math.Abs(Screen.PrimaryScreen.WorkingArea.Height- yo - box.ItemHeight-SystemInformation.FrameBorderSize.Height);

				}
				else
				{
					thisHeight = p.Y - SystemInformation.FrameBorderSize.Height-hAll;
					if(thisHeight<0)
					{
						thisHeight = yo-1;
						yo = 0;
					}
					else
					{
						thisHeight = hAll;
						yo= p.Y - hAll - 1;
					}
				}
			}

			Height = thisHeight;
			// DisplayHeight passes the fitted height on to the top-most host form.
			DisplayHeight = thisHeight;
			p.Y = yo;

			int xr = p.X + Width - Screen.PrimaryScreen.WorkingArea.Width;

			if(xr>0)	
			{
				xr = p.X - xr;
				if(xr<0){Width+=xr;xr=0;}
				
				p.X = xr;
			}

			PopLocation = ownerParent.PointToClient(p);

			switch(this.Dock)
			{
				case DockStyle.Left:break;
				case DockStyle.Right:Location = PopLocation;break;
				case DockStyle.Top:break;
				case DockStyle.None:Location = PopLocation;break;
				case DockStyle.Bottom:break;
			}
				
			BringToFront();
		}

		protected virtual void OnValueChanged()
		{
			if(mValueChangedEventHandler!=null)
				mValueChangedEventHandler ( this, new EventArgs () );
		}

		private void CreateListBox()
		{
			// Builds a fresh list with fixed styling. Any old list hands over its value and
			// display members, and then its data source (detached from the old list first) or a
			// copy of its items, before it is removed and disposed.
			ListBox lst = m_checkBoxs?new CheckedListBox():new ListBox();
			lst.BorderStyle = System.Windows.Forms.BorderStyle.None;
            lst.Dock = System.Windows.Forms.DockStyle.Fill;
			lst.IntegralHeight = false;
            lst.ItemHeight = 12;
			lst.Location = new System.Drawing.Point(3, 17);
			lst.Name = "ListBox";
			lst.Size = new System.Drawing.Size(442, 20);
			lst.TabIndex = 3;

			lst.ValueMemberChanged += new EventHandler(m_lstBox_ValueMemberChanged);
			lst.DisplayMemberChanged += new EventHandler(m_lstBox_DisplayMemberChanged);
			lst.DataSourceChanged+=new EventHandler(m_lstBox_DataSourceChanged);
			lst.SelectedIndexChanged +=new EventHandler(lstBox_SelectedIndexChanged);

			if(m_checkBoxs)((CheckedListBox)lst).CheckOnClick = true;

			if(this.m_lstBox!=null)
			{
	

				lst.ValueMember = m_lstBox.ValueMember;
				lst.DisplayMember = m_lstBox.DisplayMember;

				if(m_lstBox.DataSource!=null)
				{
					object source = m_lstBox.DataSource;
					m_lstBox.DataSource = null;
					lst.DataSource = source;
				}
				else if(m_lstBox.Items.Count>0)
				{
					for(int i=0;i<m_lstBox.Items.Count;i++)
					{
						lst.Items.Add(m_lstBox.Items[i]);
					}
				}

				this.Controls.Remove(this.m_lstBox);
				m_lstBox.Dispose();
			}
			
			this.m_lstBox = lst;

			this.Controls.Add(this.m_lstBox);
			Focus();
			
		}

		private void lstBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			string newValue = "";
			string oldValue = m_value;
			if(m_lstBox.SelectedItem!=null)m_text = m_lstBox.SelectedItem.ToString();
			
			// An ArrayItem entry supplies its own Value. Otherwise the display text is the value,
			// unless the list is bound with separate value and display members; in that case the
			// value comes from the selected value member.
			if(m_lstBox.SelectedItem is EVDEFEN.Collection.ArrayItem)
			{
				EVDEFEN.Collection.ArrayItem li = (EVDEFEN.Collection.ArrayItem)m_lstBox.SelectedItem;
				newValue = li.Value;
			}
			else if(!this.m_valueTextDiff || this.m_lstBox.DataSource == null)
			{
				newValue = m_text;
			}
			else if(this.m_lstBox.SelectedValue != null)
			{
				newValue = this.m_lstBox.SelectedValue.ToString();
			}

			// ValueChanged fires only on a real change of value.
			if(oldValue!=newValue)
			{
				m_value = newValue;
				OnValueChanged();
			}

			// A Float pop-up closes as soon as an entry is picked; a Fix pop-up stays open.
			if(this.FloatState  == FloatState.Float)
			{
				Close();
			}
		}

		private void m_lstBox_DataSourceChanged(object sender, EventArgs e)
		{
			ListBox box = (ListBox)sender;
			// For ArrayList sources, empty members default to Text and Value. Each assignment
			// fires the member-changed handlers, which recompute m_valueTextDiff, and the flag is
			// forced true when both members were empty.
			m_isArrayListItems = (box.DataSource is System.Collections.ArrayList);
			if(m_isArrayListItems)
			{
				int nullFlag = 0;
				if(box.DisplayMember.Trim()=="")
				{
					nullFlag++;
					box.DisplayMember = "Text";
				}
				if(box.ValueMember.Trim()=="")
				{
					nullFlag++;
					box.ValueMember = "Value";
				}

				if(nullFlag==2)
				{
					m_valueTextDiff = true;
				}
			}
		}

		private void m_lstBox_DisplayMemberChanged(object sender, EventArgs e)
		{
			// Separate value and text apply when the display member is set and differs from the
			// value member.
			m_valueTextDiff =	this.m_lstBox.DisplayMember.Trim()!="" && this.m_lstBox.DisplayMember.Trim()!=this.m_lstBox.ValueMember.Trim();
		}

		private void m_lstBox_ValueMemberChanged(object sender, EventArgs e)
		{
			// Same rule as for the display member, but keyed on a non-empty value member.
			m_valueTextDiff = (this.m_lstBox.ValueMember.Trim()!="" && this.m_lstBox.DisplayMember.Trim()!=this.m_lstBox.ValueMember.Trim());
		}


	}
}
