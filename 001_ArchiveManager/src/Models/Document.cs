/*
 * Wraps one file or directory path and reads its name, size, last write time and, for files, a
 * category taken from the extension. The other members build on that category and path: a
 * thumbnail (a packaged icon for PDFs, otherwise the Windows shell thumbnail), a fully loaded
 * bitmap for images, a centred A4 PDF page per image, and re-encoding an image into another
 * format. Export depends on GetRawImage, which gives null for anything that is not an image. For a
 * directory the constructor sets no category, so Folder and Binder set it after the base
 * constructor runs.
 */
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ArchiveManager.Models
{
    public class Document
    {
        public string DisplayName { get; set; }

        public DateTime ModifiedTime { get; set; }

        public string FilePath { get; set; }

        public long FileSize { get; set; }

        public DocumentCategory Category { get; set; }

        public Document(string filePath)
        {
            FilePath = filePath;
            DisplayName = Path.GetFileName(filePath);
            FileInfo file = new FileInfo(filePath);
            // Directories get size 0 and skip extension parsing, while ModifiedTime below is still
            // read for both.
            if (file.Attributes.HasFlag(FileAttributes.Directory))
                FileSize = 0;
            else
            {
                FileSize = file.Length;
                // A file with no extension is Others, since Substring(1) would have nothing to
                // read.
                Category = DocumentCategory.Others;
                if (file.Extension != "")
                {
                    // The extension is matched case-insensitively, so "Scan.JpG" gives "JPG" and
                    // becomes Image; ".jpeg" or ".tiff" reach the default case and become Others.
                    string ext = file.Extension.Substring(1).ToUpper();
                    switch (ext)
                    {
                        case "JPG":
                        case "PNG":
                        case "BMP":
                        case "TIF":
                        case "GIF":
                            Category = DocumentCategory.Image;
                            break;
                        case "WMV":
                        case "MP4":
                            Category = DocumentCategory.Video;
                            break;
                        case "PDF":
                            Category = DocumentCategory.PDF;
                            break;
                        default:
                            Category = DocumentCategory.Others;
                            break;
                    }
                }
            }
            ModifiedTime = file.LastWriteTime;
        }

        public virtual ImageSource GetThumbnail()
        {
            // PDF detection uses the extension again, compared in lower case, rather than
            // Category.
            string ext = Path.GetExtension(FilePath).ToLower();

            if (ext == ".pdf")
            {
                // A relative pack URI, resolved against the ArchiveManager assembly's resources.
                return new BitmapImage(new Uri("/ArchiveManager;component/Images/pdf_icon.png", UriKind.Relative));
            }
            else
            {
                try
                {
                    // Any shell failure lands in the empty catch below, so callers get null
                    // instead of an exception.
                    using (var shell = Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(FilePath))
                    {
                        shell.Thumbnail.FormatOption = Microsoft.WindowsAPICodePack.Shell.ShellThumbnailFormatOption.Default;
                        return shell.Thumbnail.MediumBitmapSource;
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        public BitmapImage GetRawImage()
        {
            if (Category == DocumentCategory.Image)
            {
                try
                {
                    BitmapImage result = new BitmapImage();
                    result.BeginInit();
                    // OnLoad decodes the whole file during EndInit, so the bitmap does not keep
                    // the file open afterwards.
                    result.CacheOption = BitmapCacheOption.OnLoad;
                    result.UriSource = new Uri(FilePath, UriKind.Absolute);
                    result.EndInit();
                    return result;
                }
                catch { }
            }
            return null;
        }

        public virtual void WriteToPdf(PdfDocument pdf)
        {
            // Non-image documents add no page at all.
            if (Category != DocumentCategory.Image)
                return;
            PdfPage page = pdf.AddPage();
            page.Size = PdfSharp.PageSize.A4;
            // The System.Drawing image supplies only the pixel dimensions; the XImage is what gets
            // drawn.
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(FilePath))
            using (XImage xImage = XImage.FromFile(FilePath))
            using (XGraphics graphics = XGraphics.FromPdfPage(page))
            {
                double width, height;
                // Pixels are compared with points one-for-one. On A4 (595 by 842 points) a 400x300
                // image stays at 400x300, but 600x300 fails the test because both sides must be
                // smaller.
                if (image.Width < page.Width.Point && image.Height < page.Height.Point)
                {
                    width = image.Width;
                    height = image.Height;
                }
                else
                {
                    // Scaling keeps the aspect ratio: 3000x2000 has ratio 1.5, 595/1.5 ≈ 397 <
                    // 842, so it is drawn 595x397; 1000x3000 has ratio 0.33, 595/0.33 ≈ 1785 ≥
                    // 842, so it is drawn about 281x842.
                    double ratio = (double)image.Width / image.Height;
                    if (page.Width.Point / ratio < page.Height.Point)
                    {
                        width = page.Width.Point;
                        height = width / ratio;
                    }
                    else
                    {
                        width = page.Height.Point * ratio;
                        height = page.Height.Point;
                    }
                }
                // Offsets centre the image and are cut to whole points, e.g. (842-397)/2 = 222.
                graphics.DrawImage(xImage,
                    new XRect(
                        (int)((page.Width.Point - width) / 2),
                        (int)((page.Height.Point - height) / 2),
                        (int)width,
                        (int)height));
            }
        }

        public void Export(string targetFile)
        {
            // Nothing is written for non-images or images that fail to load.
            var image = GetRawImage();
            if (image == null)
                return;
            // The target is created after the extension check, so an unsupported extension leaves
            // an existing target as it is.
            {
                BitmapEncoder encoder;
                // The target's extension alone picks the encoder; ".gif" and any other extension
                // return without writing.
                switch (Path.GetExtension(targetFile).ToLower())
                {
                    case ".jpg":
                        encoder = new JpegBitmapEncoder();
                        break;
                    case ".png":
                        encoder = new PngBitmapEncoder();
                        break;
                    case ".tif":
                        encoder = new TiffBitmapEncoder();
                        break;
                    case ".bmp":
                        encoder = new BmpBitmapEncoder();
                        break;
                    default:
                        return;
                }
                encoder.Frames.Add(BitmapFrame.Create(image));
                // FileMode.Create overwrites an existing target file.
                using (FileStream fs = new FileStream(targetFile, FileMode.Create))
                    encoder.Save(fs);
            }
        }
    }
}
