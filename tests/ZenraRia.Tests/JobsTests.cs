/*
 * Runs the program's export and EXIF-copy paths against real JPEG files in a fresh temporary
 * folder, using the exiftool command both to tag source images and to read tags back. xUnit builds
 * a new instance per test, so the constructor and Dispose wrap every test with CoreInit.Init and
 * TearDown and with creating and deleting that folder. Tags are compared as one pipe-joined string
 * of Make, Model, DateTimeOriginal and Orientation. Some tests briefly rename a file in the
 * program's output folder to force the failure paths.
 */
using Common.Core;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

// The tests move exiftool.exe and Data/ out of the shared output folder, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenraRia.Tests
{
    /// <summary>
    /// Проверяет экспорт и перенос EXIF так, как их соединяет программа.
    /// </summary>
    public class JobsTests : IDisposable
    {
        /// <summary>
        /// Expected result of ReadTags for a file made by CreateTaggedJpeg, in the same tag order;
        /// Orientation appears as the number 6 because ReadTags passes -n.
        /// </summary>
        private const string SourceTags = "Zen|R1|2026:01:02 03:04:05|1";

        /// <summary>
        /// A GUID-named subfolder of the temp path, so each test instance gets its own file names.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public JobsTests()
        {
            Directory.CreateDirectory(_folder);
            CoreInit.Init();
        }

        public void Dispose()
        {
            CoreInit.TearDown();
            Directory.Delete(_folder, true);
        }

        #region Tests

        [Fact]
        public void ExportImage_WritesJpegOfSourceSizeWithSourceExif()
        {
            string source = CreateTaggedJpeg("source.jpg");
            string target = Path.Combine(_folder, "result.jpg");

            Assert.True(new ExportModel().ExportImage(source, target));

            using (Image image = Image.FromFile(target))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                // 40 by 30 is what CreateJpeg draws, so this checks that the export kept the
                // source dimensions.
                Assert.Equal(new Size(40, 30), image.Size);
            }
            Assert.Equal(SourceTags, ReadTags(target));
            // Exiftool leaves a backup with the _original suffix unless told otherwise; checking
            // for that file shows that the copy left no backup behind.
            Assert.False(File.Exists(target + "_original"));
        }

        [Fact]
        public void ExportImage_ReturnsFalseWithoutPresetOrTargetFolder()
        {
            string source = CreateJpeg("source.jpg");
            string target = Path.Combine(_folder, "result.jpg");

            // With the preset file renamed, ExportImage must return false and write no target.
            bool exported = WithFileMovedAway(Path.Combine("Data", "PresetJpg.dat"),
                () => new ExportModel().ExportImage(source, target));

            Assert.False(exported);
            Assert.False(File.Exists(target));
            // A target inside a folder that does not exist must also return false.
            Assert.False(new ExportModel().ExportImage(source, Path.Combine(_folder, "missing", "result.jpg")));
        }

        [Fact]
        public void ExportImage_WithoutExifTool_ExportsWithoutExif()
        {
            string target = Path.Combine(_folder, "result.jpg");

            bool exported = WithFileMovedAway("exiftool.exe",
                () => new ExportModel().ExportImage(CreateTaggedJpeg("source.jpg"), target));

            Assert.True(exported);
            // The export still succeeds without the program's exiftool.exe, but every tag reads as
            // a dash, so no EXIF reached the target.
            Assert.Equal("-|-|-|-", ReadTags(target));
        }

        [Fact]
        public void CopyExifDataFromFile_CopiesTagsAndDeletesSideFile()
        {
            string sideFile = CreateTaggedJpeg("side.jpg");
            string target = CreateJpeg("target.jpg");

            Assert.True(new ExifToolWrapper().CopyExifDataFromFile(sideFile, target));

            Assert.Equal(SourceTags, ReadTags(target));
            // The side file is consumed: the copy deletes it after taking its tags.
            Assert.False(File.Exists(sideFile));
            Assert.False(File.Exists(target + "_original"));
        }

        [Fact]
        public void CopyExif_ReturnsFalseWhenAFileIsMissing()
        {
            ExifToolWrapper exifToolWrapper = new ExifToolWrapper();
            string image = CreateTaggedJpeg("image.jpg");
            string missing = Path.Combine(_folder, "missing.jpg");

            Assert.False(exifToolWrapper.CopyExifDataFromFile(missing, image));
            // Both directions are checked, so a missing source and a missing target each return
            // false.
            Assert.False(exifToolWrapper.CopyExifData(image, missing, true));
        }

        #endregion

        #region Helpers

        private string CreateJpeg(string name)
        {
            string path = Path.Combine(_folder, name);
            using (Bitmap bitmap = new Bitmap(40, 30))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.SteelBlue);
                }
                bitmap.Save(path, ImageFormat.Jpeg);
            }
            return path;
        }

        private string CreateTaggedJpeg(string name)
        {
            string path = CreateJpeg(name);
            // -overwrite_original stops exiftool from writing a backup file, and Orientation#=
            // writes the raw number instead of a text value.
            RunExifTool($"-overwrite_original -Make=Zen -Model=R1 \"-DateTimeOriginal=2026:01:02 03:04:05\" -Orientation#=6 \"{path}\"");
            return path;
        }

        /// <summary>
        /// Читает Make, Model, DateTimeOriginal и Orientation; отсутствующий тег дает "-".
        /// </summary>
        private static string ReadTags(string path)
        {
            // -s3 prints bare values one per line, -f prints a dash for any absent tag, and -n
            // keeps values numeric; empty lines are then dropped before joining with pipes.
            string output = RunExifTool($"-s3 -f -n -Make -Model -DateTimeOriginal -Orientation \"{path}\"");
            return string.Join("|", output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static string RunExifTool(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("exiftool", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(startInfo))
            {
                // The output is read to the end before WaitForExit, so a full output pipe cannot
                // stall the child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Выполняет действие, пока файл из папки программы убран, и возвращает файл на место.
        /// </summary>
        private static bool WithFileMovedAway(string relativePath, Func<bool> action)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath);
            // The .away rename is undone in the finally block even if the action throws, so later
            // tests find the program folder intact.
            File.Move(path, path + ".away");
            try
            {
                return action();
            }
            finally
            {
                File.Move(path + ".away", path);
            }
        }

        #endregion
    }
}
