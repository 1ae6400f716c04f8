/*
 * Shows frames of raw 32-bit pixel data in a Windows Forms control, scaled to fit with black bars.
 * Load makes a back buffer the size of the control and a 320 by 240 bitmap, and Resize remakes
 * that buffer. UpdateFrame and FillBlack copy pixels into the bitmap, draw it into the buffer and
 * invalidate, so Paint clears the screen and RenderTo copies the buffer out. RenderTo draws
 * nothing until VerifyNames finds both given strings equal to the first two texts of StringTable.
 * Load must run before UpdateFrame or FillBlack, since both draw into the buffer it creates.
 */
using System;
using System.Linq;
using App.Resources;

namespace App.Forms
{
    /// <summary>
    /// Empty marker attribute, applied to itself and to the other two attribute classes here.
    /// </summary>
    [Marker]
    internal sealed class MarkerAttribute : Attribute
    {
        public MarkerAttribute()
        {
            
        }
    }

    /// <summary>
    /// Carries a byte array, made from a single byte or taken from a given array; the array form
    /// stores the caller's array as is, without copying it.
    /// </summary>
    [Marker]
    [System.AttributeUsage(System.AttributeTargets.Class |
                           System.AttributeTargets.Property |
                           System.AttributeTargets.Field |
                           System.AttributeTargets.Event |
                           System.AttributeTargets.Parameter |
                           System.AttributeTargets.ReturnValue |
                           System.AttributeTargets.GenericParameter,
                           AllowMultiple = false,
                           Inherited = false
                           )
    ]
    internal sealed class DataAttribute : Attribute
    {
        public readonly byte[] Data;
        public DataAttribute(byte value)
        {
            Data = new byte[] { value };
        }

        public DataAttribute(byte[] value)
        {
            Data = value;
        }
    }

    /// <summary>
    /// Carries one byte, and may appear once on a class, struct, method, interface or delegate.
    /// </summary>
    [Marker]
    [System.AttributeUsageAttribute(System.AttributeTargets.Class |
                                    System.AttributeTargets.Struct |
                                    System.AttributeTargets.Method |
                                    System.AttributeTargets.Interface |
                                    System.AttributeTargets.Delegate,
                                    AllowMultiple = false,
                                    Inherited = false
                                    )
    ]
    internal sealed class FlagAttribute : Attribute
    {
        public readonly byte Flag;
        public FlagAttribute(byte value)
        {
            Flag = value;
        }
    }

    /// <summary>
    /// The ToolboxBitmap attribute names the icon the designer toolbox looks up beside this type.
    /// </summary>
    [Flag((byte)1)]
    [Data((byte)0x0)]
    [global::System.Drawing.ToolboxBitmap(typeof(BitmapViewer), "ImageIcon.bmp")]
    public class BitmapViewer : global::System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set only by VerifyNames; while it is false, RenderTo returns without drawing.
        /// </summary>
        private bool enabled;
        /// <summary>
        /// Starting bitmap size, 320 by 240; UpdateFrame overwrites both fields when a frame of
        /// another size arrives.
        /// </summary>
        private int bitmapWidth = 0x140;
        private int bitmapHeight = 0xF0;
        /// <summary>
        /// Every bitmap here uses this format, so UpdateFrame callers must supply 4 bytes per pixel
        /// in the blue, green, red, alpha memory order of 32bpp ARGB.
        /// </summary>
        private global::System.Drawing.Imaging.PixelFormat pixelFormat = global::System.Drawing.Imaging.PixelFormat.Format32bppArgb;
        [Data((byte)0x2)]
        private global::System.Drawing.Bitmap bitmap;
        /// <summary>
        /// Back buffer covering the control's display rectangle; frames are drawn here, and
        /// RenderTo copies it to the screen.
        /// </summary>
        private global::System.Drawing.BufferedGraphics bufferedGraphics;
        [Data((byte)0)]
        private global::System.ComponentModel.IContainer components;

        public BitmapViewer()
        {
            InitializeComponent();
        }

        private void OnPaintHandler(object sender, global::System.Windows.Forms.PaintEventArgs e)
        {
            // The screen is cleared first, so a control that is not enabled or has no bitmap shows
            // black rather than stale content.
            e.Graphics.Clear(global::System.Drawing.Color.Black);
            e.Graphics.InterpolationMode = global::System.Drawing.Drawing2D.InterpolationMode.Bilinear;
            RenderTo(e.Graphics);
        }

        private void UserControl1_Load(object sender, global::System.EventArgs e)
        {
            global::System.Drawing.BufferedGraphicsContext context = global::System.Drawing.BufferedGraphicsManager.Current;
            // The back buffer is sized to the display rectangle at load time, and again on each
            // resize. It must exist before FillBlack or UpdateFrame draws into it.
            using (global::System.Drawing.Graphics graphics = CreateGraphics())
            {
                bufferedGraphics = context.Allocate(graphics, this.DisplayRectangle);
            }
            // The bitmap is made after the buffer because FillBlack draws into the buffer.
            bitmap = new global::System.Drawing.Bitmap(bitmapWidth, bitmapHeight, pixelFormat);
            FillBlack();
        }

        private void OnResizeHandler(object sender, global::System.EventArgs e)
        {
            // Before Load there is no back buffer to resize; a control with no area keeps the one
            // it has, as no buffer can be made empty.
            if (bufferedGraphics == null || this.Width == 0 || this.Height == 0)
            {
                return;
            }
            bufferedGraphics.Dispose();
            using (global::System.Drawing.Graphics graphics = CreateGraphics())
            {
                bufferedGraphics = global::System.Drawing.BufferedGraphicsManager.Current.Allocate(graphics, this.DisplayRectangle);
            }
            // The new buffer starts black and holds no frame until the next UpdateFrame or
            // FillBlack.
            bufferedGraphics.Graphics.Clear(global::System.Drawing.Color.Black);
            this.Invalidate();
        }

