using Common.Core;
using Common.Core.DataModels;
using Common.Core.Enums;
using Common.Core.MiplModels;
using System;
using System.Drawing;
using System.IO;

namespace ZenraRia
{
    /// <summary>
    /// Выполняет экспорт файла и присваивает ему EXIF.
    /// </summary>
    internal class ExportModel
    {
        private readonly ExifToolWrapper _exifToolWrapper;
        /// <summary>
        /// This one parameter object is reused, and each export overwrites its file names.
        /// </summary>
        private readonly CommonExportParameters _exportParams;

        internal ExportModel()
        {
            _exifToolWrapper = new ExifToolWrapper();
            _exportParams = CreateExportParameters();
        }

        /// <summary>
        /// Проводит экспорт файла в изображение и присоединяет к нему EXIF, полученный из исходного файла.
        /// </summary>
        /// <param name="imagePath">Пусть к файлу-исходнику.</param>
        /// <param name="enhancedPath">Путь и название для сохраняемго файла.</param>
        /// <returns>true в случае успешного экспорта.</returns>
        internal bool ExportImage(string imagePath, string enhancedPath)
        {            
            ProcessorWrapper processor = new ProcessorWrapper();           

            ImageLoader imageLoader = new ImageLoader(imagePath, true, false);
            // The original size is read before LoadImage and passed to Export.
            Size originalSize = imageLoader.GetOriginalSize();
            imageLoader.LoadImage();
            processor.AddImageLayer(imageLoader.Image, 1);

            string layersPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PresetJpg.dat");

            // If the preset fails, the method returns false and nothing is written.
            if (!processor.UsePreset(layersPath, imageLoader.Image, 2, false))
            {
                return false;
            }

            try
            {
                using (ImageExporter exporter = new ImageExporter(processor))
                {
                    _exportParams.FileName = enhancedPath;
                    _exportParams.OriginalFileName = imagePath;
                    exporter.Export(_exportParams, originalSize);
                    // Metadata is copied straight after saving and inside the using block. Any
                    // exception from the export or the copy makes the method return false.
                    SetExifToImage(imagePath, enhancedPath);
                }
            }
            catch 
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Создает параметры для экспорта.
        /// </summary>
        /// <returns> Параметры для экспорта JPEG-файла.</returns>
        private CommonExportParameters CreateExportParameters()
        {
            return new CommonExportParameters
            {
                Ext = ExportFileTypeEnum.Jpeg,
                Compression = ExportCompressionTypeEnum.None,
                Profile = ColorProfileEnum.None,
                Quality = 100
            };
        }

        /// <summary>
        /// Передает данные для EXIF-а.
        /// </summary>
        /// <param name="sourcePath">Файл, у которого есть EXIF.</param>
        /// <param name="targetPath">Файл, которому необходимо передать EXIF.</param>
        private void SetExifToImage(string sourcePath, string targetPath)
        {
            if (!_exifToolWrapper.CheckToolExists())
            {
                // If exiftool is missing, the export still counts as a success, but the file has
                // no copied metadata.
                return;
            }

            _exifToolWrapper.CopyExifData(sourcePath, targetPath, true);
        }
    }
}
