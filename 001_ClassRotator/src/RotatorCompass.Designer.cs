namespace ClassRotator
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class RotatorCompass : UserControl
    {
        public RotatorCompass()
        {
            InitializeComponent();
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            this.Height = 150;
            this.Width = 150;
            backgroundColor = Color.Transparent;
            allowcontrolpaint = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Pen tickpen = new Pen(tickColor, 2);
            Pen targetpen1 = new Pen(targetPointer1Color, 2);
            Pen targetpen2 = new Pen(targetPointer2Color, 2);
            Pen targetpen3 = new Pen(targetobjectColor, 2);
            Pen arcpen = new Pen(ArcColor, 2);
            Pen pointer = new Pen(searchPointerColor, 2);
            Pen Offsetpointer = new Pen(offsetsearchPointerColor, 2); //offset search pointer
            PointF center;

            if (this.ClientRectangle.Width < this.ClientRectangle.Height)
            {
                this.center = this.ClientRectangle.Width;
            }
            else
            {
                this.center = this.ClientRectangle.Height;
            }
            this.center /= 2;
            center = new PointF(this.center, this.center);
            if (allowcontrolpaint)
            {
                using (GraphicsPath arcs = new GraphicsPath())
                using (GraphicsPath t1 = new GraphicsPath())
                using (GraphicsPath t2 = new GraphicsPath())
                using (GraphicsPath t3 = new GraphicsPath())
                using (GraphicsPath osp = new GraphicsPath())
                using (GraphicsPath sp = new GraphicsPath())
                {
                    Graphics g = e.Graphics;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;

                    if (allowtickdraw)
                    {
                        using (arcs)
                        {
                            using (GraphicsPath gp2 = new GraphicsPath())
                            {
                                Rectangle rect = new Rectangle(0, 0, this.center * 2, this.center * 2);
                                gp2.AddRectangle(rect);
                                Pen blackpen = new Pen(Color.Black, 1);
                                e.Graphics.DrawPath(blackpen, gp2);
                                blackpen.Dispose();
                                arcs.AddRectangle(rect);
                                this.Region = new Region(arcs);

                                using (Pen arcpenBorderColorPen = new Pen(ArcColor))
                                {
                                    for (int i = 0; i < 360; i += 45)
                                    {
                                        Matrix rotator = new Matrix();
                                        rotator.RotateAt(i + 360.0f - compassTickangle, center); //correction to standard
                                        g.Transform = rotator;
                                        rotator.Dispose();
                                        g.DrawLine(tickpen, this.center, this.center, this.center, this.center + this.tickpointerlength);
                                    }
                                    arcpen.Dispose();
                                    tickpen.Dispose();
                                    arcs.Dispose();
                                }
                            }
                        }
                    }

                    if (this.usedefaultsearchPointer)
                    {
                        using (sp)
                        using (pointer)
                        {
                            Matrix rotator = new Matrix();
                            rotator.RotateAt(this.searchpointerangle + compassMatrixRotation - this.correction, center);
                            g.Transform = rotator;
                            rotator.Dispose();
                            pointer.EndCap = LineCap.ArrowAnchor;
                            g.DrawLine(pointer, this.center, this.center - 10, this.center, this.center + this.pointerlength);
                            pointer.Dispose();
                            sp.Dispose();
                        }
                    }

                    if (this.useoffsetsearchPointer)
                    {
                        using (osp)
                        using (Offsetpointer)
                        {
                            Matrix rotator = new Matrix();
                            rotator.RotateAt(this.offsetsearchpointerangle + compassMatrixRotation - this.offsetcorrection, center);
                            g.Transform = rotator;
                            rotator.Dispose();
                            Offsetpointer.EndCap = LineCap.ArrowAnchor;
                            g.DrawLine(Offsetpointer, this.center, this.center - 10, this.center, this.center + (this.pointerlength - 10));
                            Offsetpointer.Dispose();
                            osp.Dispose();
                        }
                    }

                    using (t1)
                    using (targetpen1)
                    {
                        Matrix rotator = new Matrix();
                        rotator.RotateAt(this.targetpointer1angle + compassMatrixRotation, center);
                        g.Transform = rotator;
                        rotator.Dispose();
                        g.DrawEllipse(targetpen1, this.center - 2, this.center + (this.pointerlength - 4), 4, 4);
                        g.DrawLine(targetpen1, this.center, this.center, this.center, this.center + this.pointerlength);
                        targetpen1.Dispose();
                        t1.Dispose();
                    }
                    using (t2)
                    using (targetpen2)
                    {
                        Matrix rotator = new Matrix();
                        rotator.RotateAt(this.targetpointer2angle + compassMatrixRotation, center);
                        g.Transform = rotator;
                        rotator.Dispose();
                        g.DrawEllipse(targetpen2, this.center - 2, this.center + (this.pointerlength - 4), 4, 4);
                        g.DrawLine(targetpen2, this.center, this.center, this.center, this.center + this.pointerlength);
                        targetpen2.Dispose();
                        t2.Dispose();
                    }
                    using (t3)
                    using (targetpen3)
                    {
                        Matrix rotator = new Matrix();
                        rotator.RotateAt(this.targetobjectangle + 45.0f, center);
                        g.Transform = rotator;
                        rotator.Dispose();
                        g.DrawEllipse(targetpen3, 33, 33, 5, 5);
                        targetpen3.Dispose();
                        t3.Dispose();
                    }
                }
                
            }
            foreach (Pen pen in new Pen[] { tickpen, targetpen1, targetpen2, targetpen3, arcpen, pointer, Offsetpointer })
            {
                pen.Dispose(); //frees the pens of the parts not drawn; a second Dispose does nothing
            }
            
        }

        [Category("RotatorCompass")]
        [Description("Get/Set Compass Matrix Rotation")]
        public float CompassMatrixRotation
        {
            get { return this.compassMatrixRotation;}

            set
            {
                this.compassMatrixRotation = value;
                this.Refresh();
            }
        }
        
        [Description("Get/Set Search Pointer Correction")]
        [Category("RotatorCompass")]
        public float SearchPointerCorrection
        {
            get { return this.correction; }

            set
            {
                this.correction = value;
                this.Refresh();
            }
        }

        [Description("Get/Set Offset Search Pointer Correction")]
        [Category("RotatorCompass")]
        public float OffsetSearchPointerCorrection
        {
            get { return this.offsetcorrection; }

            set
            {
                this.offsetcorrection = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Get/Set Offset used")]
        public float OffsetUsed
        {
            get { return this.offsetused; }

            set
            {
                this.offsetused = value;
                this.Refresh();
            }
        }

        [Description("Get/Set Target Object")]
        [Category("RotatorCompass")]
        public float TargetObjectAngle
        {
            get { return this.targetobjectangle; }

            set
            {
                this.targetobjectangle = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Get/Set Rotation of Compass")]
        public float CompassTickAngle
        {
            get { return this.compassTickangle; }

            set
            {
                this.compassTickangle = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Get/Set Target Pointer 1 angle")]
        public float TargetPointer1Angle
        {
            get { return this.targetpointer1angle; }

            set
            {
                this.targetpointer1angle = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Get/Set Target Pointer 2 angle")]
        public float TargetPointer2Angle
        {
            get { return this.targetpointer2angle; }

            set
            {
                this.targetpointer2angle = value;
                this.Refresh();
            }
        }

        [Description("Get/Set Search Pointer angle")]
        [Category("RotatorCompass")]
        public float SearchPointerAngle
        {
            get { return this.searchpointerangle; }

            set
            {
                this.searchpointerangle = value;
                int pa = 0;
                int max = 0;
                int min = 0;
                

                if (!useoffsetsearchPointer && !usingBothpointers)
                {
                    if(this.TargetEvent1 != null)
                    {
                        pa = (int)value;
                        max = (int)(this.targetpointer1angle + this.span);
                        min = (int)(this.targetpointer1angle - this.span);
                        pa = IntoTurnFrom(pa, min);

                        if(pa <= max && pa >= min)
                        {
                            if(!allowinbetweenevents)
                            {
                                if(pa == max || pa == min)
                                {
                                    this.TargetEvent1(searchpointerangle, "D");
                                }
                            }
                            else
                            {
                                this.TargetEvent1(searchpointerangle, "D");
                            }
                        }
                    }
                    if (this.TargetEvent2 != null)
                    {
                        pa = (int)value;
                        max = (int)(this.targetpointer2angle + this.span);
                        min = (int)(this.targetpointer2angle - this.span);
                        pa = IntoTurnFrom(pa, min);

                        if (pa <= max && pa >= min)
                        {
                            if (!allowinbetweenevents)
                            {
                                if (pa == max || pa == min)
                                {
                                    this.TargetEvent2(searchpointerangle, "D");
                                }
                            }
                            else
                            {
                                this.TargetEvent2(searchpointerangle, "D");
                            }
                        }
                    }
                    if (this.TargetEvent3 != null)
                    {
                        pa = (int)value;
                        max = (int)(this.targetobjectangle + this.span);
                        min = (int)(this.targetobjectangle - this.span);
                        pa = IntoTurnFrom(pa, min);
                        if (pa <= max && pa >= min)
                        {
                            if (!allowinbetweenevents)
                            {
                                if (pa == max || pa == min)
                                {
                                    this.TargetEvent3(searchpointerangle, "D");
                                }
                            }
                            else
                            {
                                this.TargetEvent3(searchpointerangle, "D");
                            }
                        }
                    }
                }
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Get/Set Offset Search Pointer angle")]
        public float OffsetSearchPointerAngle
        {
            get { return this.offsetsearchpointerangle; }

            set
            {
                this.offsetsearchpointerangle = value;
                int pa = 0;
                int max = 0;
                int min = 0;

                if(this.useoffsetsearchPointer)
                {
                    if (this.TargetEvent1 != null)
                    {
                        pa = (int)value;
                        max = (int)(this.targetpointer1angle + this.span - this.offsetused);
                        min = (int)(this.targetpointer1angle - this.span - this.offsetused);
                        pa = IntoTurnFrom(pa, min);

                        if (pa <= max && pa >= min)
                        {
                            if (!allowinbetweenevents)
                            {
                                if (pa == max || pa == min)
                                {
                                    this.TargetEvent1(offsetsearchpointerangle, "O");
                                }
                            }
                            else
                            {
                                this.TargetEvent1(offsetsearchpointerangle, "O");
                            }
                        }
                    }
                    if (this.TargetEvent2 != null)
                    {
                        pa = (int)value;
                        max = (int)(this.targetpointer2angle + this.span - this.offsetused);
                        min = (int)(this.targetpointer2angle - this.span - this.offsetused);
                        pa = IntoTurnFrom(pa, min);

                        if (pa <= max && pa >= min)
                        {
                            if (!this.allowinbetweenevents)
                            {
                                if (pa == max || pa == min)
                                {
                                    this.TargetEvent2(offsetsearchpointerangle, "O");
                                }
                            }
                            else
                            {
                                this.TargetEvent2(offsetsearchpointerangle, "O");
                            }
                        }
                    }
                    if (this.TargetEvent3 != null)
                    {
                        pa = (int)value;
                        max = (int)(this.targetobjectangle + this.span - this.offsetused);
                        min = (int)(this.targetobjectangle - this.span - this.offsetused);
                        pa = IntoTurnFrom(pa, min);
                        if (pa <= max && pa >= min)
                        {
                            if (!this.allowinbetweenevents)
                            {
                                if (pa == max || pa == min)
                                {
                                    this.TargetEvent3(offsetsearchpointerangle, "O");
                                }
                            }
                            else
                            {
                                this.TargetEvent3(offsetsearchpointerangle, "O");
                            }
                        }
                    }
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// The angle moved by whole turns into from .. from + 359, so that a span across 0/360 holds it.
        /// </summary>
        private static int IntoTurnFrom(int angle, int from)
        {
            return from + ((angle - from) % 360 + 360) % 360;
        }

        [Category("RotatorCompass")]
        [Description("Color of Target Object")]
        public System.Drawing.Color TargetObjectColor
        {
            get { return this.targetobjectColor; }

            set
            {
                this.targetobjectColor = value;
                this.Refresh();
            }
        }

        [Description("Color of Search Pointer")]
        [Category("RotatorCompass")]
        public System.Drawing.Color SearchPointerColor
        {
            get { return this.searchPointerColor; }

            set
            {
                this.searchPointerColor = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Color of Offset Search Pointer")]
        public System.Drawing.Color OffsetSearchPointerColor
        {
            get { return this.offsetsearchPointerColor; }

            set
            {
                this.offsetsearchPointerColor = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Use the Offset Search Pointer")]
        public bool UseOffsetSearchPointer
        {
            get { return this.useoffsetsearchPointer; }

            set
            {
                this.useoffsetsearchPointer = value;
                this.Refresh();
            }
        }

        [Description("Use the Offset Search Pointer")]
        [Category("RotatorCompass")]
        public bool UseDefaultSearchPointer
        {
            get { return this.usedefaultsearchPointer; }

            set
            {
                this.usedefaultsearchPointer = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Color of Target Pointer 1")]
        public System.Drawing.Color TargetPointer1Color
        {
            get { return this.targetPointer1Color; }

            set
            {
                this.targetPointer1Color = value;
                this.Refresh();
            }
        }

        [Description("Color of Target Pointer 2")]
        [Category("RotatorCompass")]
        public System.Drawing.Color TargetPointer2Color
        {
            get { return this.targetPointer2Color; }

            set
            {
                this.targetPointer2Color = value;
                this.Refresh();
            }
        }

        [Description("Color of Control Background")]
        [Category("RotatorCompass")]
        public System.Drawing.Color BackgroundColor
        {
            get { return this.backgroundColor; }

            set
            {
                this.backgroundColor = value;
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Color of Tick lines")]
        public System.Drawing.Color TickColor
        {
            get { return this.tickColor; }

            set
            {
                this.tickColor = value;
                this.Refresh();
            }
        }

        [Description("Length of Tick lines")]
        [Category("RotatorCompass")]
        public int TickLineLength
        {
            get { return this.tickpointerlength; }

            set
            {
                this.tickpointerlength = value;
                if (this.tickpointerlength < 20)
                {
                    this.tickpointerlength = 20;
                }
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Length of Pointer lines")]
        public int PointerLineLength
        {
            get { return this.pointerlength; }

            set
            {
                this.pointerlength = value;
                if (this.pointerlength < 20)
                {
                    this.pointerlength = 20;
                }
                this.Refresh();
            }
        }

        [Category("RotatorCompass")]
        [Description("Set true to allow control paint. False to prevent paint")]
        public bool AllowControlPaint
        {
            get { return this.allowcontrolpaint;}
            set
            {
                this.allowcontrolpaint = value;
            }
        }

        [Description("Set span allowance for pointer events")]
        [Category("RotatorCompass")]
        public float SetSpan
        {
            get { return this.span;}
            set
            {
                this.span = value;
            }
        }

        [Category("RotatorCompass")]
        [Description("Set true to draw N,NE,E,SE,S,SW,W,NW tick lines. False to prevent draw")]
        public bool AllowTickDraw
        {
            get { return this.allowtickdraw;}
            set
            {
                this.allowtickdraw = value;
            }
        }

        [Description("Set or Get Skip inbetween Target Events")]
        [Category("RotatorCompass")]
        public bool AllowInbetweenTargetEvents
        {
            get { return this.allowinbetweenevents;}
            set
            {
                this.allowinbetweenevents = value;
            }
        }

        [Category("RotatorCompass")]
        [Description("Set or Get usingBothpointers")]
        public bool UsingBothPointers
        {
            get { return this.usingBothpointers; }

            set
            {
                this.usingBothpointers = value;
            }
        }

        private int center = 0;
        private float span = 0.0f;

        private System.Drawing.Color backgroundColor;
        private int tickpointerlength = 65;
        private int pointerlength = 65;
        private float correction = 0.0f; //offset to fix conflict with target pointers
        private float offsetcorrection = 0.0f; //offset to fix conflict with target pointers
        private float offsetused = 0.0f; //amount used as offset
        System.Drawing.Color searchPointerColor = System.Drawing.Color.Black;
        System.Drawing.Color offsetsearchPointerColor = System.Drawing.Color.Cyan;
        System.Drawing.Color targetPointer1Color = System.Drawing.Color.Red;
        System.Drawing.Color targetPointer2Color = System.Drawing.Color.Blue;
        System.Drawing.Color targetobjectColor = System.Drawing.Color.Orange;
        System.Drawing.Color tickColor = System.Drawing.Color.CornflowerBlue;
        System.Drawing.Color ArcColor = System.Drawing.Color.DarkGray;
        private float searchpointerangle = 1.0f;
        private float offsetsearchpointerangle = 0.0f;
        private float targetpointer1angle = 0.0f;
        private float targetpointer2angle = 0.0f;
        private float targetobjectangle = 0.0f;
        private float compassTickangle = 0;
        private float compassMatrixRotation = 180.0F;
        private bool allowcontrolpaint = false;
        private bool allowtickdraw = false;
        private bool allowinbetweenevents = true;
        private bool useoffsetsearchPointer = false;
        private bool usedefaultsearchPointer = true;
        private bool usingBothpointers = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code generated by the Component Designer

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RotatorCompass
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = global::ClassRotator.Properties.Resources.g4160;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.DoubleBuffered = true;
            this.Name = "RotatorCompass";
            this.Size = new System.Drawing.Size(148, 139);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
