using Common.Core;
using System.Windows;

namespace ZenraRia
{
    /// <summary>
    /// Описывает логику взаимодействия для App.xaml.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Выполняет экспорт изображения при запуске.
        /// </summary>
        /// <param name="e">Придет в event-handler</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            System.Console.WriteLine($"EXPORT STARTED {System.DateTime.Now}");
            System.Console.WriteLine($"INIT STARTED {System.DateTime.Now}");
            // Common.Core must be initialised before ExportModel is built, since the export uses
            // its loader, processor and exporter; OnExit releases it.
            CoreInit.Init();
            System.Console.WriteLine($"INIT FINISHED {System.DateTime.Now}");
            //получить файл и месторасположение.
            ExportModel exportModel = new ExportModel();
            //записать в параметры файл и месторасположение.
            exportModel.ExportImage(@"C:\Users\jdoe\Desktop\SDIM1832.jpg", @"C:\Users\jdoe\Desktop\result.jpg");
            // Shutdown raises Exit, so OnExit tears the core down once the export has returned.
            Current.Shutdown();
            System.Console.WriteLine($"EXPORT FINISHED {System.DateTime.Now}");
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            // Paired with CoreInit.Init in OnStartup.
            CoreInit.TearDown();
        }

    }
}
