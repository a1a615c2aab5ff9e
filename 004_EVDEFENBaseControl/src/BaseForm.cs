/*
 * Base window class that adds an event raised before activation, a loosely typed current-table
 * value and optional dragging of the window by its client area or by registered child controls.
 * Dragging works once Draggable is set to true, which hooks the mouse handlers; AddDragAgent
 * extends the same handlers to other controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	public partial class BaseForm : System.Windows.Forms.Form
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;


		#region Events
							
		public event System.EventHandler BeforeActive;

		#endregion
		/// <summary>
		/// Holds a boxed int 0 until a value is assigned.
		/// </summary>
		protected object m_currTable = 0;
		
		[DefaultValue(0),Browsable(false), Description("本窗体正在编辑的表")]		
		public object CurrTable
		{
            get{return m_currTable;}
            set{m_currTable = value;}
		}
		private bool m_drag = false;
		private Point m_startPoint = new Point(0,0);		
		private bool m_draggable = false;
		private string m_dragCtrlList = "";
		[Category("拖动"),Browsable(true),DefaultValue(false), Description("窗体是否可以由标题栏之外的地方拖动")]
		public bool Draggable
		{
			get{return m_draggable;}
			// Only a true value subscribes the handlers.
			set{
				m_draggable = value;
				if(value)
				{
					this.MouseDown += new MouseEventHandler(this.Form_MouseDown);
					this.MouseUp += new MouseEventHandler(this.Form_MouseUp);
					this.MouseMove += new MouseEventHandler(this.Form_MouseMove);
				}
			}
		}		
		public BaseForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300, 300);
			this.Text = "BaseForm";
		}
		#endregion

		/// <summary>
		/// Returns true only when family is a strict ancestor of ctrl; ctrl itself or a null ctrl
		/// gives false.
		/// </summary>
		public static bool IsFamilyControl(Control family,Control ctrl)
		{
			if(ctrl!=null)
			{
				for(Control control = ctrl.Parent;control!=null;control= control.Parent)
				{
					if(control.Equals(family)) return true;
				}
			}
			return false;
		}


		#region Event Methods		
		
		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		public virtual void NotifyActive()
		{
			if(BeforeActive!=null)
			{							
				BeforeActive(this,new EventArgs());
			}

		}
		/// <summary>
		/// Has an effect only if Draggable is already true when called.
		/// </summary>
		public void AddDragAgent(Control dragAgent)
		{
			if(this.Draggable)
			{
				// Each hooked control's trimmed name is kept with a trailing semicolon, so a name
				// already in the list is not hooked again.
				if(m_dragCtrlList.IndexOf(dragAgent.Name.Trim()+";")==-1)
				{
					dragAgent.MouseDown += new MouseEventHandler(this.Form_MouseDown);
					dragAgent.MouseUp += new MouseEventHandler(this.Form_MouseUp);
					dragAgent.MouseMove += new MouseEventHandler(this.Form_MouseMove);
					m_dragCtrlList += dragAgent.Name.Trim()+";";
				}
			}
		}
		#endregion


		private void Form_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_drag = false;
		}

		private void Form_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// 只在按着键时拖动: Mono 的工具条在按下后弹出的模式窗体收走了松开的消息, 拖动不再结束
			if(m_drag && e.Button != MouseButtons.None)
			{
				Point move = new Point(e.X-m_startPoint.X+this.Location.X,e.Y-m_startPoint.Y+this.Location.Y);
				this.Location = move;
			}
		}

		public virtual void ShowSheet()
		{
		}
	}	
}
