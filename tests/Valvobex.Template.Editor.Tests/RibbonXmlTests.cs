/*
 * Checks the embedded ribbon XML against the code that serves it. Each test reads the same
 * resource through ReadRibbon. Button, context and toggle ids must match RibbonViewModel members,
 * and the only tab id must equal the string that Current.RibbonActivate loads. Every callback
 * attribute must name a public XMLRibbon method. Removing the developer block must still leave XML
 * that parses.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Valvobex.Template.Editor.ViewModels;
using Xunit;

namespace Valvobex.Template.Editor.Tests
{
    public class RibbonXmlTests
    {
        /// <summary>
        /// If the resource name does not match, GetManifestResourceStream returns null and the
        /// StreamReader constructor throws, which fails every test that reads the ribbon.
        /// </summary>
        private static string ReadRibbon()
        {
            var assembly = typeof(XMLRibbon).Assembly;
            using (var stream = assembly.GetManifestResourceStream("Valvobex.Template.Editor.XMLRibbon.xml"))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Looks up the un-namespaced id attribute on every element and drops elements without one;
        /// for example, prefix "btn" keeps "btnInsertThermalImage" and drops "tgbX".
        /// </summary>
        private static string[] Ids(XDocument doc, string prefix)
        {
            return doc.Descendants().Select(x => (string)x.Attribute("id")).Where(x => x != null && x.StartsWith(prefix)).ToArray();
        }

        /// <summary>
        /// The binder runs btnX/ctxX as the ribbon view model's XCommand and tgbX as its bool X.
        /// </summary>
        [Fact]
        public void EveryButtonAndToggleIdNamesAMemberOfTheRibbonViewModel()
        {
            var doc = XDocument.Parse(ReadRibbon());
            // Each id loses its three-letter prefix. For example, "btnInsertThermalImage" must
            // have an InsertThermalImageCommand property typed exactly ICommand, and "tgbX" must
            // have a bool property X. When a property is missing, ?. yields null, which never
            // equals the type, so the id counts as missing. Ids starting with btnInsertUserTable_
            // are skipped.
            var missing = Ids(doc, "btn").Concat(Ids(doc, "ctx"))
                .Where(x => !x.StartsWith("btnInsertUserTable_"))
                .Where(x => typeof(RibbonViewModel).GetProperty(x.Substring(3) + "Command")?.PropertyType != typeof(ICommand))
                .Concat(Ids(doc, "tgb").Where(x => typeof(RibbonViewModel).GetProperty(x.Substring(3))?.PropertyType != typeof(bool)))
                .ToList();

            Assert.Empty(missing);
            Assert.Contains("grpLicense", Ids(doc, "grp"));
        }

        /// <summary>
        /// Current.RibbonActivate activates the add-in's tab by id once a document is shown; Word refuses an
        /// id its ribbon XML does not hold.
        /// </summary>
        [Fact]
        public void TheTabTheAddInActivatesIsTheRibbonsTab()
        {
            var method = typeof(Current).GetMethod("RibbonActivate", BindingFlags.NonPublic | BindingFlags.Static);
            // Reads the raw IL of RibbonActivate so the tab id it passes can be compared without
            // running it against a live ribbon.
            var il = method.GetMethodBody().GetILAsByteArray();
            // ldstr (0x72) with a user-string token (0x70xxxxxx): the one string the method names.
            var at = Enumerable.Range(0, il.Length - 4).Single(i => il[i] == 0x72 && il[i + 4] == 0x70);
            // The four bytes after the opcode form a little-endian metadata token, and
            // ResolveString turns it back into the literal.
            var activated = method.Module.ResolveString(BitConverter.ToInt32(il, at + 1));

            var tabs = XDocument.Parse(ReadRibbon()).Descendants().Where(x => x.Name.LocalName == "tab").Select(x => (string)x.Attribute("id"));

            // The ribbon must declare exactly one tab, and its id must be that literal.
            Assert.Equal(new[] { activated }, tabs);
        }

        [Fact]
        public void EveryCallbackIsAPublicMethodOfTheRibbon()
        {
            var doc = XDocument.Parse(ReadRibbon());
            // Collects values of attributes whose local name starts with "on" in any case or with
            // "get", then removes duplicates so that shared handlers are checked once.
            var callbacks = doc.Descendants().SelectMany(x => x.Attributes())
                .Where(x => x.Name.LocalName.StartsWith("on", StringComparison.OrdinalIgnoreCase) || x.Name.LocalName.StartsWith("get"))
                .Select(x => x.Value).Distinct().ToList();
            // Only names are compared, so overloads and signatures are not checked here.
            var methods = typeof(XMLRibbon).GetMethods(BindingFlags.Public | BindingFlags.Instance).Select(x => x.Name).ToList();

            Assert.Empty(callbacks.Where(x => !methods.Contains(x)));
            // This guards against an empty callback list passing the check above by default.
            Assert.Contains("OnWordCommandExecuted", callbacks);
        }

        /// <summary>
        /// Outside developer mode GetCustomUI turns the developer block into one comment.
        /// </summary>
        [Fact]
        public void TheDeveloperBlockCommentsOutToValidXml()
        {
            // The begin marker becomes "<!--" and the end marker becomes "-->", so everything
            // between them is one comment; Parse would throw if that produced ill-formed XML.
            var xml = ReadRibbon()
                .Replace("<!--BEGIN DEVELOPER OPTIONS-->", "<!--")
                .Replace("<!--END DEVELOPER OPTIONS-->", "-->");
            var doc = XDocument.Parse(xml);

            Assert.DoesNotContain("btnTestAtlas", Ids(doc, "btn"));
            Assert.Contains("btnInsertThermalImage", Ids(doc, "btn"));
        }
    }
}
