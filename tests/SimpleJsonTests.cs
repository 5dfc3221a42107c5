/*
 * Pins down the SimpleJSON behaviour the game relies on: parsing and its errors, escapes,
 * culture-independent numbers, loose booleans, placeholder nodes for missing items, removal, and
 * the text and binary output forms. All values are stored as strings, so numbers and booleans are
 * read back through the As* accessors.
 */
using System;
using System.Globalization;
using System.IO;
using SimpleJSON;
using Xunit;

public class SimpleJsonTests
{
    [Fact]
    public void ParsesObjectsArraysAndNesting()
    {
        // Whitespace around tokens is allowed, and the empty string is a valid key.
        JSONNode n = JSON.Parse(" {\"a\" : \"x\", \"b\":{\"c\":[1, {\"d\":\"y\"}, [], {}]}, \"\":\"e\"} ");
        Assert.IsType<JSONClass>(n);
        Assert.Equal(3, n.Count);
        Assert.Equal("x", n["a"].Value);
        Assert.Equal("e", n[""].Value);
        JSONNode c = n["b"]["c"];
        Assert.IsType<JSONArray>(c);
        Assert.Equal(4, c.Count);
        // Numbers are kept as their text, so element 0 reads as "1".
        Assert.Equal("1", c[0].Value);
        Assert.Equal("y", (string)c[1]["d"]);
        Assert.Equal(0, c[2].Count);
        Assert.IsType<JSONClass>(c[3]);
        Assert.Equal("x", JSONNode.Parse("\"x\"").Value);
        // Input that is only whitespace parses to null rather than throwing.
        Assert.Null(JSON.Parse("  "));
    }

    [Theory]
    [InlineData("{\"a\":}")]
    [InlineData("[1,")]
    [InlineData("[1 2]")]
    [InlineData("tru")]
    [InlineData("\"abc")]
    [InlineData("{\"a\":1} x")]
    [InlineData("\"\\u12\"")]
    public void RejectsMalformedJson(string text)
    {
        Assert.Throws<FormatException>(() => JSON.Parse(text));
    }

    [Fact]
    public void HandlesEscapes()
    {
        string raw = "q\"b\\s/n\nr\rt\tb\bf\f";
        JSONNode n = JSON.Parse("\"q\\\"b\\\\s\\/n\\nr\\rt\\tb\\bf\\f\"");
        Assert.Equal(raw, n.Value);
        // Escaped surrogate halves join into one character outside the basic plane.
        Assert.Equal("A\u00e9\ud83d\ude00", JSON.Parse("\"\\u0041\\u00E9\\ud83d\\ude00\"").Value);
        // Escape leaves '/' alone, even though the parser accepts "\/" on input.
        Assert.Equal("q\\\"b\\\\s/n\\nr\\rt\\tb\\bf\\f", JSONNode.Escape(raw));
        Assert.Equal("\\u0001", JSONNode.Escape("\u0001"));

        JSONNode obj = JSON.Parse("{}");
        // Keys are escaped too, so a key holding a quote and a newline survives writing and
        // parsing back.
        obj["k\"\n"] = raw + "\u0001";
        JSONNode back = JSON.Parse(obj.ToString());
        Assert.Equal(raw + "\u0001", back["k\"\n"].Value);
    }

