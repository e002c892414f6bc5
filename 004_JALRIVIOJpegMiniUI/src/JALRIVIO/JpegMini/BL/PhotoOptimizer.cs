using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using JALRIVIO.JPEGMini.Common.Entities;

namespace JALRIVIO.JPEGmini.BL
{
    /// <summary>
    /// Recompresses one JPEG with GDI+: decodes it, resizes it as an export option says, then
    /// encodes it again at the lowest quality whose result still looks the same as the decoded
    /// photo, measured as the mean structural similarity of the 8x8 luma blocks.
    /// </summary>
    internal static class PhotoOptimizer
    {
        internal const int MinQuality = 50;

        internal const int MaxQuality = 95;

        /// <summary>
        /// Mean block similarity (1 = identical) that an encoding must reach to count as looking
        /// the same.
        /// </summary>
        internal const double SimilarityThreshold = 0.985;

        private const int OrientationTag = 0x0112;

        private static readonly ImageCodecInfo JpegCodec = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);

        /// <summary>
        /// Throws ArgumentException (or OutOfMemoryException, ExternalException from GDI+) when the
        /// bytes are not a JPEG photo that can be decoded.
        /// </summary>
        public static byte[] Optimize(byte[] source, ExportOption option, out bool resized)
        {
            using (var input = new MemoryStream(source))
            using (var image = Image.FromStream(input, true, true))
            {
                if (image.RawFormat.Guid != ImageFormat.Jpeg.Guid)
                    throw new ArgumentException("The photo is not a JPEG");
                var size = GetTargetSize(image, option);
                resized = size != image.Size;
                if (!resized)
                    return EncodeLookingTheSame(image);

                using (var smaller = Resize(image, size))
                {
                    return EncodeLookingTheSame(smaller);
                }
            }
        }

