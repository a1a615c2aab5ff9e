/*
 * Puts a folder-browse button at the right of the inherited text box. Clicking it opens a folder
 * dialog that starts from the current text and writes the chosen path back; subclasses can
 * override OnBrowseButtonClicked to change this.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	public class BottomBorderFolderBox : BottomBorderTextBox
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnFolder;

		public BottomBorderFolderBox()
		{

			InitializeComponent();
		}

		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region 구성 요소 디자이너에서 생성한 코드 
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BottomBorderFolderBox));
			this.btnFolder = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// WorkTB
			// 
			this.WorkTB.Name = "WorkTB";
			this.WorkTB.Size = new System.Drawing.Size(254, 16);
			// 
			// btnFolder
			// 
			this.btnFolder.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnFolder.Image = ((System.Drawing.Image)(resources.GetObject("btnFolder.Image")));
			this.btnFolder.Location = new System.Drawing.Point(255, 1);
			this.btnFolder.Name = "btnFolder";
			this.btnFolder.Size = new System.Drawing.Size(24, 16);
			this.btnFolder.TabIndex = 1;
			this.btnFolder.Text = "...";
			this.btnFolder.Click += new System.EventHandler(this.btnFile_Click);

			this.Controls.Add(this.btnFolder);

			this.DockPadding.Bottom = 1;
			this.DockPadding.Left = 1;
			this.DockPadding.Right = 1;
			this.DockPadding.Top = 1;
			// 
			// BottomBorderFolderBox
			// 
			this.Name = "BottomBorderFolderBox";
			this.Size = new System.Drawing.Size(280, 18);
			this.Controls.SetChildIndex(this.btnFolder, 0);
			this.Controls.SetChildIndex(this.WorkTB, 0);
			this.ResumeLayout(false);
			
		}
		#endregion

		#region Functions

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Bringing WorkTB to front last makes docking place the right-docked button first, so
			// the Fill text box gets only the leftover width.
			this.btnFolder.BringToFront();
			this.btnFolder.Dock = DockStyle.Right;

			this.WorkTB.BringToFront();
			this.WorkTB.Dock = DockStyle.Fill;
		}

		protected  virtual void OnBrowseButtonClicked()
		{
			ShowFolder();
		}

		private void ShowFolder()
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.ShowNewFolderButton = true;

			// Blank or whitespace-only text leaves the dialog's default starting folder.
			if(this.WorkTB.Text.Trim() != "")
			{
				dlg.SelectedPath = this.WorkTB.Text;
			}
			DialogResult result = dlg.ShowDialog();

			// Any result except Cancel copies the path back.
			if(result != DialogResult.Cancel)
			{
				this.WorkTB.Text = dlg.SelectedPath;
			}
		}

		#endregion

		private void btnFile_Click(object sender, EventArgs e)
		{
			OnBrowseButtonClicked();
		}
	}

}