    [Fact]
    public void ReadsNumbersWithInvariantCulture()
    {
        CultureInfo old = CultureInfo.CurrentCulture;
        // de-DE uses ',' as its decimal separator, so reading "2.5" through the current culture
        // would give the wrong value; the results below show that the invariant culture is used.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            JSONNode n = JSON.Parse("{\"i\":5,\"s\":\"5\",\"f\":-1.5e1,\"g\":\"2.5\",\"bad\":\"x\"}");
            Assert.Equal(5, n["i"].AsInt);
            Assert.Equal(5, n["s"].AsInt);
            // The number's text is kept verbatim, exponent included.
            Assert.Equal("-1.5e1", n["f"].Value);
            Assert.Equal(-15f, n["f"].AsFloat);
            Assert.Equal(2.5f, n["g"].AsFloat);
            // Text that is not a number reads as 0 and does not throw.
            Assert.Equal(0, n["bad"].AsInt);
            Assert.Equal(0f, n["bad"].AsFloat);
        }
        finally
        {
            CultureInfo.CurrentCulture = old;
        }
    }

    [Fact]
    public void ReadsBooleans()
    {
        JSONNode n = JSON.Parse("{\"success\":true,\"f\":false,\"s\":\"True\",\"x\":\"yes\",\"z\":null}");
        Assert.True(Convert.ToBoolean((string)n["success"]));
        Assert.False(Convert.ToBoolean((string)n["f"]));
        Assert.True(n["success"].AsBool);
        // The string "True" is accepted regardless of case, but "yes" is read as false.
        Assert.True(n["s"].AsBool);
        Assert.False(n["f"].AsBool);
        Assert.False(n["x"].AsBool);
        // The null literal is kept as the text "null", not as a missing node.
        Assert.Equal("null", n["z"].Value);
    }

    [Fact]
    public void MissingItemsReadEmptyAndEqualNull()
    {
        JSONNode n = JSON.Parse("{\"a\":\"x\",\"l\":[1]}");
        // A missing key yields a placeholder whose value is "", even when it is indexed again.
        Assert.Equal("", n["nope"].Value);
        Assert.Equal("", (string)n["nope"]["deeper"]);
        Assert.Equal(0, n["nope"].AsInt);
        // The overloaded == treats placeholders as equal to null, including an array index out of
        // range.
        Assert.True(n["nope"] == null);
        Assert.True(n["l"][7] == null);
        Assert.False(n["a"] == null);
        Assert.True(n["a"] == "x");
        Assert.True(n["a"] != "y");
        Assert.Null((string)(JSONNode)null);
        Assert.Null((JSONNode)(string)null);
        Assert.IsType<JSONData>((JSONNode)"v");

        // Assigning through a placeholder creates the missing container: a string key creates an
        // object and an index creates an array.
        n["new"]["k"] = "v";
        n["list"][0] = "z";
        Assert.Equal("v", n["new"]["k"].Value);
        Assert.IsType<JSONArray>(n["list"]);
        Assert.Equal("z", n["list"][0].Value);
    }

    [Fact]
    public void RemovesByKeyIndexAndNode()
    {
        JSONNode o = JSON.Parse("{\"a\":\"1\",\"b\":\"2\",\"c\":\"3\",\"d\":\"4\"}");
        Assert.Equal("2", o.Remove("b").Value);
        // Removing a key that is already gone returns null.
        Assert.Null(o.Remove("b"));
        Assert.Equal("1", o.Remove(0).Value);
        JSONNode d = o["d"];
        Assert.Same(d, o.Remove(d));
        // Removal by node matches the same instance, so an equal but separately parsed node is not
        // found.
        Assert.Null(o.Remove(JSON.Parse("\"3\"")));
        Assert.Equal("{\"c\":\"3\"}", o.ToString());

        JSONNode a = JSON.Parse("[\"x\",\"y\",\"z\"]");
        Assert.Equal("y", a.Remove(1).Value);
        Assert.Null(a.Remove(5));
        Assert.Same(a[0], a.Remove(a[0]));
        Assert.Equal("[ \"z\" ]", a.ToString());
    }

    [Fact]
    public void WritesTextForms()
    {
        JSONNode n = JSON.Parse("{\"a\":1,\"b\":[\"x\",true]}");
        // Every value is written as a quoted string, so 1 and true come back as "1" and "true".
        Assert.Equal("{\"a\":\"1\", \"b\":[ \"x\", \"true\" ]}", n.ToString());
        // With an indent argument, each nesting level adds three spaces, and each item starts on a
        // new line.
        Assert.Equal("{ \n   \"a\" : \"1\", \n   \"b\" : [ \n      \"x\", \n      \"true\"\n   ]\n}", n.ToString(""));
        Assert.Equal("", JSON.Parse("{}")["none"].ToString());
    }

    [Fact]
    public void SerializesBinary()
    {
        var ms = new MemoryStream();
        JSON.Parse("{\"k\":[\"v\"]}").Serialize(new BinaryWriter(ms));
        // Bytes: tag 2 (object), count 1 as a little-endian Int32, key "k" with a one-byte length
        // prefix, tag 1 (array), count 1, tag 3 (data), then "v" with its length prefix.
        Assert.Equal(new byte[] { 2, 1, 0, 0, 0, 1, (byte)'k', 1, 1, 0, 0, 0, 3, 1, (byte)'v' }, ms.ToArray());
    }
}