        /// <summary>
        /// A small JPEG that fits the preview frames.
        /// </summary>
        public static byte[] MakePreview(byte[] photo, int maxWidth, int maxHeight)
        {
            using (var input = new MemoryStream(photo))
            using (var image = Image.FromStream(input))
            {
                var scale = Math.Min(1, Math.Min((double)maxWidth / image.Width, (double)maxHeight / image.Height));
                using (var preview = Resize(image, new Size(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)))))
                {
                    return Encode(preview, 80);
                }
            }
        }

        /// <summary>
        /// Sizes never grow: an option whose limit the photo already meets keeps the original size.
        /// The limits apply to the photo as it is shown, so a photo turned by its orientation tag
        /// has its width and height swapped for the check.
        /// </summary>
        internal static Size GetTargetSize(Image image, ExportOption option)
        {
            var turned = image.PropertyIdList.Contains(OrientationTag) && image.GetPropertyItem(OrientationTag).Value[0] >= 5;
            var width = turned ? image.Height : image.Width;
            var height = turned ? image.Width : image.Height;
            var scale = GetScale(width, height, option);
            if (scale >= 1)
                return image.Size;
            return new Size(Math.Max(1, (int)Math.Round(image.Width * scale)), Math.Max(1, (int)Math.Round(image.Height * scale)));
        }

        internal static double GetScale(int width, int height, ExportOption option)
        {
            if (option == null)
                return 1;
            int.TryParse(option.Value, out var value);
            int.TryParse(option.AdditionalValue, out var additionalValue);
            switch (option.CurrentType)
            {
                case ExportOptionsConstants.ExportOptionsEnum.MaxWidth:
                    return Limit(value, width);
                case ExportOptionsConstants.ExportOptionsEnum.MaxHeight:
                    return Limit(value, height);
                case ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge:
                    return Limit(value, Math.Max(width, height));
                case ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge:
                    return Limit(value, Math.Min(width, height));
                case ExportOptionsConstants.ExportOptionsEnum.MaxWidthAndHeight:
                    return Math.Min(Limit(value, width), Limit(additionalValue, height));
                default:
                    return 1;
            }
        }

        /// <summary>
        /// A missing or zero limit leaves the edge as it is.
        /// </summary>
        private static double Limit(int limit, int edge)
        {
            return limit > 0 && edge > limit ? (double)limit / edge : 1;
        }

        private static Bitmap Resize(Image image, Size size)
        {
            var result = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
            if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (var graphics = Graphics.FromImage(result))
            using (var attributes = new ImageAttributes())
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                // Mirrors the edge pixels, so the border is not blended with black.
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(Point.Empty, size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }

            // The camera data (date, orientation, ...) goes with the smaller copy.
            foreach (var item in image.PropertyItems)
            {
                try
                {
                    result.SetPropertyItem(item);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Binary search for the lowest quality that reaches the threshold; a photo that no
        /// quality keeps the same is encoded at MaxQuality.
        /// </summary>
        private static byte[] EncodeLookingTheSame(Image image)
        {
            var reference = GetLuma(image);
            byte[] best = null;
            var low = MinQuality;
            var high = MaxQuality;
            while (low <= high)
            {
                var quality = (low + high) / 2;
                var encoded = Encode(image, quality);
                double similarity;
                using (var decoded = Image.FromStream(new MemoryStream(encoded)))
                {
                    similarity = GetSimilarity(reference, GetLuma(decoded), image.Width, image.Height);
                }

                if (similarity >= SimilarityThreshold)
                {
                    best = encoded;
                    high = quality - 1;
                }
                else
                {
                    low = quality + 1;
                }
            }

            return best ?? Encode(image, MaxQuality);
        }

        private static byte[] Encode(Image image, long quality)
        {
            using (var output = new MemoryStream())
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                image.Save(output, JpegCodec, parameters);
                return output.ToArray();
            }
        }

        /// <summary>
        /// The BT.601 luma of every pixel, row by row.
        /// </summary>
        private static byte[] GetLuma(Image image)
        {
            var width = image.Width;
            var height = image.Height;
            using (var copy = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                using (var graphics = Graphics.FromImage(copy))
                {
                    graphics.DrawImage(image, new Rectangle(0, 0, width, height));
                }

                var data = copy.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    var row = new byte[Math.Abs(data.Stride)];
                    var luma = new byte[width * height];
                    for (var y = 0; y < height; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                        for (var x = 0; x < width; x++)
                        {
                            // The bytes are blue, green, red.
                            luma[y * width + x] = (byte)((29 * row[x * 3] + 150 * row[x * 3 + 1] + 77 * row[x * 3 + 2]) >> 8);
                        }
                    }

                    return luma;
                }
                finally
                {
                    copy.UnlockBits(data);
                }
            }
        }

        /// <summary>
        /// The mean SSIM of the 8x8 blocks of two luma planes; a plane smaller than a block is
        /// compared as one block.
        /// </summary>
        internal static double GetSimilarity(byte[] first, byte[] second, int width, int height)
        {
            const double c1 = 6.5025;
            const double c2 = 58.5225;
            var blockWidth = Math.Min(8, width);
            var blockHeight = Math.Min(8, height);
            double sum = 0;
            var blocks = 0;
            for (var top = 0; top + blockHeight <= height; top += blockHeight)
            {
                for (var left = 0; left + blockWidth <= width; left += blockWidth)
                {
                    double sumA = 0, sumB = 0, sumAA = 0, sumBB = 0, sumAB = 0;
                    for (var y = top; y < top + blockHeight; y++)
                    {
                        for (var x = left; x < left + blockWidth; x++)
                        {
                            double a = first[y * width + x];
                            double b = second[y * width + x];
                            sumA += a;
                            sumB += b;
                            sumAA += a * a;
                            sumBB += b * b;
                            sumAB += a * b;
                        }
                    }

                    var n = blockWidth * blockHeight;
                    var meanA = sumA / n;
                    var meanB = sumB / n;
                    var varianceA = sumAA / n - meanA * meanA;
                    var varianceB = sumBB / n - meanB * meanB;
                    var covariance = sumAB / n - meanA * meanB;
                    sum += (2 * meanA * meanB + c1) * (2 * covariance + c2) / ((meanA * meanA + meanB * meanB + c1) * (varianceA + varianceB + c2));
                    blocks++;
                }
            }

            return sum / blocks;
        }
    }
}
