using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zalralix.UI
{
    /// <summary>
    /// A class derived from the label class for more advanced and better-quality text drawing.
    /// </summary>
    public class FancyLabel : Label
    {
        /// <summary>
        /// Creates a new instance of the FancyLabel class.
        /// </summary>
        public FancyLabel()
        {
            FontChanged += FancyLabel_FontChanged;
        }

        void FancyLabel_FontChanged(object sender, EventArgs e)
        {
            valuesSet++;
            //hack for flakiness. Allow the Font and Size to be set, then do the size calc
            if (valuesSet == 2 || DesignMode)
                textHeightRatio = Font.Size / ClientRectangle.Height / 1.4f;

            if (!DesignMode)
                FontChanged -= FancyLabel_FontChanged;
        }

        #region Text Drawing Methods

        protected override void OnSizeChanged(EventArgs e)
        {
            valuesSet++;
            //hack for flakiness. Allow the Font and Size to be set, then do the size calc
            if (valuesSet == 2 || DesignMode)
                textHeightRatio = Font.Size / ClientRectangle.Height / 1.4f;

            base.OnSizeChanged(e);
        }
        protected override void OnTextChanged(EventArgs e)
        {
            //reset the display path
            if (path != null)
                path.Dispose();

            path = null;

            base.OnTextChanged(e);
        }
        protected override void OnFontChanged(EventArgs e)
        {
            //reset the display path
            if (path != null)
                path.Dispose();

            path = null;

            base.OnFontChanged(e);
        }
        protected override void OnForeColorChanged(EventArgs e)
        {
            //reset the display path, so that the brush is made again in the new colour
            if (path != null)
                path.Dispose();

            path = null;

            base.OnForeColorChanged(e);
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            //draw the path, if it is not already drawn
            //it is rendered at an arbitrarily high resolution, so render it now
            if (path == null)
            {
                //release any prior brush
                if (brush != null)
                    brush.Dispose();

                //create a new brush for the new forecolor
                brush = new SolidBrush(ForeColor);

                pathRect = ClientRectangle;
                path = new GraphicsPath();

                //draw the string to the path
                RectangleF bounds = pathRect;
                path.AddString(Text, Font.FontFamily, 0, textHeightRatio * bounds.Height, bounds, StringFormat.GenericTypographic);
            }

            //scale to the label display
            float scale = (float)ClientRectangle.Height / (float)pathRect.Height;
            e.Graphics.ScaleTransform(scale, scale);

            //use high display quality
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            //display the image
            e.Graphics.FillPath(brush, path);
        }
        #endregion

        #region Properties and Variables
        GraphicsPath path;          //the scaled graphics path to use for drawing the text on the label
        Rectangle pathRect;         //the path bounds needed to present the text to be displayed
        float textHeightRatio;      //desired fraction of label height to use as the text height
        Brush brush;                //the brush to use for drawing the text

        int valuesSet;              //hack: some values set on construction are not all defined at the time of changing

        bool disableFade = false;
        /// <summary>
        /// Controls whether the label does its gray "disabled" fade when its Enabled property is set to false.
        /// </summary>
        [Browsable(true)]
        public bool DisableFade
        {
            get { return disableFade; }
            set { disableFade = value; }
        }

        #endregion

        #region Enable Change
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (disableFade)
            {
                Invalidate();
            }
        }
        #endregion
    }
}
