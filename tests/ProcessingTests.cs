/*
 * Runs PhotoManager end to end on real JPEG files made by MakePhoto and checks the written files,
 * the ProcessResult and the statistics kept in FullApplicationState. Run hands one path to
 * AddPhotos and blocks on ProcessingCompleted for up to two minutes; tests change the export
 * preferences first when they want copies instead of in-place replacement. All inputs and outputs
 * live under the test's own folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using JALRIVIO.JpegMini.BL;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JPEGmini.BL;
using JALRIVIO.JPEGMini.Common.Entities;
using Xunit;

namespace JPEGmini.Tests
{
    /// <summary>
    /// Photos and videos given to the photo manager, as the drop handlers give them.
    /// </summary>
    [Collection("Application state")]
    public class ProcessingTests : StateTestBase
    {
        [Fact]
        public void AddPhotos_ReplacesTheOriginalWithASmallerJpegAndCountsTheSaving()
        {
            // Quality 100 leaves room for recompression, so the optimized file must come out
            // smaller.
            var photo = MakePhoto("in", "a.jpg", 800, 600, 100);
            var before = new FileInfo(photo).Length;

            var result = Run(photo);

            var after = new FileInfo(photo).Length;
            Assert.True(after < before);
            using (var image = Image.FromFile(photo))
            {
                // Optimizing keeps the pixel size: 800 × 600 stays 800 × 600.
                Assert.Equal(new Size(800, 600), image.Size);
            }

            Assert.Equal(1, result.Photos);
            Assert.Equal(before - after, result.SavedBytes);
            var state = FullApplicationState.CurrentState;
            var run = Assert.Single(state.AppStatistic.StatisticCollection);
            Assert.False(run.InProgress);
            Assert.Equal(1, run.PhotosProcessedCount);
            Assert.Equal(before - after, run.SavedBytes);
            // Savings is the integer percentage of the original size: saving 50,000 of 200,000
            // bytes gives 5,000,000 / 200,000 = 25.
            Assert.Equal((before - after) * 100 / before, run.Savings);
            Assert.Equal(before - after, state.AppStatistic.TotalSaving);
            Assert.Equal(before - after, state.TotalSpaceSaved);
            // The run is kept in the settings file.
            Assert.Equal(before - after, FullApplicationState.Load().TotalSpaceSaved);
        }

        [Fact]
        public void AddPhotos_Folder_ExportsOneResizedCopyPerRowAndKeepsTheOriginal()
        {
            // The photo sits two levels down, in trip/day2, and the folder trip is what is handed
            // over.
            var photo = MakePhoto(Path.Combine("trip", "day2"), "a.jpg", 800, 600, 100);
            var original = File.ReadAllBytes(photo);
            var output = Path.Combine(folder, "out");
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            // SaveAsNewFiles with an OutputFolder makes one copy per export row and leaves the
            // original untouched.
            preferences.SaveAsNewFiles = true;
            preferences.OutputFolder = output;
            preferences.ExportOptionsCollection = new[]
            {
                Row(ExportOptionsConstants.ExportOptionsEnum.MaxWidth, "400"),
                Row(ExportOptionsConstants.ExportOptionsEnum.MaxHeight, "150"),
                Row(ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge, "4000"),
                Row(ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge, "300"),
                Row(ExportOptionsConstants.ExportOptionsEnum.MaxWidthAndHeight, "400", "100"),
                Row(ExportOptionsConstants.ExportOptionsEnum.OriginalSize, null)
            }.ToList();

            var result = Run(Path.Combine(folder, "trip"));

            Assert.Equal(original, File.ReadAllBytes(photo));
            Assert.Equal(1, result.Photos);
            // Copies keep the structure from the handed-over folder trip downwards, and each row
            // writes into the subfolder Row named after its mode.
            var copies = Path.Combine(output, "trip", "day2");
            // 800 × 600 at width 400: factor 0.5, so 400 × 300.
            Assert.Equal(new Size(400, 300), SizeOf(Path.Combine(copies, "MaxWidth", "a.jpg")));
            // Height 150: factor 0.25, so 200 × 150.
            Assert.Equal(new Size(200, 150), SizeOf(Path.Combine(copies, "MaxHeight", "a.jpg")));
            // Sizes never grow.
            Assert.Equal(new Size(800, 600), SizeOf(Path.Combine(copies, "MaxLongEdge", "a.jpg")));
            // Short edge 600 down to 300: factor 0.5, so 400 × 300.
            Assert.Equal(new Size(400, 300), SizeOf(Path.Combine(copies, "MaxShortEdge", "a.jpg")));
            // Box 400 × 100: the smaller factor is 100/600 = 1/6, giving 800/6 ≈ 133.3, kept as
            // 133 × 100.
            Assert.Equal(new Size(133, 100), SizeOf(Path.Combine(copies, "MaxWidthAndHeight", "a.jpg")));
            // OriginalSize keeps the dimensions but still optimizes, so the copy is smaller than
            // the original.
            Assert.True(new FileInfo(Path.Combine(copies, "OriginalSize", "a.jpg")).Length < original.Length);
        }

        [Fact]
        public void AddPhotos_ExportBesideTheOriginal_WritesANewNameAndNeverOverwrites()
        {
            var photo = MakePhoto("in", "a.jpg", 300, 200, 100);
            var original = File.ReadAllBytes(photo);
            // a (1).jpg already exists with unrelated content, so the export beside the original
            // must take the next free number.
            File.WriteAllText(Path.Combine(folder, "in", "a (1).jpg"), "someone else's file");
            var preferences = FullApplicationState.CurrentState.YarlsPreferences;
            preferences.SaveAsNewFiles = true;
            preferences.ExportToOriginalFolder = true;

            Run(photo);

            Assert.Equal(original, File.ReadAllBytes(photo));
            Assert.Equal("someone else's file", File.ReadAllText(Path.Combine(folder, "in", "a (1).jpg")));
            // a (2).jpg is the first unused name, and it holds the optimized copy.
            Assert.True(new FileInfo(Path.Combine(folder, "in", "a (2).jpg")).Length < original.Length);
        }

        [Fact]
        public void AddPhotos_ResultNotSmaller_KeepsTheOriginalBytes()
        {
            // Quality 20 is already heavily compressed, so optimizing cannot shrink it and the
            // original bytes stay.
            var photo = MakePhoto("in", "a.jpg", 300, 200, 20);
            var original = File.ReadAllBytes(photo);

            var result = Run(photo);

            Assert.Equal(original, File.ReadAllBytes(photo));
            // The photo still counts as processed, with zero bytes saved.
            Assert.Equal(1, result.Photos);
            Assert.Equal(0, result.SavedBytes);
        }

        [Fact]
        public void AddPhotos_UndecodableJpeg_IsRecordedWithItsReasonAndTheRestGoOn()
        {
            MakePhoto("in", "good.jpg", 400, 300, 100);
            var bad = Path.Combine(folder, "in", "bad.jpg");
            File.WriteAllText(bad, "not a photo");
            // notes.txt has an unsupported extension and is not found at all; bad.jpg is found but
            // cannot be decoded.
            File.WriteAllText(Path.Combine(folder, "in", "notes.txt"), "not supported");
            var photoManager = new PhotoManager();

            var result = Run(photoManager, Path.Combine(folder, "in"));

            // Only the two .jpg files are found.
            Assert.Equal(2, photoManager.FoundCount);
            Assert.Equal(1, result.Photos);
            var error = Assert.Single(result.Errors);
            Assert.Equal(bad, error.FilePath);
            Assert.Equal(ErrorsProcessor.CurrentType.InvalidImageFile, error.Type);
            Assert.Equal(ErrorsProcessor.GetReason(ErrorsProcessor.CurrentType.InvalidImageFile), error.Reason);
            // The error record itself is the only entry of PreprocessedImages, and the run counts
            // it as skipped.
            Assert.Same(error, Assert.Single(photoManager.PreprocessedImages));
            Assert.Equal(1, Assert.Single(FullApplicationState.CurrentState.AppStatistic.StatisticCollection).SkippedCount);
        }

        [Fact]
        public void AddPhotos_PngNamedJpg_IsLeftAsItIsAndRecordedAsInvalid()
        {
            var png = Path.Combine(folder, "in", "a.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(png));
            using (var bitmap = new Bitmap(300, 200))
            {
                // PNG content under a .jpg name: the extension alone must not make it processed.
                bitmap.Save(png, ImageFormat.Png);
            }

            var original = File.ReadAllBytes(png);

            var result = Run(png);

            Assert.Equal(original, File.ReadAllBytes(png));
            Assert.Equal(0, result.Photos);
            Assert.Equal(ErrorsProcessor.CurrentType.InvalidImageFile, Assert.Single(result.Errors).Type);
        }

        [Fact]
        public void AddPhotos_OriginalCantBeReplaced_IsRecordedAndLeavesNoTemporaryFile()
        {
            var photo = MakePhoto("in", "a.jpg", 400, 300, 100);

            ProcessResult result;
            // Held open for reading only, so the photo can be read but not written.
            using (new FileStream(photo, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                result = Run(photo);
            }

            // The failure is recorded against the photo.
            Assert.Equal(photo, Assert.Single(result.Errors).FilePath);
            // Only the original remains in the folder, so no temporary output was left behind.
            Assert.Equal(new[] { photo }, Directory.GetFiles(Path.Combine(folder, "in")));
        }

        [Fact]
        public void StopProcessing_PathsDroppedAfterTheStop_AreOptimizedInARunOfTheirOwn()
        {
            var first = MakePhoto("first", "a.jpg", 800, 600, 100);
            var second = MakePhoto("second", "b.jpg", 800, 600, 100);
            var before = new FileInfo(second).Length;
            var photoManager = new PhotoManager();
            ProcessResult last = null;
            // Two completions are expected: the stopped run and the run started after the stop.
            using (var completed = new CountdownEvent(2))
            {
                photoManager.ProcessingCompleted += result =>
                {
                    last = result;
                    completed.Signal();
                };

                photoManager.AddPhotos(new[] { first }, false);
                // Stopping right after the first drop ends that run; the second drop must start a
                // new one rather than be lost with it.
                photoManager.StopProcessing();
                photoManager.AddPhotos(new[] { second }, false);

                Assert.True(completed.Wait(TimeSpan.FromMinutes(1)));
            }

            // last is the final completion, the second run, with its one photo optimized.
            Assert.Equal(1, last.Photos);
            Assert.True(new FileInfo(second).Length < before);
        }

        [Fact]
        public void AddPhotos_Video_EndsAsNoVideoLicenseThroughTheTranscoder()
        {
            var video = Path.Combine(folder, "clip.mp4");
            File.WriteAllText(video, "video");
            // The transcoder sits in the test output folder; on Unix it needs the execute bit
            // first.
            var transcoder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BMTranscoder-Release.exe");
            Assert.True(File.Exists(transcoder));
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("chmod", "+x \"" + transcoder + "\"").WaitForExit();
            var previousDirectory = Environment.CurrentDirectory;
            // The run happens with the output folder as working folder, restored in finally so
            // later tests are unaffected.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                var result = Run(video);

                Assert.Equal(0, result.Videos);
                var error = Assert.Single(result.Errors);
                // Without a video licence the transcoder path ends as NoVideoLicense, no video is
                // counted and the file is left as written.
                Assert.Equal(ErrorsProcessor.CurrentType.NoVideoLicense, error.Type);
                Assert.Equal(video, error.FilePath);
                Assert.Equal("video", File.ReadAllText(video));
            }
            finally
            {
                Environment.CurrentDirectory = previousDirectory;
            }
        }

        [Fact]
        public void ValuesAndUnits_FollowTheSavings()
        {
            const long gigabyte = 1024L * 1024 * 1024;

            // 1 GiB saved gives a next threshold of 5 GiB; 150 GiB gives 200 GiB.
            Assert.Equal(5 * gigabyte, ValuesHelper.GetNextRatingNagCount(gigabyte));
            Assert.Equal(200 * gigabyte, ValuesHelper.GetNextRatingNagCount(150 * gigabyte));
            // 1.5 GiB shows as a plain number; 512 KiB comes with its unit; 1.2 GiB without a unit
            // has two decimals, and GetDimension supplies GB.
            Assert.Equal("1.5", ValuesHelper.GetSavedGigabytesText(gigabyte * 3 / 2));
            Assert.Equal("512 KB", UnitConvertor.FormatBytes(512 * 1024, true));
            Assert.Equal("1.20", UnitConvertor.FormatBytes(gigabyte * 12 / 10, false));
            Assert.Equal("GB", UnitConvertor.GetDimension(gigabyte * 12 / 10));
        }

        private ProcessResult Run(string path)
        {
            return Run(new PhotoManager(), path);
        }

        private static ProcessResult Run(PhotoManager photoManager, string path)
        {
            ProcessResult result = null;
            using (var completed = new ManualResetEvent(false))
            {
                photoManager.ProcessingCompleted += processResult =>
                {
                    result = processResult;
                    completed.Set();
                };
                // The handler is attached before AddPhotos so a quick run's completion cannot be
                // missed; false is passed as the second argument.
                photoManager.AddPhotos(new[] { path }, false);
                Assert.True(completed.WaitOne(TimeSpan.FromMinutes(2)));
            }

            // Once completion has been reported, the manager must no longer be processing.
            Assert.False(photoManager.IsProcessing);
            return result;
        }

        private static ExportOption Row(ExportOptionsConstants.ExportOptionsEnum type, string value, string additionalValue = null)
        {
            // Name and CustomFolder both take the mode's name, which gives each row its own output
            // subfolder, e.g. MaxWidth.
            return new ExportOption { CurrentType = type, Value = value, AdditionalValue = additionalValue, Name = type.ToString(), CustomFolder = type.ToString() };
        }

        /// <summary>
        /// A photo with enough detail to compress like a real one, saved at the given quality.
        /// </summary>
        private string MakePhoto(string subFolder, string name, int width, int height, long quality)
        {
            var path = Path.Combine(folder, subFolder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A fixed seed draws the same shapes every time, so file sizes repeat between runs.
            var random = new Random(1);
            using (var bitmap = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var parameters = new EncoderParameters(1))
            {
                graphics.Clear(Color.White);
                // One ellipse per 1,500 pixels: 800 × 600 gets 320 ellipses of 66 × 50.
                for (var i = 0; i < width * height / 1500; i++)
                {
                    using (var brush = new SolidBrush(Color.FromArgb(random.Next(256), random.Next(256), random.Next(256))))
                    {
                        graphics.FillEllipse(brush, random.Next(width), random.Next(height), width / 12, height / 12);
                    }
                }

                // Quality is passed as a long to the encoder parameter; the JPEG encoder is picked
                // by its format GUID.
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                bitmap.Save(path, ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid), parameters);
            }

            return path;
        }

        private static Size SizeOf(string path)
        {
            // Disposing the image releases the lock Image.FromFile holds on the file.
            using (var image = Image.FromFile(path))
            {
                return image.Size;
            }
        }
    }
}
