/*
 * A skinned vertical scroll bar that draws a track and a thumb from images and reports what the
 * user does through events instead of moving itself. Start, End and Range are set only through the
 * properties, and the thumb spans start/range to end/range of the track. Mouse moves hit-test the
 * thumb to set highlight, and a left press on the highlighted thumb starts a drag that raises Drag
 * with an offset. Clicks off the thumb raise ScrollClick with +1 or -1. Painting reads highlight
 * to choose the normal or hover thumb images, which are loaded on first paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zalralix.FrontEnd
{
    /// <summary>
    /// A user control representing a skinned scroll panel
    /// </summary>
    internal class ScrollPanel : UserControl
    {
        #region variables

        /// <summary>
        /// Track images. All skin images are filled together on first paint, so a null scroll_bg
        /// means none are loaded yet.
        /// </summary>
        Image scroll_bg;
        Image scroll_top;
        Image scroll_btm;

        Image thumb_top;
        Image thumb_btm;
        Image thumb_bg;
        Image thumb_grip;

        /// <summary>
        /// Hover variants of the thumb images, drawn while highlight is set. The grip has no hover
        /// variant.
        /// </summary>
        Image thumb_top_h;
        Image thumb_btm_h;
        Image thumb_bg_h;

        /// <summary>
        /// Set while the pointer is over the thumb, and kept for the whole drag. A mouse down
        /// starts a drag only when this is set.
        /// </summary>
        bool highlight;
        bool dragging;
        /// <summary>
        /// Visible span in the units of range. For example, start 20, end 40 and range 100 place
        /// the thumb from 20% to 40% of the usable track.
        /// </summary>
        int start;
        int end;
        int range;
        /// <summary>
        /// Pointer Y and Start at the press, so each move measures its offset from the press point
        /// rather than adding up per-move steps.
        /// </summary>
        int dragStart;
        int dragStartValue;

        #endregion

        public ScrollPanel()
        {
            this.TabStop = false;
            
            // Background erasing is skipped, so every pixel comes from OnPaint. Double buffering
            // keeps redraws from flickering.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.Opaque, true);
            this.DoubleBuffered = true;
        }

        public int Start
        {
            get { return this.start; }
            set { this.start = value; }
        }
        public int End
        {
            get { return this.end; }
            set { this.end = value; }
        }
        public int Range
        {
            get { return this.range; }
            set { this.range = value; }
        }
        /// <summary>
        /// Delta is the signed change in Start units: positive when the thumb is dragged up.
        /// </summary>
        public event MouseEventHandler Drag;
        /// <summary>
        /// Delta is -1 for a click below the thumb and +1 for a click above it.
        /// </summary>
        public event MouseEventHandler ScrollClick;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.highlight && e.Button == MouseButtons.Left)
            {
                this.dragStart = e.Y;
                this.dragStartValue = this.start;
                this.dragging = true;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.dragging)
            {
                // Ending a drag clears highlight even if the pointer is still over the thumb. The
                // next move restores it.
                this.Invalidate();
                this.Cursor = Cursors.Default;
                this.highlight = false;
                this.dragging = false;
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // During a drag the thumb stays highlighted after the pointer leaves, so the drag
            // continues.
            if (this.highlight && !this.dragging)
            {
                this.Invalidate();
                this.Cursor = Cursors.Default;
                this.highlight = false;
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The usable track is Height - Width. With Height 200, Width 20, start 20, end 40 and
            // range 100, the hit band runs from startY 36 to endY 20+72=92.
            float startPos = (float)this.start / (float)this.range;
            float endPos = (float)this.end / (float)this.range;

            int startY = (int)(startPos * (this.Height - this.Width));
            int endY = this.Width + (int)(endPos * (this.Height - this.Width));

            if (e.Y >= startY && e.Y <= endY && e.X >= 0 && e.X <= this.Width)
            {
                if (!this.highlight)
                {
                    this.Invalidate();
                    this.highlight = true;
                    this.Cursor = Cursors.SizeNS;
                }
            }
            else if (this.highlight && !this.dragging)
            {
                this.Invalidate();
                this.highlight = false;
                this.Cursor = Cursors.Default;
            }
            if (this.dragging)
            {
                int change = e.Y - this.dragStart;
                // Pixels are scaled over the full Height, not the track. With range 100 and Height
                // 200, a 30 px downward move shifts newPos by 15.
                float perPix = (float)this.range / (float)this.Height;

                int newPos = this.dragStartValue + (int)(change * perPix);

                // Delta is taken against the current Start, not dragStartValue. An owner that
                // applies each delta and updates Start reaches newPos, and repeated moves to the
                // same point give 0.
                if (this.Drag != null) { this.Drag(this, new MouseEventArgs(MouseButtons.None, 0, e.X, e.Y, this.start - newPos)); }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!this.highlight && !this.dragging)
            {
                float startPos = (float)this.start / (float)this.range;
                float endPos = (float)this.end / (float)this.range;

                int startY = (int)(startPos * (this.Height - this.Width));
                int endY = this.Width + (int)(endPos * (this.Height - this.Width));

                // The thumb band is re-tested here because highlight alone may be stale after a
                // drag ends.
                if (e.Y < startY || e.Y > endY || e.X < 0 || e.X > this.Width)
                {
                    // A click below the thumb top counts as below.
                    if (e.Y > startY)
                    {
                        if (this.ScrollClick != null) { this.ScrollClick(this, new MouseEventArgs(MouseButtons.None, 0, e.X, e.Y, -1)); }
                    }
                    else
                    {
                        if (this.ScrollClick != null) { this.ScrollClick(this, new MouseEventArgs(MouseButtons.None, 0, e.X, e.Y, 1)); }
                    }
                }
            }
            base.OnMouseClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The edge-fixed copies are built once and reused on later paints.
            if (this.scroll_bg == null)
            {
                Frontend2.FixImageEdges(Frontend2_res.scroll_bg, ref this.scroll_bg);
                Frontend2.FixImageEdges(Frontend2_res.scroll_bg_top, ref this.scroll_top);
                Frontend2.FixImageEdges(Frontend2_res.scroll_bg_btm, ref this.scroll_btm);
                Frontend2.FixImageEdges(Frontend2_res.scroll_thumb_top, ref this.thumb_top);
                Frontend2.FixImageEdges(Frontend2_res.scroll_thumb_btm, ref this.thumb_btm);
                Frontend2.FixImageEdges(Frontend2_res.scroll_thumb_bg, ref this.thumb_bg);
                Frontend2.FixImageEdges(Frontend2_res.scroll_thumb_grip, ref this.thumb_grip);
                Frontend2.FixImageEdges(Frontend2_res.scroll_thumb_top_h, ref this.thumb_top_h);
                Frontend2.FixImageEdges(Frontend2_res.scroll_thumb_btm_h, ref this.thumb_btm_h);
                Frontend2.FixImageEdges(Frontend2_res.scroll_thumb_bg_h, ref this.thumb_bg_h);
            }

            // The track is drawn only when it is tall enough for both square end caps. Otherwise
            // the control is filled with flat gray.
            if (this.Height > this.Width * 2)
            {

                Frontend2.DisplayEdgeFixedImage(this.scroll_top, e.Graphics, 0, 0, this.Width, this.Width, false);
                Frontend2.DisplayEdgeFixedImage(this.scroll_btm, e.Graphics, 0, this.Height - this.Width, this.Width, this.Width, false);
                Frontend2.DisplayEdgeFixedImage(this.scroll_bg, e.Graphics, 0, this.Width, this.Width, this.Height - this.Width * 2, false);

                #region new
                if (this.range != 0)
                {
                    float startPos = (float)this.start / (float)this.range;
                    float endPos = (float)this.end / (float)this.range;

                    // The thumb is offset by half the width so that its half-width caps fit above
                    // and below the body.
                    int dragStart = this.Width / 2 + (int)(startPos * (this.Height - this.Width));
                    int dragEnd = this.Width / 2 + (int)(endPos * (this.Height - this.Width));

                    // The thumb body is at least 20 px, centered on its true span. For example,
                    // 50..56 has center 53, giving 43..63.
                    if (dragEnd - dragStart < 20)
                    {
                        int center = (dragEnd + dragStart) / 2;
                        dragEnd =center + 10 ;
                        dragStart = center - 10;
                    }

                    if (highlight)
                    {
                        Frontend2.DisplayEdgeFixedImage(this.thumb_bg_h, e.Graphics, 0, dragStart, this.Width, dragEnd - dragStart, false);
                        Frontend2.DisplayEdgeFixedImage(this.thumb_top_h, e.Graphics, 0, dragStart - this.Width / 2, this.Width, this.Width / 2, false);
                        Frontend2.DisplayEdgeFixedImage(this.thumb_btm_h, e.Graphics, 0, dragEnd, this.Width, this.Width / 2, false);
                    }
                    else
                    {
                        Frontend2.DisplayEdgeFixedImage(this.thumb_bg, e.Graphics, 0, dragStart, this.Width, dragEnd - dragStart, false);
                        Frontend2.DisplayEdgeFixedImage(this.thumb_top, e.Graphics, 0, dragStart - this.Width / 2, this.Width, this.Width / 2, false);
                        Frontend2.DisplayEdgeFixedImage(this.thumb_btm, e.Graphics, 0, dragEnd, this.Width, this.Width / 2, false);
                    }
                    // A square grip is centered on the thumb body.
                    Frontend2.DisplayEdgeFixedImage(this.thumb_grip, e.Graphics, 0, (dragEnd + dragStart) / 2 - this.Width / 2, this.Width, this.Width, false);
                }
                #endregion
            }
            else
            {
                e.Graphics.Clear(Color.FromArgb(68,68,68));
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // All geometry depends on Width and Height, so any resize needs a full redraw.
            this.Invalidate();
            base.OnResize(e);
        }
    }
}
