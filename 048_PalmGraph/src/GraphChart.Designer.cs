namespace Palm_Graph
{
    partial class GraphChart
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

        private void InitializeComponent()
        {
            this.pbGraphView = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbGraphView)).BeginInit();
            this.SuspendLayout();
            // 
            // pbGraphView
            // 
            this.pbGraphView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbGraphView.Location = new System.Drawing.Point(0, 0);
            this.pbGraphView.Name = "pbBackground";
            this.pbGraphView.Size = new System.Drawing.Size(894, 558);
            this.pbGraphView.TabIndex = 0;
            this.pbGraphView.TabStop = false;
            // 
            // GraphChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pbGraphView);
            this.Name = "GraphChart";
            this.Size = new System.Drawing.Size(894, 558);
            ((System.ComponentModel.ISupportInitialize)(this.pbGraphView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox pbGraphView;
    }
}
