// Stand-in for the Common.Core library: only the members that ZenraRia calls (see README.md).
namespace Common.Core.Enums
{
    /// <summary>
    /// Формат сохраняемого файла.
    /// </summary>
    public enum ExportFileTypeEnum
    {
        Jpeg
    }

    /// <summary>
    /// Сжатие сохраняемого файла.
    /// </summary>
    public enum ExportCompressionTypeEnum
    {
        None
    }

    /// <summary>
    /// Цветовой профиль сохраняемого файла.
    /// </summary>
    public enum ColorProfileEnum
    {
        None
    }
}
