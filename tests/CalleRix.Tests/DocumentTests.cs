/*
 * Writes images and other files into a PdfSharp document and checks four things: where each page's
 * image is placed, how a file is categorized, the displayed size, and the order in which a folder
 * adds its images.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ArchiveManager.Models;
using ArchiveManager.ViewModels;
using PdfSharp.Pdf;
using Xunit;

namespace CalleRix.Tests
{
    public class DocumentTests
    {
        /// <summary>
        /// The drawn size and offset of each page's image, read from its content stream.
        /// </summary>
        private static string[] Placements(PdfDocument pdf) =>
            pdf.Pages.Cast<PdfPage>().Select(page =>
            {
                // Reads each page's first content stream raw; the regex takes the four numbers of
                // the cm matrix before /I0 is drawn: width, height, x offset and y offset.
                string content = Encoding.ASCII.GetString(page.Contents.Elements.GetDictionary(0).Stream.UnfilteredValue);
                Match m = Regex.Match(content, @"q (\S+) 0 0 (\S+) (\S+) (\S+) cm /I0 Do");
                return string.Join(" ", m.Groups.Cast<Group>().Skip(1).Select(g => g.Value));
            }).ToArray();

        [Fact]
        public void ImagesAreScaledToFitTheA4PageOrKeptAtTheirSize()
        {
            using var t = new TempTree();
            using var pdf = new PdfDocument();

            new Document(t.Jpeg("large.jpg", 1200, 600)).WriteToPdf(pdf);
            new Document(t.Jpeg("small.jpg", 100, 50)).WriteToPdf(pdf);
            new Document(t.File("notes.txt")).WriteToPdf(pdf);

            // The 1200×600 image is scaled to the 595-point page width, giving height 297 and
            // offset 273, which centers it on the 842-point page. The 100×50 image keeps its size
            // and is centered at 247, 396. The text file adds no page.
            Assert.Equal(new[] { "595 297 0 273", "100 50 247 396" }, Placements(pdf));
        }

        [Fact]
        public void FileWithoutExtensionIsOthersAndAddsNoPage()
        {
            using var t = new TempTree();
            using var pdf = new PdfDocument();
            var readme = new Document(t.File("README"));

            readme.WriteToPdf(pdf);

            Assert.Equal(DocumentCategory.Others, readme.Category);
            Assert.Empty(Placements(pdf));
        }

        [Fact]
        public void SizeShowsOneDecimal()
        {
            using var t = new TempTree();

            var document = new DocumentViewModel(new Document(t.File("data.bin", new string('x', 1536))));

            // 1536 bytes is 1536 / 1024 = 1.5 KB.
            Assert.Equal("1.5KB", document.DisplaySize);
        }

        [Fact]
        public void FolderAddsItsJpegsThenItsSubFolders()
        {
            using var t = new TempTree();
            t.Jpeg("sub/deep.jpg", 300, 30);
            t.Jpeg("top.jpg", 100, 10);
            t.Jpeg("skipped.png", 200, 20);
            using var pdf = new PdfDocument();

            new Folder(t.Root).WriteToPdf(pdf);

            // Only the first number, the width, is compared. top.jpg (100) comes before
            // sub/deep.jpg (300), and the PNG adds no page.
            Assert.Equal(new[] { "100", "300" }, Placements(pdf).Select(x => x.Split(' ')[0]));
        }
    }
}
