namespace autoupdate {
	partial class Form1 {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Form1 ) );
			this.label1 = new System.Windows.Forms.Label();
			this.lblLocalVer = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblServerVer = new System.Windows.Forms.Label();
			this.prgBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 75 , 26 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 65 , 12 );
			this.label1.TabIndex = 0;
			this.label1.Text = "当前版本：";
			// 
			// lblLocalVer
			// 
			this.lblLocalVer.AutoSize = true;
			this.lblLocalVer.Location = new System.Drawing.Point( 136 , 26 );
			this.lblLocalVer.Name = "lblLocalVer";
			this.lblLocalVer.Size = new System.Drawing.Size( 47 , 12 );
			this.lblLocalVer.TabIndex = 1;
			this.lblLocalVer.Text = "1.0.0.0";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 75 , 52 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 65 , 12 );
			this.label2.TabIndex = 2;
			this.label2.Text = "最新版本：";
			// 
			// lblServerVer
			// 
			this.lblServerVer.AutoSize = true;
			this.lblServerVer.Location = new System.Drawing.Point( 136 , 52 );
			this.lblServerVer.Name = "lblServerVer";
			this.lblServerVer.Size = new System.Drawing.Size( 0 , 12 );
			this.lblServerVer.TabIndex = 3;
			// 
			// prgBar
			// 
			this.prgBar.Location = new System.Drawing.Point( 77 , 80 );
			this.prgBar.Name = "prgBar";
			this.prgBar.Size = new System.Drawing.Size( 309 , 23 );
			this.prgBar.TabIndex = 4;
			this.prgBar.Visible = false;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F , 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 498 , 146 );
			this.Controls.Add( this.prgBar );
			this.Controls.Add( this.lblServerVer );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.lblLocalVer );
			this.Controls.Add( this.label1 );
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.Name = "Form1";
			this.Text = "淘金币全额兑换商品查询工具在线升级程序";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.Form1_FormClosing );
			this.Load += new System.EventHandler( this.Form1_Load );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblLocalVer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblServerVer;
		private System.Windows.Forms.ProgressBar prgBar;
	}
}
