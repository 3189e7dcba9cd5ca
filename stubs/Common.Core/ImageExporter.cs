// Stand-in for the Common.Core library: only the members that ZenraRia calls (see README.md).
using Common.Core.DataModels;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Common.Core.MiplModels
{
    /// <summary>
    /// Сохраняет слой процессора в файл.
    /// </summary>
    public class ImageExporter : IDisposable
    {
        private readonly ProcessorWrapper _processor;

        public ImageExporter(ProcessorWrapper processor)
        {
            _processor = processor;
        }

        /// <summary>
        /// Выводит слой в заданном размере и сохраняет его в JPEG с качеством из параметров.
        /// </summary>
        /// <param name="parameters">Параметры экспорта; путь берется из FileName.</param>
        /// <param name="size">Размер сохраняемого изображения.</param>
        public void Export(CommonExportParameters parameters, Size size)
        {
            ImageCodecInfo jpegCodec = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);

            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            using (EncoderParameters encoderParameters = new EncoderParameters(1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.DrawImage(_processor.Layer, 0, 0, size.Width, size.Height);
                }

                encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)parameters.Quality);
                bitmap.Save(parameters.FileName, jpegCodec, encoderParameters);
            }
        }

        /// <summary>
        /// Освобождает изображение слоя.
        /// </summary>
        public void Dispose()
        {
            _processor.Layer?.Dispose();
            _processor.Layer = null;
        }
    }
}
