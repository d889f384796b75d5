namespace Palm_Graph
{
    partial class GraphScale
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.pbScale = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbScale)).BeginInit();
            this.SuspendLayout();
            // 
            // pbScale
            // 
            this.pbScale.BackColor = System.Drawing.Color.White;
            this.pbScale.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbScale.Location = new System.Drawing.Point(0, 0);
            this.pbScale.Name = "pbScale";
            this.pbScale.Size = new System.Drawing.Size(147, 688);
            this.pbScale.TabIndex = 0;
            this.pbScale.TabStop = false;
            // 
            // GraphScale
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pbScale);
            this.Name = "GraphScale";
            this.Size = new System.Drawing.Size(147, 688);
            ((System.ComponentModel.ISupportInitialize)(this.pbScale)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pbScale;
    }
}
