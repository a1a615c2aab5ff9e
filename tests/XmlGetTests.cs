/*
 * Checks that XmlGet.Insert builds paths beneath the root element that Document creates, adding
 * one Column per call. It also checks that a predicate such as [@Name='b/c'] selects the matching
 * parent even though the value holds a slash, so Font lands under the second Column.
 */
using System.Xml;
using Xunit;

namespace EVDEFEN.Tests
{
    public class XmlGetTests
    {
        [Fact]
        public void InsertBuildsPathsUnderRootAndSelectsParentByAttribute()
        {
            XmlDocument doc = EVDEFEN.Xml.XmlGet.Document("Model");
            EVDEFEN.Xml.XmlGet.Insert(doc, "/Date/Font", new[] { "Name" }, new[] { "Arial" });
            EVDEFEN.Xml.XmlGet.Insert(doc, "/Columns/Column", "Name", "a");
            EVDEFEN.Xml.XmlGet.Insert(doc, "/Columns/Column", "Name", "b/c");
            EVDEFEN.Xml.XmlGet.Insert(doc, "/Columns/Column[@Name='b/c']/Font", "Size", "9");
            Assert.Equal("Arial", doc.SelectSingleNode("Model/Date/Font/@Name").Value);
            Assert.Equal(2, doc.SelectNodes("Model/Columns/Column").Count);
            Assert.Equal("9", doc.SelectSingleNode("Model/Columns/Column[2]/Font/@Size").Value);
        }
    }
}
