using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace ZenraRia
{
    /// <summary>
    /// Класс взаимодействия с ExifTool. Позволяет работать с метаданными файлов из кода.
    /// </summary>
    internal class ExifToolWrapper
    {
        #region [Priv: Vars]

        /// <summary>
        /// These fields hold the state of a single Open call, so one instance must not run two Open
        /// calls at the same time.
        /// </summary>
        private string _stdOut;

        private string _stdErr;

        private ProcessStartInfo _psi;

        private Process _activeProcess;
        #endregion

        #region Pub: Functions

        /// <summary>
        /// Проверяет наличие exiftool.exe
        /// </summary>
        /// <returns>true в случае успешного нахождения фалйа</returns>
        internal bool CheckToolExists()
        {
            string appPath = GetAppPath();
            string result = string.Empty;
            // Without the executable, Open is never tried and the check fails at once.
            if (!File.Exists($"{appPath}/exiftool.exe"))
            {
                return false;
            }
            else
            {
                // A failed launch is swallowed and leaves result empty, so the check returns
                // false.
                try
                {
                    result = Open("-ver ");
                }
                catch { }

                // Any output of four or more characters from "-ver" is taken as proof that the
                // tool runs.
                return result.Length >= 4;

            }
        }

        /// <summary>
        /// Копирует EXIF-данные от одного файла к другому.
        /// </summary>
        /// <param name="sourceFile">Исходный файл, для которого уже есть EXIF.</param>
        /// <param name="targetFile">Файл, которому требуется передать EXIF.Желательно использовать его сразу после сохранения, иначе фотография может быть затерта.</param>
        /// <param name="needToDeleteOriginal">Нужно ли удалить исходный файл.</param>
        /// <returns>true в случае успешной передаче EXIF.</returns>
        internal bool CopyExifData(string sourceFile, string targetFile, bool needToDeleteOriginal)
        {
            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.Append("-tagsfromfile ");
            // All source tags are copied into the EXIF group of the target. The thumbnail and
            // resolution tags are excluded.
            commandBuilder.Append($"\"{sourceFile}\" \"-all:all>exif:all\" --ThumbnailImage --XResolution --YResolution --ResolutionUnit");
            // Orientation is forced to 1, written as a number because of -n, so viewers apply no
            // rotation to the new file.
            commandBuilder.Append(" -exif:Orientation=1 -n ");
            commandBuilder.Append($"\"{targetFile}\"");

            string result = Open(commandBuilder.ToString());

            // Success is judged only by the absence of "Error" in the combined stdout and stderr
            // text.
            if (result.Contains("Error")) { return false; }
            if (needToDeleteOriginal)
            {
                // The "_original" backup that exiftool leaves beside the target is removed here.
                // Its result becomes the result of the whole copy.
                return DeleteOriginal(targetFile);
            }
            return true;
        }

        /// <summary>
        /// Передает EXIF-данные из файла к изображению.
        /// </summary>
        /// <param name="exifFilePath">Файл с EXIF-данными.</param>
        /// <param name="targetImage">Фалй, которому необходимо передать данные.</param>
        /// <returns>true в случае успешного переноса данных. </returns>
        internal bool CopyExifDataFromFile(string exifFilePath, string targetImage)
        {
            if (File.Exists(exifFilePath))
            {
                bool result = CopyExifData(exifFilePath, targetImage, true);
                // The EXIF source file is deleted whether or not the copy succeeded.
                File.Delete(exifFilePath);
                return result;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Удаляет original-файлы, которые заводит exiftool.
        /// </summary>
        /// <param name="targetImage">Изображение, которое необходимо преобразовать</param>
        /// <returns>true в случае успешного удаления.</returns>
        internal bool DeleteOriginal(string targetImage)
        {
            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.Append("-delete_original! ");
            commandBuilder.Append($"\"{targetImage}\"");

            string result = Open(commandBuilder.ToString());
            
            if (result.Contains("Error")) { return false; }
            return true;
        }
        #endregion  
        #region [Priv: Helpers]

        private string GetAppPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        private void Thread_ReadStandardError()
        {
            if (_activeProcess != null)
            {
                _stdErr = _activeProcess.StandardError.ReadToEnd();
            }
        }

        private void Thread_ReadStandardOut()
        {
            if (_activeProcess != null)
            {
                _stdOut = _activeProcess.StandardOutput.ReadToEnd();
            }
        }

        private string Open(string arguments)
        {
            string toolPath = $"{GetAppPath()}/exiftool.exe";

            _psi = new ProcessStartInfo(toolPath, arguments)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            // Each stream is read on its own thread, so a full pipe cannot block exiftool while
            // this thread waits for it to exit.
            Thread errorThread = new Thread(Thread_ReadStandardError);
            Thread standardOutThread = new Thread(Thread_ReadStandardOut);
            _activeProcess = Process.Start(_psi);

            if (_psi.RedirectStandardError)
            {
                errorThread.Start();
            }

            if (_psi.RedirectStandardOutput)
            {
                standardOutThread.Start();
            }

            _activeProcess.WaitForExit();

            // Both readers must finish before _stdOut and _stdErr are read.
            errorThread.Join();
            standardOutThread.Join();
            _activeProcess.Close();

            // Stdout and stderr are joined so that callers can search one string for "Error".
            return _stdOut + _stdErr;
        }
        #endregion  
    }
}
