// Stand-in for the Common.Core library: only the members that ZenraRia calls (see README.md).
namespace Common.Core
{
    /// <summary>
    /// Инициализирует и освобождает ядро библиотеки.
    /// </summary>
    public static class CoreInit
    {
        /// <summary>
        /// true, пока ядро инициализировано.
        /// </summary>
        internal static bool IsReady { get; private set; }

        /// <summary>
        /// Готовит ядро к работе.
        /// </summary>
        public static void Init()
        {
            IsReady = true;
        }

        /// <summary>
        /// Освобождает ядро.
        /// </summary>
        public static void TearDown()
        {
            IsReady = false;
        }
    }
}
