/*
 * Provides a group box that pops up next to an owner control when the owner is clicked, and closes
 * through its own close button or through Close. GroupOwner hooks the owner's Click event; that
 * handler runs OnLocation to compute the spot, OnTopMost to host the box in a top-most form when
 * TopMost is set, then raises Popup and shows the box. The m_freezeClose flag decides whether the
 * next change to hidden raises Closed. A second button toggles between Fix and Float, and each
 * change raises FloatStateChanged.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Resources;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.ComponentModel;

	public class ContextGroupBox : GroupBox
	{
		/// <summary>
		/// Backing delegates for the Popup, Closed and FloatStateChanged events, which are exposed
		/// through explicit add/remove accessors.
		/// </summary>
		private EventHandler mPopupEventHandler = null;
		private EventHandler mClosedEventHandler = null;
		private EventHandler mFloatStateChangedEventHandler = null;

        private PopButton mFixButton;
        private PopButton mCloseButton;
		private ImageList mImages = null;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Current pin mode; the fix button's image follows it (index 3 for Fix, 4 for Float).
		/// </summary>
		private FloatState m_floatState = FloatState.Float;
		/// <summary>
		/// Pop-up position: in owner-parent client coordinates when OnLocation computes it, and
		/// used as given once SetPopLocation has been called.
		/// </summary>
		private Point m_location = Point.Empty;
		/// <summary>
		/// Top-most host form, created on the first pop-up while TopMost is true and reused after
		/// that.
		/// </summary>
		private Form m_form = null;
		private bool m_topMost = false;
		/// <summary>
		/// Set for good by SetPopLocation; after that OnLocation keeps m_location and the host form
		/// no longer follows its owner.
		/// </summary>
		private bool m_manualPopLocation = false;
		/// <summary>
		/// While false, the next change to hidden raises Closed once and sets the flag back to
		/// true; while true, hiding is silent.
		/// </summary>
		private bool m_freezeClose = true;
		private Control mGroupOwner;

		/// <summary>
		/// Host form size overrides; 0 means OnTopMost derives the size from this control.
		/// </summary>
		private int m_displayHeight = 0;
		private int m_displayWidth	= 0;

		public event EventHandler Popup 
		{
			add { mPopupEventHandler += value; }
			remove { mPopupEventHandler -= value;}
		}

		public event EventHandler Closed 
		{
			add { mClosedEventHandler += value; }
			remove { mClosedEventHandler -= value;}
		}

		public event EventHandler FloatStateChanged 
		{
			add { mFloatStateChangedEventHandler += value; }
			remove { mFloatStateChangedEventHandler -= value;}
		}

		[DefaultValue(false),Browsable(true)]
		public bool TopMost
		{
			get { return m_topMost; }
			// Only read when a pop-up occurs, so changing it has no effect until the next owner
			// click.
			set 
			{ 
				if(m_topMost!=value)
					m_topMost = value;
			}
		}

		[
		Browsable(false),
		Description("控件弹出的位置")
		]
		public Point PopLocation
		{
			get { return m_location; }
			set 
			{ 
				m_location = value; 
			}
		}

		/// <summary>
		/// Always returns an empty string and ignores assignments, so the group box never draws a
		/// caption.
		/// </summary>
		[Browsable(false),EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override string Text
		{ 
			get {return ""; }
			set {}
		}

		[Browsable(false)]
		public int DisplayHeight
		{
			get{return m_displayHeight;}
			set{m_displayHeight=value;}
		}

		[Browsable(false)]
		public int DisplayWidth
		{
			get{return m_displayWidth;}
			set{m_displayWidth=value;}
		}

        protected override Size DefaultSize
        {
            get
            {
                return new Size(200, 40);
            }
        }

		public FloatState FloatState
		{
			get{return m_floatState;}
			set
			{
				if(m_floatState!=value)
				{
					m_floatState = value;
					// Fix and Float show the fix button with their matching image; any other state
					// hides it.
					switch(value)
					{
						case FloatState.Fix:
							mFixButton.Visible = true;
							mFixButton.Image = mImages.Images[3];
							break;
						case FloatState.Float:
							mFixButton.Visible = true;
							mFixButton.Image = mImages.Images[4];
							break;
						default:
							mFixButton.Visible = false;
							break;
					}
					
					OnFloatStateChanged();
				}
			}
		}

		[Localizable(true)]
		public Control GroupOwner
		{
			get{return mGroupOwner;}
			set
			{
				// Unhooks the old owner's Click before hooking the new one, so only the current
				// owner opens the pop-up.
				if(mGroupOwner!=value)
				{
					if(mGroupOwner!=null)mGroupOwner.Click -= new EventHandler(mGroupOwner_Click);

					mGroupOwner = value;
					
					if(mGroupOwner!=null)mGroupOwner.Click += new EventHandler(mGroupOwner_Click);
					
					// At run time the box is moved into the owner's parent so that OnLocation's
					// client coordinates and Location refer to the same surface.
					if(!base.DesignMode && mGroupOwner!=null)Parent = mGroupOwner.Parent;
				}
			}
		}


		public ContextGroupBox()
		{
			// Makes the control selectable so the Focus call in the pop-up handler can take focus.
			SetStyle(ControlStyles.Selectable,true);

			InitializeComponent();

			TabIndex = 0;
			m_location = this.Location;
			CreateButtons();
		}

		protected override void Dispose( bool disposing )
		{
			// Detaches from the owner form's LocationChanged and the owner's Click before the base
			// disposal.
			BindGroupOwnerForm(false);
			
			if(mGroupOwner!=null)mGroupOwner.Click-= new EventHandler(mGroupOwner_Click);
			
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
		/// <summary>
		/// 关闭控件
		/// </summary>
		public void Close()
		{
			// Clearing the flag before hiding makes OnVisibleChanged raise Closed.
			m_freezeClose = false;
			Visible = false;
			if(m_form!=null)m_form.Visible=false;
		}

		public void HideOnly()
		{
			// Hides without raising Closed.
			m_freezeClose = true;
			Visible = false;
			if(m_form!=null)m_form.Visible=false;
		}

		public void SetPopLocation(Point p)
		{
			m_location = p;
			m_manualPopLocation = true;
			// Without a host form the point is applied at once as this control's Location; with
			// one, the form moves only if it is showing.
			if(m_form==null)Location = p;
			else
			{
				if(m_form.Visible)m_form.Location = p;
			}
		}


        protected override void OnCreateControl()
        {
            Text = "";
            base.OnCreateControl();
        }

        protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			// Visibility changes before the handle exists are ignored.
			if(Created)
			{
				if(!Visible && !m_freezeClose)
				{
					m_freezeClose = true;
					OnClosed();
				}
			}
        }

		protected virtual void OnPopup()
		{
			if(mPopupEventHandler!=null)
				mPopupEventHandler ( this, new EventArgs () );
		}

		protected virtual void OnClosed()
		{
			if(mClosedEventHandler!=null)
				mClosedEventHandler ( this, new EventArgs () );
		}

		protected virtual void OnFloatStateChanged()
		{
			if(mFloatStateChangedEventHandler!=null)
				mFloatStateChangedEventHandler ( this, new EventArgs () );
		}

		/// <summary>
		/// Positions the box below the owner, or above it when the box would run past the bottom of
		/// the primary working area. For example, with the owner at screen Y 700 and 20 high, a box
		/// 100 high and a working area 768 high, yr = 700+100+20-768 = 52, so the box goes to Y
		/// 599. Needs GroupOwner with a Parent unless SetPopLocation was used.
		/// </summary>
		protected virtual void OnLocation(){
			if(!m_manualPopLocation)
			{

				Control ownerParent = mGroupOwner.Parent;

				if(ownerParent==null)throw new Exception("未设置弹组父控件,属性Parent");
				
				Point p = mGroupOwner.Location;
				
				p = ownerParent.PointToScreen(p);

				int yr = p.Y + Height + mGroupOwner.Height - Screen.PrimaryScreen.WorkingArea.Height;
				
				if(yr>0)
				{
					yr = p.Y - Height -1;
					if(yr<0)yr=0;
 
					p.Y = yr;
		
				}
				else
				{
					p.Y += mGroupOwner.Height + 1;
				}

				// Shifts left so the right edge meets the working area width; if the box is wider
				// than the screen, the negative remainder shrinks Width and X becomes 0.
				int  xr = p.X + Width - Screen.PrimaryScreen.WorkingArea.Width;

				if(xr>0)	
				{
					xr = p.X - xr;
					if(xr<0){Width+=xr;xr=0;}
				
					p.X = xr;
				}

				m_location = ownerParent.PointToClient(p);
			}
			
			// Only None and Right docking move the control; other dock styles keep their docked
			// place.
			switch(this.Dock)
			{
				case DockStyle.Left:break;
				case DockStyle.Right:Location = m_location;break;
				case DockStyle.Top:break;
				case DockStyle.None:Location = m_location;break;
				case DockStyle.Bottom:break;
			}

			BringToFront();
		}

		/// <summary>
		/// Runs only while TopMost is set. It reparents this control into a small top-most form
		/// placed at m_location and docks it to fill that form.
		/// </summary>
		protected virtual void OnTopMost()
		{
			if(!m_topMost)return;

			if(m_form == null)
			{
				m_form = new Form();
				m_form.Text="";
				m_form.ControlBox = false;

				// Owner is this box's form, or the group owner's form when the box has no parent.
				m_form.Owner = (Parent!=null?Parent.FindForm():(mGroupOwner!=null?mGroupOwner.FindForm():null));

				m_form.ShowInTaskbar = false;
				m_form.TopMost = true;
				m_form.BackColor	= SystemColors.Control;
				m_form.StartPosition = FormStartPosition.Manual;
				// The width is trimmed only when the form is created, so repeated pop-ups do not
				// shrink it again.
				Width = Width - SystemInformation.Border3DSize.Width*3;

				BindGroupOwnerForm(true);
			}

			// Holds the flag true while reparenting so that a hide during the Parent change does
			// not raise Closed.
			this.m_freezeClose = true;

			int w = m_displayWidth==0?Width+SystemInformation.Border3DSize.Width*4:m_displayWidth;
			int h = m_displayHeight==0?Height+SystemInformation.Border3DSize.Width*4:m_displayHeight;
			// A manual location is used as screen coordinates; a computed one is converted from
			// the owner parent's client coordinates.
			Point p = m_manualPopLocation?m_location:mGroupOwner.Parent.PointToScreen(m_location);
			m_form.Location = p;
			m_form.Width = w;
			m_form.Height = h;
			m_form.Show(); 
			m_form.BringToFront();
			
			Parent = m_form;
			Visible = true;

			this.Dock = DockStyle.Fill;
			
			m_freezeClose = false;
	
		}

		private void CreateButtons()
		{
			ResourceRequest res = new ResourceRequest();
			// Loads the button images as a strip of 12x11 tiles from an embedded bitmap resource.
			mImages = res.LoadBitmapStrip(Type.GetType("EVDEFEN.BaseControl.ContextGroupBox"),"EVDEFEN.BaseControl.Images.FloateFixImages.bmp",new Size(12,11),new Point(0,0));
			res=null;
			
			ColorMap cm=new ColorMap();
			cm.OldColor = Color.Black;
			cm.NewColor = Color.Black;
			ImageAttributes ia = new ImageAttributes();
			ia.SetRemapTable( new ColorMap[] {cm}, ColorAdjustType.Bitmap);
				
			// Close and fix buttons sit side by side at the top left, each 14x14.
			mCloseButton = new PopButton();
			mCloseButton.Location =  new Point(3,0);
			mCloseButton.Size = new Size(14,14);
			mCloseButton.Image = mImages.Images[0];
			mCloseButton.ToolTipText = "关闭";
			mCloseButton.TabIndex = 1;
            Controls.Add(mCloseButton);
			
			mFixButton = new PopButton();
			mFixButton.Location =  new Point(17,0);
			mFixButton.Size = new Size(14,14);
			mFixButton.Image = mImages.Images[4];
			mFixButton.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			mFixButton.ToolTipText ="自动隐藏";
			mFixButton.TabIndex = 2;
            Controls.Add(mFixButton);

			mFixButton.ImageAttribute = ia;
			mCloseButton.ImageAttribute = ia;

			mFixButton.Click +=new EventHandler(mFixButton_Click);			
			mCloseButton.Click += new EventHandler(mCloseButton_Click);
		}

		private void ChangeFloatState()
		{
			ChangeFloatState(m_floatState);
		}

		/// <summary>
		/// Toggles the state: Fix becomes Float and Float becomes Fix, while any other state hides
		/// the fix button and becomes None. The event is always raised.
		/// </summary>
		private void ChangeFloatState(FloatState state)
		{
			switch(state)
			{
				case FloatState.Fix:
						mFixButton.Image = mImages.Images[4];
						m_floatState = FloatState.Float;
					break;
				case FloatState.Float:
					mFixButton.Image = mImages.Images[3];
					m_floatState=FloatState.Fix;
					break;
				default:
					mFixButton.Visible =false;
					m_floatState = FloatState.None;
					break;
			}
			OnFloatStateChanged();
		}

		private void BindGroupOwnerForm(bool bind)
		{
			if(mGroupOwner==null)return;
			
			Form form = mGroupOwner.FindForm();

			if(form!=null)
			{
				if(bind)
					form.LocationChanged+=new EventHandler(mGroupOwnerForm_LocationChanged);
				else
					form.LocationChanged-=new EventHandler(mGroupOwnerForm_LocationChanged);
			}
		}

		/// <summary>
		/// Keeps a showing host form aligned with the owner when the owner's form moves,
		/// re-deriving screen coordinates from m_location.
		/// </summary>
		private void mGroupOwnerForm_LocationChanged(object sender, EventArgs e)
		{
			if(m_form!=null && m_form.Visible && !m_manualPopLocation)
			{
				Point  p = mGroupOwner.Parent.PointToScreen(m_location);

				m_form.Left = p.X;
				m_form.Top = p.Y;
			}
		}

		private void mFixButton_Click(object sender, EventArgs e)
		{
			if(!DesignMode)
			{
				ChangeFloatState();
			}
		}

		private void mCloseButton_Click(object sender, EventArgs e)
		{
			// Hands activation and focus back to the owner before hiding.
			if(mGroupOwner!=null)
			{
				Form form = mGroupOwner.FindForm();
				if(form!=null)form.Activate();
				mGroupOwner.Focus();
			}
			
			if(!DesignMode)Close();
	}

		/// <summary>
		/// The order matters: position first, then optional hosting in the top-most form, then
		/// Popup, and only then clear the flag so that a later hide raises Closed.
		/// </summary>
		private void mGroupOwner_Click(object sender, EventArgs e)
		{
			OnLocation();
			OnTopMost();
			OnPopup();

			m_freezeClose=false;
			Visible = true;
			Focus();
		}


	}
}
