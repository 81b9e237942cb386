namespace SOLRAVIK.Controls {
    partial class SideBar {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlItems = new System.Windows.Forms.Panel();
            this.ToolTipManager = new System.Windows.Forms.ToolTip(this.components);
            this.btnScrollDown = new System.Windows.Forms.Button();
            this.pnlItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlItems
            // 
            this.pnlItems.AutoScroll = true;
            this.pnlItems.BackColor = System.Drawing.Color.Gainsboro;
            this.pnlItems.Controls.Add(this.btnScrollDown);
            this.pnlItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlItems.Location = new System.Drawing.Point(0, 0);
            this.pnlItems.Name = "pnlItems";
            this.pnlItems.Size = new System.Drawing.Size(150, 150);
            this.pnlItems.TabIndex = 0;
            // 
            // ToolTipManager
            // 
            this.ToolTipManager.AutomaticDelay = 100;
            // 
            // btnScrollDown
            // 
            this.btnScrollDown.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnScrollDown.Location = new System.Drawing.Point(0, 127);
            this.btnScrollDown.Name = "btnScrollDown";
            this.btnScrollDown.Size = new System.Drawing.Size(150, 23);
            this.btnScrollDown.TabIndex = 0;
            this.btnScrollDown.Text = "button1";
            this.btnScrollDown.UseVisualStyleBackColor = true;
            this.btnScrollDown.Click += new System.EventHandler(this.btnScrollDown_Click);
            // 
            // SideBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlItems);
            this.Name = "SideBar";
            this.pnlItems.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlItems;
        private System.Windows.Forms.ToolTip ToolTipManager;
        private System.Windows.Forms.Button btnScrollDown;
        private System.Windows.Forms.ImageList imageList;

    }
}
