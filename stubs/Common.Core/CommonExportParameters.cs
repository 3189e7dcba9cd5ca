// Stand-in for the Common.Core library: only the members that ZenraRia calls (see README.md).
using Common.Core.Enums;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Параметры экспорта изображения.
    /// </summary>
    public class CommonExportParameters
    {
        public ExportFileTypeEnum Ext { get; set; }

        public ExportCompressionTypeEnum Compression { get; set; }

        public ColorProfileEnum Profile { get; set; }

        /// <summary>
        /// Качество JPEG, от 0 до 100.
        /// </summary>
        public int Quality { get; set; }

        /// <summary>
        /// Путь сохраняемого файла.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Путь исходного файла.
        /// </summary>
        public string OriginalFileName { get; set; }
    }
}
