// Stand-in for the Common.Core library: only the members that ZenraRia calls (see README.md).
using System.Drawing;
using System.IO;

namespace Common.Core.MiplModels
{
    /// <summary>
    /// Загружает изображение из файла.
    /// </summary>
    public class ImageLoader
    {
        private readonly string _path;

        /// <summary>
        /// Загруженное изображение; null до вызова LoadImage.
        /// </summary>
        public Image Image { get; private set; }

        /// <param name="path">Путь к файлу изображения.</param>
        /// <param name="firstOption">Параметр библиотеки; замена его не использует.</param>
        /// <param name="secondOption">Параметр библиотеки; замена его не использует.</param>
        public ImageLoader(string path, bool firstOption, bool secondOption)
        {
            _path = path;
        }

        /// <summary>
        /// Читает размер изображения в пикселях, не загружая его.
        /// </summary>
        public Size GetOriginalSize()
        {
            using (FileStream stream = File.OpenRead(_path))
            using (Image image = Image.FromStream(stream, false, false))
            {
                return image.Size;
            }
        }

        /// <summary>
        /// Загружает изображение в Image.
        /// </summary>
        public void LoadImage()
        {
            Image = Image.FromFile(_path);
        }
    }
}
