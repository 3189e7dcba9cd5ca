// Stand-in for the Common.Core library: only the members that ZenraRia calls (see README.md).
// The library's preset engine is not rebuilt: a preset is read, but applies no adjustment.
using System;
using System.Drawing;
using System.IO;

namespace Common.Core.MiplModels
{
    /// <summary>
    /// Хранит слой изображения и применяет к нему пресеты.
    /// </summary>
    public class ProcessorWrapper
    {
        /// <summary>
        /// Изображение слоя, которое выводит ImageExporter.
        /// </summary>
        internal Image Layer { get; set; }

        /// <exception cref="InvalidOperationException">Ядро не инициализировано CoreInit.Init.</exception>
        public ProcessorWrapper()
        {
            if (!CoreInit.IsReady)
            {
                throw new InvalidOperationException("Common.Core is not initialised: call CoreInit.Init first.");
            }
        }

        /// <summary>
        /// Добавляет изображение слоем.
        /// </summary>
        /// <param name="image">Изображение слоя.</param>
        /// <param name="layer">Номер слоя; замена хранит один слой.</param>
        public void AddImageLayer(Image image, int layer)
        {
            Layer = image;
        }

        /// <summary>
        /// Применяет пресет из файла.
        /// </summary>
        /// <param name="presetPath">Файл пресета.</param>
        /// <param name="image">Изображение, к которому применяется пресет.</param>
        /// <param name="layer">Номер слоя; замена его не использует.</param>
        /// <param name="option">Параметр библиотеки; замена его не использует.</param>
        /// <returns>false, если файл пресета не читается.</returns>
        public bool UsePreset(string presetPath, Image image, int layer, bool option)
        {
            try
            {
                File.ReadAllBytes(presetPath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }
    }
}
