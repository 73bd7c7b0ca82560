/*
 * Extension helpers for colours, rendering, bitmaps and paths: an HTML colour string becomes a WPF
 * colour, and a visual is rendered into a bitmap. That bitmap can be saved as PNG or copied into a
 * GDI+ bitmap, which can then be rescaled by nearest-pixel sampling. A folder path can also be
 * rewritten with its colon escaped and every separator doubled. The image methods chain by type:
 * GenerateImage on a visual, then BitmapImage2Bitmap, then ChangedImgSize. Language is a shared
 * static value that GetValue reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using VideoEditor.Models;

namespace VideoEditor.Helper
{
    /// <summary>
    /// 字幕方法封装
    /// </summary>
    public static class SubtitlesHelper
    {
        /// <summary>
        /// 设置视频编辑器的语言
        /// </summary>
        public static string Language { get; set; }

        /// <summary>
        /// 根据key获取视频编辑器语言的键值对
        /// </summary>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static string GetValue(string key)
        {
            string value = string.Empty;
            switch (Language)
            {
                default: break;
            }
            return value;
        }

        #region 颜色扩展（切换颜色）

        /// <summary>
        /// 转换成颜色值
        /// </summary>
        /// <param name="htmlColor"></param>
        /// <returns></returns>
        public static System.Windows.Media.Color GetColor(this string htmlColor)
        {
            // FromHtml accepts forms such as "#FF0000" or a colour name, and alpha is carried
            // across, so "#FF0000" gives A=255, R=255, G=0, B=0; a string it cannot parse makes it
            // throw.
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(htmlColor);
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        #endregion

        #region 渲染图片(生成图片）

        /// <summary>
        /// Can be used to generate an image object from some 'Visual'.
        /// </summary>
        /// <param name="visual">The visual to be converted into a 'png' file.</param>
        /// <param name="width">the width of your 'visual'.</param>
        /// <param name="height">the height of your 'visual'.</param>
        /// <param name="dpiX">The dpi for the x-axis.</param>
        /// <param name="dpiY">The dpi for the y-axis.</param>
        /// <returns></returns>
        public static RenderTargetBitmap GenerateImage(this Visual visual, int width, int height, int dpiX = 96, int dpiY = 96)
        {
            // Width and height are pixel counts, and the dpi values map device-independent units
            // onto them: at the default 96 one unit is one pixel, and at 192 the visual is drawn
            // twice as large. Anything outside the pixel area is cut off.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Default);
            bitmap.Render(visual);
            return bitmap;
        }

        /// <summary>
        /// Can be used to generate an image stream from some 'BitmapSource'.
        /// </summary>
        /// <param name="destStream">The visual to be converted into a 'png' file.</param>
        public static void GenerateImage(this BitmapSource bitmap, Stream destStream)
        {
            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmap));
            // A single PNG frame is written into a stream that the caller supplies and owns.
            pngBitmapEncoder.Save(destStream);
        }

        #endregion

        #region 图片转换

        /// <summary>
        /// BitmapSource转为Bitmap
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public static Bitmap BitmapImage2Bitmap(this BitmapSource bitmapSource)
        {
            // The target is a 32-bit ARGB bitmap of the same pixel size, and the returned Bitmap
            // belongs to the caller, who must dispose it.
            Bitmap bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                ImageLockMode.WriteOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Int32Rect.Empty means the whole source is copied, and taking the stride and the
            // Height × Stride buffer size from the locked data lines each source row up with one
            // bitmap row. The bytes are copied without conversion, so the source must already be 4
            // bytes per pixel, and UnlockBits must run before the bitmap is used.
            bitmapSource.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// 替换图片大小（用于预览图片调整输出时间的裁切）
        /// </summary>
        /// <param name="Image"></param>
        /// <param name="widrate"></param>
        /// <param name="heiRate"></param>
        /// <returns></returns>
        public static Bitmap ChangedImgSize(this Bitmap Image, double widrate, double heiRate)
        {
            int w = Image.Width;
            int h = Image.Height;
            // Each rate scales one axis, so a 100×80 image with widrate 0.5 and heiRate 0.25
            // becomes 50×20. The copy is always 24-bit RGB, so any alpha is dropped.
            int newWidth = (int)Math.Round(w * widrate);
            int newHeight = (int)Math.Round(h * heiRate);
            Bitmap bmp = new Bitmap(newWidth, newHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            for (int i = 0; i < newHeight; i++)
            {
                for (int j = 0; j < newWidth; j++)
                {
                    // Each target pixel reads the source pixel at its own coordinate divided by
                    // the rate, rounded, so with widrate 0.5 target column 10 reads source column
                    // 20.
                    int orix = (int)Math.Round(j * (1.0 / widrate));
                    int oriy = (int)Math.Round(i * (1.0 / heiRate));
                    // Rounding can step past the last source pixel, so both coordinates are
                    // clamped: for a 1-pixel-wide image at widrate 3, target column 2 gives
                    // round(0.67) = 1, which is clamped to 0.
                    if (orix > w - 1)
                        orix = w - 1;
                    if (oriy > h - 1)
                        oriy = h - 1;
                    // GetPixel and SetPixel run once per target pixel, so the cost grows with the
                    // target area.
                    bmp.SetPixel(j, i, Image.GetPixel(orix, oriy));
                }
            }
            return bmp;
        }

        #endregion

        #region 文件格式

        /// <summary>
        /// 文件夹路径特殊格式
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static string FormatPath(this string folder)
        {
            // The code walks up from the folder to just below the drive root and pushes each name,
            // and the stack later pops them back in root-to-leaf order.
            Stack<string> paths = new Stack<string>();           
            DirectoryInfo Directory = new DirectoryInfo(folder);
            var Root = Directory.Root.Name;
            // A drive root has no parent and pushes nothing: only the root is written.
            if (Directory.Parent != null) paths.Push(Directory.Name + "\\" + "\\");
            // The loop stops once the parent is the root, so a folder directly under the root
            // pushes only its own name.
            while (Directory.Parent != null && Directory.Parent.Name != Root)
            {
                paths.Push(Directory.Parent.Name + "\\" + "\\");
                Directory = Directory.Parent;
            }

            // For C:\a\b the root C:\ becomes C\:\\, with the colon escaped and the separator
            // doubled. Then a\\ and b\\ are appended, giving C\:\\a\\b\\ with a trailing doubled
            // separator.
            StringBuilder builder = new StringBuilder(Root.Replace(":", "\\" + ":" + "\\"));
            while (paths.Count > 0)
            {
                string item = paths.Pop();
                builder.Append(item);
            }
            return builder.ToString();
        }

        #endregion
    }
}
