/*
 * The start: the page that App's StartupUri names is a resource of the built program.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using IXRORA;
using Xunit;

namespace Tests.IXRORA
{
    public class StartTests
    {
        [Fact]
        public void StartupUriNamesACompiledPage()
        {
            var program = typeof(Wrapper).Assembly;
            string appXaml = Path.Combine(Path.GetDirectoryName(program.Location), "..", "..", "..", "..", "IXRORA", "App.xaml");
            string startupUri = XDocument.Load(appXaml).Root.Attribute("StartupUri").Value;
            // WPF resolves it against the application root and looks up the compiled page in lower case.
            string page = new Uri(new Uri("http://application/"), startupUri).AbsolutePath.TrimStart('/').ToLowerInvariant();
            string resource = Path.ChangeExtension(page, ".baml");

            using (var reader = new ResourceReader(program.GetManifestResourceStream("IXRORA.g.resources")))
            {
                Assert.Contains(resource, reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key));
            }
        }
    }
}
