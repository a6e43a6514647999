using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SyvaRa
{
    public static class SaveTools
    {
        /// <summary>
        /// Отобразить диалоговое окно сохранения изображения, полученного методом "ExportControlImageBasic"
        /// </summary>
        /// <param name="control"></param>
        /// <param name="nameFile">Имя файла для сохранения</param>
        /// <param name="quality">Качество сохраняемого изображения</param>
        /// <returns></returns>
        public static async Task ShowSaveControlDialogWindow(Control control, string nameFile, int quality = 500)
        {
            // A null control does nothing: no dialog is shown and no file is written.
            if (control != null)
            {
                // Null when the application does not run with a classic desktop lifetime.
                var mainWindow = (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filters = new List<FileDialogFilter>
    {
        new FileDialogFilter { Name = "Формат PNG (*.png)", Extensions =  { "png" }},
        new FileDialogFilter { Name = "Формат JPEG (*.jpg,*.jpeg)", Extensions =  { "jpg", "jpeg" }},
        new FileDialogFilter { Name = "Формат BMP (*.bmp)", Extensions =  { "bmp" }},
        new FileDialogFilter { Name = "Формат GIF (*.gif)", Extensions =  { "gif" }}
    };
                dialog.Title = "Сохранение";
                dialog.InitialFileName = nameFile;


                // The result is the chosen path, or null when the dialog is cancelled.
                var result = await dialog.ShowAsync(mainWindow);

                // Если путь не null то сохранить его
                if (result != null)
                {
                    // Получить битмап с контрола
                    var bitmap = control.ExportControlImageBasic();

                    //Сохранить
                    using (var fs = new FileStream(result, FileMode.Create))
                    {
                        // The format comes from the first of these extension strings found
                        // anywhere in the path, checked in this order.
                        if (result.Contains(".png"))
                        {
                            SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, quality).SaveTo(fs); ;
                        }
                        else
                        if (result.Contains(".jpg") || result.Contains(".jpeg"))
                        {
                            SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, quality).SaveTo(fs); ;
                        }
                        else
                        if (result.Contains(".bmp"))
                        {
                            // Skia has no BMP encoder, so its PNG is converted by ImageSharp, which comes with NPOI
                            using (var image = SixLabors.ImageSharp.Image.Load(SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, quality).ToArray()))
                                image.Save(fs, new SixLabors.ImageSharp.Formats.Bmp.BmpEncoder());
                        }
                        else if (result.Contains(".gif"))
                        {
                            // Skia has no GIF encoder either
                            using (var image = SixLabors.ImageSharp.Image.Load(SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, quality).ToArray()))
                                image.Save(fs, new SixLabors.ImageSharp.Formats.Gif.GifEncoder());
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Экспорт контрола в битмап
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static SKBitmap ExportControlImageBasic(this Control control)
        {
            // Сохранить реальное контрола
            Size originalDesiredSize = control.DesiredSize;

            // Обновить геометрию
            control.Arrange(new Rect(control.DesiredSize));

            // Bounds now hold the size from the Arrange above, which uses the last measured
            // DesiredSize.
            double with = control.Bounds.Width;
            double height = control.Bounds.Height;

            // Casting truncates, so bounds of 200.7 by 99.4 give a 200 by 99 pixel image.
            int width1 = (int)with;
            int height1 = (int)height;


            // Render to Bitmap
            PixelSize pixelSize = new PixelSize(width1, height1);
            // At 96 DPI one layout unit equals one pixel, so the image matches the control's
            // bounds at scale 1.
            Vector dpi = new Vector(96, 96);
            RenderTargetBitmap bmp = new RenderTargetBitmap(pixelSize, dpi);
            bmp.Render(control);

            // Востановить реальную оболочки контрола
            control.Arrange(new Rect(originalDesiredSize));

            // Перевести в SKBitmap
            MemoryStream ms = new MemoryStream();
            // Save writes PNG data, which Skia then decodes back into a bitmap.
            bmp.Save(ms);
            SKBitmap img = SKBitmap.FromImage(SKImage.FromEncodedData(ms.ToArray()));

            return img;
        }

        /// <summary>
        /// Получить color element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private static IBrush? GetBackground(this Avalonia.StyledElement element)
        {
            // Only Panel and TemplatedControl expose Background here; any other element gives
            // null.
            if (element is Panel)
            {
                return ((Panel)element).Background;
            }
            else if (element is TemplatedControl)
            {
                return ((TemplatedControl)element).Background;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Получить background effective
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private static IBrush? GetBackgroundEffective(this Avalonia.StyledElement? element)
        {
            if (element == null)
            {
                return new SolidColorBrush(Colors.Black);
            }
            else
            {
                // Walks up the parent chain to the first element with a non-null Background. Past
                // the root, black is returned.
                return GetBackground(element) ?? GetBackgroundEffective(element.Parent);
            }
        }

        /// <summary>
        /// Задать background effective
        /// </summary>
        /// <param name="element"></param>
        /// <param name="background"></param>
        /// <exception cref="NotImplementedException"></exception>
        private static void SetBackground(this Avalonia.StyledElement element, IBrush background)
        {
            // Accepts only Panel and TemplatedControl; any other element type throws.
            if (element is Panel)
            {
                ((Panel)element).Background = background;
            }
            else if (element is TemplatedControl)
            {
                ((TemplatedControl)element).Background = background;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

            /// <summary>
        /// Writes the dock layout of the manager to the file, creating its folder.
        /// </summary>
        public static void SaveDock(Zenlavo.AvaloniaUI.Controls.Docking.DockManager dockManager, string path)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            using var stream = File.Create(path);
            dockManager.SaveLayout(stream);
        }

        /// <summary>
        /// Restores the dock layout saved by SaveDock; without the file the layout stays as built.
        /// </summary>
        public static void LoadDock(Zenlavo.AvaloniaUI.Controls.Docking.DockManager dockManager, string path)
        {
            if (!File.Exists(path)) return;
            using var stream = File.OpenRead(path);
            dockManager.RestoreLayout(stream);
        }
    }
}