        public int VerifyNames(string first, string second)
        {
            // CompareTo uses the current culture's comparison, and both results must be zero for
            // enabled to be set. The method returns 0 whether or not they match, so the outcome
            // shows only through enabled.
            int firstResult = first.CompareTo(StringTable.GetFirstText());
            int secondResult = second.CompareTo(StringTable.GetSecondText());
            if (firstResult == 0 && secondResult == 0)
            {
                enabled = true;
            }
            else
            {
                enabled = false;
            }
            return 0;
        }

        unsafe public int FillBlack()
        {
            // Before Load there is no bitmap, so nothing is filled or drawn.
            if (bitmap == null)
            {
                return 0;
            }
            global::System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new global::System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), global::System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
            byte* pixels = (byte*)data.Scan0.ToPointer();
            int stride = data.Stride;
            for (int y = 0; y < bitmap.Height; y++)
            {
                // Each 4-byte step is one pixel, so 0,0,0,255 is opaque black in this memory
                // order; each row is walked up to Stride bytes.
                for (int x = 0; x < data.Stride; x = x + 4)
                {
                    pixels[y * stride + x] = 0;
                    pixels[y * stride + x + 1] = 0;
                    pixels[y * stride + x + 2] = 0;
                    pixels[y * stride + x + 3] = 255;
                }
            }
            bitmap.UnlockBits(data);
            // The black bitmap is stretched over the whole control, unlike UpdateFrame, which
            // keeps the aspect ratio.
            bufferedGraphics.Graphics.DrawImage(bitmap, 0, 0, this.Width, this.Height);
            this.Invalidate();
            return 0;
        }

        public int RenderTo(global::System.Drawing.Graphics graphics)
        {
            if (enabled == false) {
                return 0;
            }
            if (bitmap == null)
            {
                return 0;
            }
            // Copies the back buffer as last drawn; the bitmap itself is not redrawn here.
            bufferedGraphics.Render(graphics);
            return 0;
        }

        public int UpdateFrame(int width, int height, int format, byte[] data, int length)
        {
            //重新创建Bitmap对象
            //recreate the Bitmap object
            if (bitmap == null)
            {
                // A missing bitmap is created at the frame's size, so the size check below then
                // passes.
                bitmap = new global::System.Drawing.Bitmap(width, height, pixelFormat);
            }
            // A size change replaces the bitmap and records the new size in bitmapWidth and
            // bitmapHeight.
            if (bitmap.Width != width ||
                bitmap.Height != height)
            {
                bitmap.Dispose();
                bitmap = new global::System.Drawing.Bitmap(width, height, pixelFormat);
                bitmapWidth = width;
                bitmapHeight = height;
            }
            global::System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new global::System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), global::System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
            // At most one full image is copied, Stride times height bytes: for 320 pixels of 4
            // bytes and 240 rows that is 1280 × 240 = 307200. A shorter length leaves the
            // remaining rows unwritten.
            int copyLength = Math.Min(bitmapData.Stride * height, length);
            global::System.Runtime.InteropServices.Marshal.Copy(data, 0, bitmapData.Scan0, copyLength);
            bitmap.UnlockBits(bitmapData);

            int srcWidth = bitmap.Width;
            int srcHeight = bitmap.Height;
            int dstWidth = this.Width;
            int dstHeight = this.Height;
            int drawX = 0;
            int drawY = 0;
            int drawWidth = dstWidth;
            int drawHeight = dstHeight;
            // Fits the image inside the control while keeping its aspect ratio. For a 320×240
            // frame (ratio 1.33) in an 800×450 control (ratio 1.78) the else branch gives
            // drawWidth 600 and drawX 100, with bars at left and right. A zero height skips this
            // and stretches the image to the full control.
            if (srcHeight != 0 && dstHeight != 0)
            {
                double srcRatio = (double)srcWidth / srcHeight;
                double dstRatio = (double)dstWidth / dstHeight;
                // A wider source fills the width and is centred vertically; otherwise it fills the
                // height and is centred horizontally.
                if (srcRatio > dstRatio)
                {
                    drawHeight = (int)((double)dstWidth / srcRatio);
                    drawY = (int)(((double)dstHeight - drawHeight) / 2);
                }
                else
                {
                    drawWidth = (int)((double)dstHeight * srcRatio);
                    drawX = (int)(((double)dstWidth - drawWidth) / 2);
                }
            }
            // The bars beside or above a narrower frame are cleared, not left from earlier frames.
            bufferedGraphics.Graphics.Clear(global::System.Drawing.Color.Black);
            bufferedGraphics.Graphics.DrawImage(bitmap, drawX, drawY, drawWidth, drawHeight);
            this.Invalidate();
            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the components, the bitmap and the back buffer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                bitmap?.Dispose();
                bufferedGraphics?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hooks Load, Resize and Paint; the control's Name comes from the third text in
        /// StringTable.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(14, 31);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = global::App.Resources.StringTable.GetThirdText();
            this.Size = new System.Drawing.Size(800, 450);
            this.Load += new System.EventHandler(UserControl1_Load);
            this.Resize += new System.EventHandler(OnResizeHandler);
            this.Paint += new System.Windows.Forms.PaintEventHandler(OnPaintHandler);
            this.ResumeLayout(false);

        }
    }
}
