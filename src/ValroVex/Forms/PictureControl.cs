/*
 * Draws a single image scaled by a zoom factor. The user pans by dragging with the left button,
 * zooms with the wheel, and can have translucent rectangles laid over the image. Changes to the
 * image or zoom go through UpdateFactor, which sizes the scroll range to the scaled image, and
 * then invalidate. OnPaint builds a scale-and-translate transform from the zoom factor, the
 * image's resolution ratio and the scroll position. In Fit and SidesFit modes the factor is
 * recomputed from the client size on each paint. The Cursor, AutoScroll and AutoScrollMinSize
 * setters do nothing, so the constructor's settings stay in force.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace ValroVex.Forms
{
    /// <summary>
    /// Un controllo per la visualizzazione di immagini con zoom e panning
    /// </summary>
    [ToolboxBitmap(typeof(PictureBox))]
    [Obsolete("Non è ancora completo")]
    class PictureControl : ScrollableControl
    {
        /// <summary>
        /// At factor 1 one image pixel maps to one device pixel horizontally.
        /// </summary>
        public static readonly float ActualSizeFactor = 1.0f;

        private Image m_image;
        /// <summary>
        /// Last mode given to SetZoom; OnPaint reads it to decide whether to recompute the factor
        /// for Fit or SidesFit.
        /// </summary>
        private PictureZoom m_zoom;

        private BorderStyle m_borderStyle = BorderStyle.FixedSingle;
        private InterpolationMode m_im = InterpolationMode.High;
        /// <summary>
        /// HorizontalResolution divided by VerticalResolution. It stretches the vertical axis: a
        /// 200x100 dpi image gets ratio 2 and is drawn twice as tall.
        /// </summary>
        private float m_imageRatio = 1.0f;

        /// <summary>
        /// Screen position of the mouse at the previous drag step.
        /// </summary>
        private Point m_mouse = new Point();
        /// <summary>
        /// Scroll offset as positive values, the form the AutoScrollPosition setter expects.
        /// </summary>
        private Point m_scroll = new Point();

        private float m_zoomFactor = ActualSizeFactor;
        /// <summary>
        /// Relative step for In/Out. With 0.2, In multiplies the factor by 1.2 and Out divides by
        /// 1.2, so In followed by Out returns to the start.
        /// </summary>
        private float m_zoomIOFactor = 0.2f;

        private Color m_selectionColor = Color.Yellow;
        private int m_selectionAlpha = 100;
        /// <summary>
        /// Drawn after the zoom transform, so rectangles are in image pixel coordinates and scale
        /// with the image.
        /// </summary>
        private readonly List<Rectangle> m_selections = new List<Rectangle>();
        #region Inizializzazione

        public PictureControl()
        {
            // ResizeRedraw matters because Fit and SidesFit derive the factor from ClientSize
            // during paint.
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer, true);
            // settare AutoScrollMinSize calcola automaticamente se abilitare o meno le scrollbar
            base.AutoScroll = true;
            // impostazione di default
            BackColor = Color.DimGray;
            // il cursore di default che indica il panning è il classico SizeAll
            base.Cursor = Cursors.SizeAll;
        }

        #endregion

        /// <summary>
        /// Border bits are read only when the window handle is created, which is why the
        /// BorderStyle setter calls RecreateHandle.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (m_borderStyle == BorderStyle.FixedSingle)
                    cp.Style |= 0x800000; // WS_BORDER
                else if (m_borderStyle == BorderStyle.Fixed3D)
                    cp.ExStyle |= 0x00020000; // WS_EX_CLIENTEDGE
                return cp;
            }
        }

        private bool HasImage
        {
            get
            {
                // Any exception while reading Height counts as having no image.
                try { return (m_image != null) && (m_image.Height >= 0); }
                catch { return false; }
            }
        }
        private void UpdateFactor()
        {
            // Example: a 400x300 image at factor 1.5 with ratio 1 gives a minimum of 600x450, and
            // scrollbars appear when the client area is smaller.
            base.AutoScrollMinSize = HasImage ?
                // dimensioni reali dell'immagine con zoom
                new Size((int)Math.Ceiling(m_image.Width * m_zoomFactor),
                    (int)Math.Ceiling(m_image.Height * (m_zoomFactor * m_imageRatio))) :
                    // altrimenti considera la dimensione client per nascondere le scrollbar
                    ClientSize;
        }

        [Category("Appearance")]
        [DefaultValue(BorderStyle.FixedSingle)]
        [Description("Stile del bordo")]
        public BorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                if (value == m_borderStyle) return;
                m_borderStyle = value;
                // necessario per ridisegnare il bordo
                RecreateHandle();
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(InterpolationMode.High)]
        [Description("Tipo di interpolazione")]
        public InterpolationMode InterpolationMode
        {
            get { return m_im; }
            set
            {
                if (value == m_im) return;
                m_im = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [Localizable(true)]
        [Bindable(true)]
        [Description("Immagine da usare")]
        public Image Image
        {
            set
            {
                if (value == m_image) return;
                m_image = value;
                // evita la divisione per zero
                m_imageRatio = HasImage ? m_image.HorizontalResolution / m_image.VerticalResolution : 1.0f;
                UpdateFactor();
                Invalidate();
            }
            get { return m_image; }
        }

        #region Panning

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // AutoScrollPosition returns negative coordinates, so they are negated to match
                // what its setter takes.
                m_mouse = Control.MousePosition;
                m_scroll = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point pos = Control.MousePosition;
                // Moving the mouse 10 px right gives sz.Width = 10 and lowers the scroll X by 10,
                // so the image follows the pointer.
                Size sz = new Size(Point.Subtract(pos, new Size(m_mouse)));
                AutoScrollPosition = m_scroll = Point.Subtract(m_scroll, sz);
                m_mouse = pos;
            }
            base.OnMouseMove(e);
        }

        #endregion

        #region Zoom

        /// <summary>
        /// Clamps to 0.02–10 and returns false if neither the factor nor the mode changed.
        /// Otherwise it resizes the scroll range and repaints.
        /// </summary>
        private bool SetZoom(float factor, PictureZoom zoom = PictureZoom.Custom)
        {
            factor = Any.InRange(factor, 0.02f, 10f);
            if ((factor == m_zoomFactor) && (zoom == m_zoom)) return false;
            m_zoomFactor = factor;
            m_zoom = zoom;
            UpdateFactor();
            Invalidate();
            return true;
        }

        [Browsable(false)]
        public float ZoomFactor
        {
            get { return m_zoomFactor; }
            // Goes through SetZoom with the default Custom mode, so assigning a factor leaves Fit
            // or SidesFit.
            set { SetZoom(value); }
        }

        [Category("Behavior")]
        [DefaultValue(0.2f)]
        [Description("Fattore di zoom in/out (0.05-0.5)")]
        public float ZoomInOutFactor
        {
            get { return m_zoomIOFactor; }
            set { m_zoomIOFactor = Any.InRange(value, 0.05f, 0.5f); }
        }

        public void Zoom(PictureZoom zoom, Point center = new Point())
        {
            // Starts from the current factor. Modes without a case here keep it and only switch
            // m_zoom; Fit and SidesFit then get their factor in OnPaint.
            float factor = m_zoomFactor;
            switch (zoom)
            {
                case PictureZoom.ActualSize:
                    factor = ActualSizeFactor;
                    break;
                case PictureZoom.ActualDPI:
                    // Example: a 96 dpi screen and a 300 dpi image give 0.32. With no image the
                    // factor is unchanged.
                    if (HasImage)
                        using (Graphics g = CreateGraphics())
                            factor = g.DpiX / m_image.HorizontalResolution;
                    break;
                case PictureZoom.In:
                    factor *= 1.0f + m_zoomIOFactor;
                    break;
                case PictureZoom.Out:
                    factor /= 1.0f + m_zoomIOFactor;
                    break;
            } // switch

            SetZoom(factor, zoom);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A negative delta zooms out. Base is not called, so the MouseWheel event is not
            // raised.
            Zoom((e.Delta < 0) ? PictureZoom.Out : PictureZoom.In, e.Location);
        }

        #endregion

        #region Selezione area

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Yellow")]
        [Description("Colore delle aree selezionate")]
        public Color SelectionColor
        {
            get { return m_selectionColor; }
            set
            {
                if (value == m_selectionColor) return;
                m_selectionColor = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(100)]
        [Description("Trasparenza delle aree selezionate")]
        public int SelectionAlpha
        {
            get { return m_selectionAlpha; }
            set
            {
                // Out of 255; the default of 100 gives about 39% opacity.
                value = Any.InRange(value, 20, 200);
                if (value == m_selectionAlpha) return;
                m_selectionAlpha = value;
                Invalidate();
            }
        }

        /// <summary>
        /// With add false the list is replaced, so an empty rectangle clears every selection.
        /// </summary>
        public void Select(Rectangle selection, bool add = false)
        {
            if (!add) m_selections.Clear();
            if (!selection.IsEmpty) m_selections.Add(selection);
            Invalidate();
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!HasImage) return;
            int w = m_image.Width;
            int h = m_image.Height;
            switch (m_zoom)
            {
                case PictureZoom.Fit:
                    {
                        float fw = (float)ClientSize.Width / w;
                        float fh = (float)ClientSize.Height / h * m_imageRatio;
                        // Takes the smaller fit. Example: client 800x600, image 400x400, ratio 1:
                        // fw = 2 and fh = 1.5, so the factor is 1.5.
                        m_zoomFactor = fw < fh ? fw : fh;
                        UpdateFactor();
                    }
                    break;
                case PictureZoom.SidesFit:
                    {
                        // Width fills the client area; height scrolls if it does not fit.
                        m_zoomFactor = (float)ClientSize.Width / w;
                        UpdateFactor();
                    }
                    break;
            } // switch m_zoom
            using (Matrix tx = new Matrix())
            {
                tx.Scale(m_zoomFactor, m_zoomFactor * m_imageRatio);
                Point p = AutoScrollPosition;
                // The translation is applied before the scale, so the scroll offset in device
                // pixels is divided by the scale. Example: scroll X -120 at factor 2 translates by
                // -60 image pixels, which the scale maps back to -120.
                tx.Translate(p.X / m_zoomFactor, p.Y / (m_zoomFactor * m_imageRatio));
                e.Graphics.Transform = tx;
            }
            e.Graphics.InterpolationMode = InterpolationMode;
            Rectangle rc = new Rectangle(0, 0, m_image.Width, h);
            // Source and destination are the same image-pixel rectangle, so only the transform
            // sets the drawn size.
            e.Graphics.DrawImage(m_image, rc, rc, GraphicsUnit.Pixel);

            if (m_selections.Count == 0) return;

            // SourceOver blends the translucent brush with the image already drawn.
            e.Graphics.CompositingMode = CompositingMode.SourceOver;
            using (Brush brush = new SolidBrush(Color.FromArgb(SelectionAlpha, SelectionColor)))
                foreach (Rectangle r in m_selections)
                    e.Graphics.FillRectangle(brush, r);
        }

        #region Nascondimento proprietà inutilizzate

        /// <summary>
        /// Setter ignores values so the SizeAll panning cursor set in the constructor stays.
        /// </summary>
        [Browsable(false)]
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set { }
        }

        /// <summary>
        /// Setter ignores values so automatic scrolling stays on.
        /// </summary>
        [Browsable(false)]
        public override bool AutoScroll
        {
            get { return base.AutoScroll; }
            set { }
        }

        /// <summary>
        /// Hides the base property with a no-op setter; only UpdateFactor sets the scroll range,
        /// through base.
        /// </summary>
        [Browsable(false)]
        public Size AutoScrollMinSize
        {
            get { return base.AutoScrollMinSize; }
            set { }
        }

        #endregion
    }
}
