/*
 * Tooltip-style user control showing a header image, a bold header text and a body text. The
 * constructor runs the designer layout first, so Width and Height are known, then clips the
 * control to a rounded rectangle of radius 6 and keeps that path. OnPaint strokes the same path as
 * the border and Dispose releases it. The region is built only once, so a later resize does not
 * reshape the control.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace MoreComplexPopup
{
	/// <summary>
	/// Summary description for CustomToolTip.
	/// </summary>
	public class CustomToolTip : UserControl
	{
        /// <summary>
        /// Shared by the Region clip, the border drawing in OnPaint and Dispose.
        /// </summary>
        GraphicsPath graphicsPath;
        System.Windows.Forms.PictureBox pictureBox1;

        System.Windows.Forms.Label label1;
        System.Windows.Forms.Label label2;
	    
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();




        public CustomToolTip()
		{
            InitializeComponent();
          
			// Built from Width − 1 by Height − 1; with the designer size of 299×128 the path is
			// 298×127.
			this.Region = new Region(graphicsPath = CreateRoundRectangle(this.Width - 1, this.Height - 1, 6));
		}
        static GraphicsPath CreateRoundRectangle( int w, int h, int r )
        {
            // d is the corner diameter (2r); for r = 6 each corner arc sits in a 12×12 box, e.g.
            // the top-right one at x = w − 12. The figure runs clockwise from the top-left arc,
            // and the right and bottom edges at w + 1 and h + 1 lie one pixel beyond the arcs.
            int d = r << 1;

            GraphicsPath gp = new GraphicsPath();

            gp.StartFigure();
            gp.AddArc( new Rectangle( 0, 0, d, d ), 180, 90 );
            gp.AddLine( r, 0, w - r, 0 );
            gp.AddArc( new Rectangle( w - d, 0, d, d ), 270, 90 );
            gp.AddLine( w + 1, r, w + 1, h - r );
            gp.AddArc( new Rectangle( w - d, h - d, d, d ), 0, 90 );
            gp.AddLine( w - r, h + 1, r, h + 1 );
            gp.AddArc( new Rectangle( 0, h - d, d, d ), 90, 90 );
            gp.AddLine( 0, h - r, 0, r );
            gp.CloseFigure();

            return( gp );
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            // Moves the 2-pixel stroke one pixel up and to the left; the transform is reset
            // afterwards so later painting on this Graphics is not shifted.
            e.Graphics.TranslateTransform(-1,-1);
            using (Pen v_pen = new Pen(SystemColors.WindowFrame, 2))
            {
                e.Graphics.DrawPath(v_pen, graphicsPath);
            }
            e.Graphics.ResetTransform();
        }

        /// <summary>
        /// HeaderText, DisplayText and HeaderImage pass straight through to label1, label2 and
        /// pictureBox1.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return label1.Text;
            }
            set
            {
                label1.Text = value;
            }
        }
        public string DisplayText
        {
            get
            {
                return label2.Text;
            }
            set
            {
                label2.Text = value;
            }
        }
        public Image HeaderImage
        {
            get
            {
                return pictureBox1.Image;
            }
            set
            {
                pictureBox1.Image = value;
            }
        }



        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The path is released only on explicit disposal, together with the designer
                // components.
                graphicsPath.Dispose();
                if (components != null) 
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
	        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomToolTip));
	        this.pictureBox1 = new System.Windows.Forms.PictureBox();
	        this.label1 = new System.Windows.Forms.Label();
	        this.label2 = new System.Windows.Forms.Label();
	        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
	        this.SuspendLayout();
	        // 
	        // pictureBox1
	        // 
	        this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
	        this.pictureBox1.Location = new System.Drawing.Point(8, 8);
	        this.pictureBox1.Name = "pictureBox1";
	        this.pictureBox1.Size = new System.Drawing.Size(16, 16);
	        this.pictureBox1.TabIndex = 0;
	        this.pictureBox1.TabStop = false;
	        // 
	        // label1
	        // 
	        this.label1.AutoSize = true;
	        this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
	        this.label1.Location = new System.Drawing.Point(30, 10);
	        this.label1.Name = "label1";
	        this.label1.Size = new System.Drawing.Size(112, 14);
	        this.label1.TabIndex = 0;
	        this.label1.Text = "The Code Project";
	        // 
	        // label2
	        // 
	        this.label2.Location = new System.Drawing.Point(5, 36);
	        this.label2.Name = "label2";
	        this.label2.Size = new System.Drawing.Size(289, 93);
	        this.label2.TabIndex = 1;
	        this.label2.Text = resources.GetString("label2.Text");
	        // 
	        // CustomToolTip
	        // 
	        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
	        this.BackColor = System.Drawing.SystemColors.Info;
	        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
	        this.Controls.Add(this.label2);
	        this.Controls.Add(this.label1);
	        this.Controls.Add(this.pictureBox1);
	        this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
	        this.ForeColor = System.Drawing.SystemColors.InfoText;
	        this.Name = "CustomToolTip";
	        this.Size = new System.Drawing.Size(299, 128);
	        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
	        this.ResumeLayout(false);
            this.PerformLayout();

	    }

        #endregion
    }
}
