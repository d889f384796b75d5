/*
 * Tests WordPackageContainer against a real .docx. Each test builds the file on disk with the Open
 * XML SDK, opens it as an InMemoryDocument and wraps it in a VSTO object. Items of Kind Container
 * are written to the document, so a fresh container can read them back. Other kinds are kept only
 * in the writing instance's memory. Reads match ids case-insensitively and report the item's state
 * with Kind Merge or Memory.
 */
using System;
using System.IO;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels;
using Xunit;
using WordDocument = Microsoft.Office.Interop.Word.Document;

namespace Valvobex.Template.Editor.Tests
{
    public class WordPackageContainerTests : IDisposable
    {
        private readonly string path;
        private readonly WordDocument wordDoc;

        public WordPackageContainerTests()
        {
            // A GUID in "N" format gives each test instance its own file name, so runs do not
            // collide in the temp folder.
            path = Path.Combine(Path.GetTempPath(), "wpc_" + Guid.NewGuid().ToString("N") + ".docx");
            // The using block disposes the package, so the file is written out and closed before
            // InMemoryDocument opens the path.
            using (var docx = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = docx.AddMainDocumentPart();
                main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new Body(new Paragraph(new Run(new Text("report")))));
            }
            wordDoc = new InMemoryDocument(path);
        }

        public void Dispose()
        {
            File.Delete(path);
        }

        /// <summary>
        /// Each call builds a new view model and container over the same document, so a second
        /// container holds none of the first one's in-memory items.
        /// </summary>
        private WordPackageContainer NewContainer()
        {
            var vstoDoc = new ApplicationFactory().GetVstoObject(wordDoc);
            return new WordPackageContainer(new DocumentViewModel(vstoDoc, "doc1"));
        }

        /// <summary>
        /// Read copies the item into the given stream and returns its state; this helper returns
        /// the copied bytes and passes the state out.
        /// </summary>
        private static byte[] ReadBytes(WordPackageContainer container, string id, out FileState state)
        {
            using (var ms = new MemoryStream())
            {
                state = container.Read(id, ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void AContainerItemIsKeptInTheDocumentsVariablesAndReadBackByANewContainer()
        {
            var content = Encoding.UTF8.GetBytes("{\"state\":1}");
            var file = new FileState { Id = "report.json", Kind = FileStateKind.Container, FileStateTimeUtc = DateTime.UtcNow };
            Assert.True(NewContainer().Write(file, new MemoryStream(content)));

            FileState state;
            // The id is written as "report.json" and read as "REPORT.JSON" through a fresh
            // container, which shows both case-insensitive lookup and that the item is stored in
            // the document. The state read back reports Merge, not the Container kind that was
            // written.
            var read = ReadBytes(NewContainer(), "REPORT.JSON", out state);

            Assert.NotNull(state);
            Assert.Equal(FileStateKind.Merge, state.Kind);
            Assert.Equal(content, read);
        }

        [Fact]
        public void OtherItemsStayInMemoryUntilRemoved()
        {
            var container = NewContainer();
            var file = new FileState { Id = "Preview.png", Kind = FileStateKind.Proxy, FileStateTimeUtc = DateTime.UtcNow };
            // A Proxy item is answered from memory: the same container reports Kind Memory, while
            // a new container's one-argument Read returns null.
            container.Write(file, new MemoryStream(new byte[] { 1, 2, 3 }));

            FileState state;
            Assert.Equal(new byte[] { 1, 2, 3 }, ReadBytes(container, "preview.png", out state));
            Assert.Equal(FileStateKind.Memory, state.Kind);
            Assert.Null(NewContainer().Read("preview.png"));

            // Remove takes the state returned by Read; afterwards even the writing container finds
            // nothing.
            Assert.True(container.Remove(state));
            Assert.Null(container.Read("preview.png"));
        }

        [Fact]
        public void TheNewestOfMemoryAndDocumentWins()
        {
            var container = NewContainer();
            // The same id is written twice: a Memory item dated five minutes earlier with byte 1,
            // then a Container item dated now with byte 2. The read returns 2, the newer one,
            // reported as Merge.
            container.Write(new FileState { Id = "a.json", Kind = FileStateKind.Memory, FileStateTimeUtc = DateTime.UtcNow.AddMinutes(-5) }, new MemoryStream(new byte[] { 1 }));
            container.Write(new FileState { Id = "a.json", Kind = FileStateKind.Container, FileStateTimeUtc = DateTime.UtcNow }, new MemoryStream(new byte[] { 2 }));

            FileState state;
            Assert.Equal(new byte[] { 2 }, ReadBytes(container, "a.json", out state));
            Assert.Equal(FileStateKind.Merge, state.Kind);
        }
    }
}
