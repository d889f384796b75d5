namespace Palm_Graph
{
    partial class TestViewPort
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.graphChart1 = new Palm_Graph.GraphChart();
            this.graphScaleHorizontal = new Palm_Graph.GraphScale();
            this.graphScaleVertical = new Palm_Graph.GraphScale();
            this.SuspendLayout();
            // 
            // graphChart1
            // 
            this.graphChart1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.graphChart1.Location = new System.Drawing.Point(102, 0);
            this.graphChart1.Name = "graphChart1";
            this.graphChart1.Size = new System.Drawing.Size(809, 526);
            this.graphChart1.TabIndex = 2;
            // 
            // graphScaleHorizontal
            // 
            this.graphScaleHorizontal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.graphScaleHorizontal.Direction = Palm_Graph.GraphScale.Directions.Horizontal;
            this.graphScaleHorizontal.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.graphScaleHorizontal.Location = new System.Drawing.Point(95, 532);
            this.graphScaleHorizontal.Name = "graphScaleHorizontal";
            this.graphScaleHorizontal.ScaleName = null;
            this.graphScaleHorizontal.ScaleValueLower = 0;
            this.graphScaleHorizontal.ScaleValueUpper = 100;
            this.graphScaleHorizontal.Size = new System.Drawing.Size(828, 90);
            this.graphScaleHorizontal.SmallMarks = 10;
            this.graphScaleHorizontal.TabIndex = 1;
            this.graphScaleHorizontal.Unit = null;
            this.graphScaleHorizontal.ValueBetweenEachMark = 20;
            // 
            // graphScaleVertical
            // 
            this.graphScaleVertical.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.graphScaleVertical.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.graphScaleVertical.Direction = Palm_Graph.GraphScale.Directions.Vertical;
            this.graphScaleVertical.Location = new System.Drawing.Point(0, 0);
            this.graphScaleVertical.Name = "graphScaleVertical";
            this.graphScaleVertical.ScaleName = null;
            this.graphScaleVertical.ScaleValueLower = 0;
            this.graphScaleVertical.ScaleValueUpper = 255;
            this.graphScaleVertical.Size = new System.Drawing.Size(96, 526);
            this.graphScaleVertical.SmallMarks = 5;
            this.graphScaleVertical.TabIndex = 0;
            this.graphScaleVertical.Unit = null;
            this.graphScaleVertical.ValueBetweenEachMark = 50;
            // 
            // TestViewPort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(923, 622);
            this.Controls.Add(this.graphChart1);
            this.Controls.Add(this.graphScaleHorizontal);
            this.Controls.Add(this.graphScaleVertical);
            this.Name = "TestViewPort";
            this.Text = "Test View Port";
            this.ResumeLayout(false);

        }

        #endregion

        private GraphScale graphScaleVertical;
        private GraphScale graphScaleHorizontal;
        private GraphChart graphChart1;
    }
}
